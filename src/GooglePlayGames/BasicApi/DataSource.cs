namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// ReadCacheOrNetwork is 0, so default(DataSource) and unset fields pick cache-first reads.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// ReadCacheOrNetwork means read from cache if it's fresh, or resync from the network if it's stale.  You should prefer this to ReadNetworkOnly unless you are sure you have a reason for bypassing the cache
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// ReadNetworkOnly means resync from the network.  Unless you're absolutely sure you want to bypass the cache, you should call ReadCacheOrNetwork instead.
        /// </summary>
        ReadNetworkOnly,
    }
}
