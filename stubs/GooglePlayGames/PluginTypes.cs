// Stand-in for the Google Play Games plugin types that the plugin's own files in src/ refer to (status codes, local user, invitation, event, platform configuration).
namespace GooglePlayGames.BasicApi
{
    // Only named in the plugin's callback types; no value is read.
    public enum CommonStatusCodes { }

    public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public class PlayerStats { }
    }
}
