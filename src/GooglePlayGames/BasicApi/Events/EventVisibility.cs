namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Visibility of events.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Indicates that a function returned information about a hidden event.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Indicates that a function returned information about a revealed event.
        /// </summary>
        Revealed = 2,
    };
}
