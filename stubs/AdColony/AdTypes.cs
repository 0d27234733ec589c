// Stand-in for the AdColony SDK option and ad classes: AppOptions, AdOptions, Zone, InterstitialAd.
namespace AdColony
{
    public class AppOptions
    {
        public AdOrientationType AdOrientation;
    }

    public class AdOptions
    {
        public bool ShowPrePopup;
        public bool ShowPostPopup;
    }

    public class Zone { }

    public class InterstitialAd
    {
        internal bool shown;

        internal InterstitialAd(string zoneId) { ZoneId = zoneId; }

        public string ZoneId { get; }
        public bool Expired { get; }
    }
}
