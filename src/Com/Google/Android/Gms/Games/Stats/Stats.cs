/*
 * A player-stats result adds PlayerStatsData to its inherited status; loadPlayerStats takes a
 * forceReload flag and returns a pending result.
 */
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface IPlayerStatsResult : IStatusResult
    {
        PlayerStatsData getPlayerStats();
    }

    public interface Stats
    {
        PendingResult<PlayerStatsResult> loadPlayerStats(GoogleApiClient apiClient, bool forceReload);
    }
}
