namespace GoogleAnalyticsMP
{
    /// <summary>
    /// Stores analytics info
    /// </summary>
    internal class GoogleAnaliticsRequest
    {
        /// <summary>
        /// Get or set URL
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Get or set Google Analytics Information
        /// </summary>
        public GoogleAnalyticsInfo GAInfo { get; set; }
    }
}
