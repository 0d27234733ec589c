// Stand-in for Com.Google.Android.Gms.Common.Api (Google Play services bindings used by the Play Games plugin): status, API client and pending result.
namespace Com.Google.Android.Gms.Common.Api
{
    public class ApiStatus { }

    public class GoogleApiClient { }

    public class PendingResult<R> { }
}
