// Stand-in for GooglePlayGames.OurUtils (Google Play Games plugin): its debug logger, printing only when DebugLogEnabled is set.
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
    internal static class PlayGamesLog
    {
        internal static void Write(string message)
        {
            if (PlayGamesPlatform.DebugLogEnabled) Debug.Log("Play Games: " + message);
        }
    }
}
