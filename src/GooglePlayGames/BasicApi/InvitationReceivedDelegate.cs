using System;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Delegate called when an invitation is received.
    /// </summary>
    /// <param name="invitation">Invitation that's been
    /// received.</param>
	/// <param name="shouldAutoAccept">autoAccept flag.
	/// Applications can use this flag as a guide as to
	/// whether to accept the invitation immediately or to
	/// prompt the user.</param>
    public delegate void InvitationReceivedDelegate(
        Invitation invitation,
		bool shouldAutoAccept);
}
