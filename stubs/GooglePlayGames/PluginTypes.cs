// Stand-in for the Google Play Games plugin types that the plugin's own files in src/ refer to (status codes, local user, invitation, event, platform configuration).
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { Success, SignInRequired, NetworkError, InternalError }

    public enum ResponseStatus { Success, NotAuthorized, Timeout, InternalError }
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
