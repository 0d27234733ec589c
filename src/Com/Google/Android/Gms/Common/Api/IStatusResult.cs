/*
 * Defines results that expose an ApiStatus, and callbacks constrained to receive only such
 * results.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface IStatusResult
    {
        ApiStatus getStatus();
    }

    public interface ResultCallback<R> where R : IStatusResult
    {
        void onResult(R result);
    }
}
