namespace GoogleAnalyticsMP
{
    /// <summary>
    ///     Stores values of configuration settings.
    ///     If setting is not presented in config file (or is empty), uses a default value.
    /// </summary>
    internal static class ConfigurationSettings
    {
        /// <summary>
        /// Google analytics end point url for server-side tracking
        /// </summary>
        private static string _GAEndPointURL;

        private static string _AnalyticsAccount;

        private static string _DuplicateAnalyticsAccount;

        private static string _DefaultHostName;

        private static string _WebProxyAddress;

        private static string _WebProxyUserName;

        private static string _WebProxyPassword;

        private static int? _WebProxyPort;

        private static bool? _UseProxy;

        private static int? _GASendIntervalSec;

        private static string _GAVisitorIdReplacementPattern;

        private static bool? _IsStage;

        private static bool? _IsLoggerEnable;

        private static bool? _UseUrlEncoding;

        /// <summary>
        ///     Google analytics end point url
        /// </summary>
        internal static string GAEndPointURL
        {
            // Every setting below is read once and cached; an empty or missing config entry falls
            // back to the default passed here.
            get { return _GAEndPointURL ?? (_GAEndPointURL = Helper.LoadConfiguration(Constants.GAEndPointURLAppKey, Constants.GoogleAnalyticsEndPointURL)); }
        }

        /// <summary>
        ///     Google Analytics account, UA-XXXXXX-X
        /// </summary>
        internal static string AnalyticsAccount
        {
            // Used for hits whose counter form value parses to the main account type.
            get { return _AnalyticsAccount ?? (_AnalyticsAccount = Helper.LoadConfiguration(Constants.GoogleAnalyticsAccountAppKey, string.Empty)); }
        }

        /// <summary>
        /// Google Analytics account that will be used to track duplicate hits
        /// </summary>
        internal static string DuplicateAnalyticsAccount
        {
            // Used for every hit whose counter value is missing or any other type, since the parse
            // falls back to the enum default.
            get { return _DuplicateAnalyticsAccount ?? (_DuplicateAnalyticsAccount = Helper.LoadConfiguration(Constants.GoogleAnalyticsDuplicateAccountAppKey, string.Empty)); }
        }

        /// <summary>
        ///     Default host name of your site
        /// </summary>
        internal static string DefaultHostName
        {
            get { return _DefaultHostName ?? (_DefaultHostName = Helper.LoadConfiguration(Constants.DefaultHostNameAppKey, string.Empty)); }
        }

        /// <summary>
        ///     IP address of http proxy
        /// </summary>
        internal static string WebProxyAddress
        {
            get { return _WebProxyAddress ?? (_WebProxyAddress = Helper.LoadConfiguration(Constants.WebProxyAddressAppKey, string.Empty)); }
        }

        /// <summary>
        ///     Port of http proxy
        /// </summary>
        internal static int WebProxyPort
        {
            // Default port 80; combined with the address as "address:port" to build the proxy URI.
            get { return _WebProxyPort ?? (_WebProxyPort = Helper.LoadConfiguration(Constants.WebProxyPortAppKey, 80)).Value; }
        }

        /// <summary>
        ///     Using "server-side" tracking with proxy or not
        /// </summary>
        internal static bool UseProxy
        {
            // The proxy is applied only when this is true and the address is non-empty.
            get { return _UseProxy ?? (_UseProxy = Helper.LoadConfiguration(Constants.UseProxyKey, false)).Value; }
        }

        /// <summary>
        ///     User name of http proxy
        /// </summary>
        internal static string WebProxyUserName
        {
            get { return _WebProxyUserName ?? (_WebProxyUserName = Helper.LoadConfiguration(Constants.WebProxyUserNameKey, string.Empty)); }
        }

        /// <summary>
        ///     Password of http proxy
        /// </summary>
        internal static string WebProxyPassword
        {
            get { return _WebProxyPassword ?? (_WebProxyPassword = Helper.LoadConfiguration(Constants.WebProxyPasswordKey, string.Empty)); }
        }

        /// <summary>
        ///     Send interval in seconds
        /// </summary>
        internal static int GASendIntervalSec
        {
            // Default of 10 seconds.
            get { return _GASendIntervalSec ?? (_GASendIntervalSec = Helper.LoadConfiguration(Constants.GASendIntervalSecAppKey, 10)).Value; }
        }

        /// <summary>
        ///     Replacement pattern for visitor ID
        /// </summary>
        internal static string GAVisitorIdReplacementPattern
        {
            get { return _GAVisitorIdReplacementPattern ?? (_GAVisitorIdReplacementPattern = Helper.LoadConfiguration(Constants.GAVisitorIdReplacementPatternAppKey, string.Empty)); }
        }

        /// <summary>
        ///     Stage flag
        /// </summary>
        internal static bool IsStage
        {
            // When true, the handler passes false as the second argument of AddCorsHeaders.
            get { return _IsStage ?? (_IsStage = Helper.LoadConfiguration(Constants.IsStageKey, false)).Value; }
        }

        /// <summary>
        ///     Log flag
        /// </summary>
        internal static bool IsLoggerEnable
        {
            // Gates only info-level success logs; error logs are written regardless.
            get { return _IsLoggerEnable ?? (_IsLoggerEnable = Helper.LoadConfiguration(Constants.UseLoggerAppKey, false)).Value; }
        }

        /// <summary>
        ///     Flag that shows whether to encode GA formed string
        /// </summary>
        internal static bool UseUrlEncoding
        {
            // When true each key and value of the query string is URL-encoded before sending;
            // the separators stay.
            get { return _UseUrlEncoding ?? (_UseUrlEncoding = Helper.LoadConfiguration(Constants.UseUrlEncodingAppKey, false)).Value; }
        }
    }
}
