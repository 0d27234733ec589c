/*
 * Declares the delegate shape for reporting a double progress on a string id, answered through a
 * bool callback.
 */
namespace GooglePlayGames {
	using System;

	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
