namespace GoogleAnalyticsMP
{
    /// <summary>
    ///     Type of a Google Analytics hit, posted in the "t" form field.
    ///     The lower-case name is sent as the hit's "t" value.
    /// </summary>
    internal enum HitType
    {
        /// <summary>
        ///     Missing or unparsable hit type; the handler rejects such hits.
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     Page view hit.
        /// </summary>
        Pageview,

        /// <summary>
        ///     Event hit.
        /// </summary>
        Event
    }
}
