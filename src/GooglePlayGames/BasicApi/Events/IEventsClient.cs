using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Interface for interacting with player events.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Retrieves the definitions for all events associated with the currently configured
        /// application.
        /// </summary>
        /// <param name="source">
        /// The desired data source, either from cache or from network. Use
        /// ReadCacheOrNetwork for most use cases.</param>
        /// <param name="callback">Callback.</param>
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Retrieves the definitions for a specified event.
        /// </summary>
        /// <param name="source">
        /// The desired data source, either from cache or from network. Use
        /// ReadCacheOrNetwork for most use cases.</param>
        /// <param name="eventId">The specified event id</param>
        /// <param name="callback">Callback.</param>
        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the steps taken for an event associated with the currently configured
        /// application.
        /// </summary>
        /// <param name="eventId">The event id to increment</param>
        /// <param name="stepsToIncrement">The number of steps to increment</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
