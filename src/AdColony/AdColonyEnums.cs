/*
 * Declares int-backed option sets for AdColony ad metadata and ad presentation, and gives each
 * member an explicit number. In the three metadata sets Unknown is 0, so an unset value of those
 * types reads as Unknown.
 */
namespace AdColony
{
    public enum AdMetadataEducationLevelType
    {
        Unknown = 0,
        GradeSchool = 1,
        SomeHighSchool = 2,
        HighSchool = 3,
        SomeCollege = 4,
        AssociateDegree = 5,
        BachelorDegree = 6,
        GraduateDegree = 7,
    }

    public enum AdMetadataGenderType
    {
        Unknown = 0,
        Male = 1,
        Female = 2,
    }

    public enum AdMetadataMaritalStatusType
    {
        Unknown = 0,
        Single = 1,
        Married = 2,
    }

    /// <summary>
    /// Orientation, zone and engagement values start at 0 with their first member, so an unset
    /// value of these types is that first member.
    /// </summary>
    public enum AdOrientationType
    {
        AdColonyOrientationPortrait = 0,
        AdColonyOrientationLandscape = 1,
        AdColonyOrientationAll = 2,
    }

    public enum AdZoneType
    {
        AdColonyZoneTypeInterstitial = 0,
        AdColonyZoneTypeBanner = 1,
        AdColonyZoneTypeNative = 2,
    }

    public enum AdsIAPEngagementType
    {
        AdColonyIAPEngagementEndCard = 0,
        AdColonyIAPEngagementOverlay = 1,
    }
}
