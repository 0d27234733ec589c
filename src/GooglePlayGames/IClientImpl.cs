namespace GooglePlayGames {
	using GooglePlayGames.BasicApi;
	using GooglePlayGames.Native.PInvoke;
	using System;

	/// <summary>
	/// Internal interface that abstracts an implementation of the underlying platform (as used by
	/// the various platform wrapper APIs).
	/// </summary>
	internal interface IClientImpl {
		/// <summary>
		/// Creates a wrapper around the platform configuration object, which configures various
		/// aspects of the underlying platform runtime.
		/// </summary>
		/// <returns>The platform configuration.</returns>
		PlatformConfiguration CreatePlatformConfiguration();

		/// <summary>
		/// Creates a wrapper around the instance that is responsible for exchanging authentication
		/// and authorization codes and fetching access tokens.
		/// </summary>
		/// <returns>A TokenClient instance.</returns>
		TokenClient CreateTokenClient();

		/// <summary>
		/// Initiates a player statistics query against the underlying platform.
		/// </summary>
		/// <param name="apiClient">API client.</param>
		/// <param name="callback">Callback.</param>
		void GetPlayerStats(IntPtr apiClient,
			Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);

	}
}
