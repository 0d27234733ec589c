// Stand-in for Com.Google.Android.Gms.Games.Stats (Google Play services bindings used by the Play Games plugin): player stats data and result.
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStatsData { }

    // Only named as a result type by the plugin's Stats interface; nothing makes one.
    public class PlayerStatsResult { }
}
