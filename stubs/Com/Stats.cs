// Stand-in for Com.Google.Android.Gms.Games.Stats (Google Play services bindings used by the Play Games plugin): player stats data and result.
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStatsData { }

    public class PlayerStatsResult : IPlayerStatsResult
    {
        readonly ApiStatus status;
        readonly PlayerStatsData stats;

        public PlayerStatsResult(ApiStatus status, PlayerStatsData stats)
        {
            this.status = status;
            this.stats = stats;
        }

        public ApiStatus getStatus() { return status; }

        public PlayerStatsData getPlayerStats() { return stats; }
    }
}
