namespace GoogleAnalyticsMP
{
    /// <summary>
    ///     Selects the account that receives a hit, posted in the "counter" form field.
    /// </summary>
    internal enum CounterType
    {
        /// <summary>
        ///     The duplicate account; used when the counter is missing or unknown.
        /// </summary>
        ByDuplicateGoogleAnalyticsAccount = 0,

        /// <summary>
        ///     The main Google Analytics account.
        /// </summary>
        ByGoogleAnalyticsAccount
    }
}
