using System.Collections.Generic;

namespace GoogleAnalyticsMP
{
    /// <summary>
    ///     Stores constant values, which are used in the Google Analytics handler.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        ///     Timeout of the connection to the ganalytics.
        /// </summary>
        internal const int ConnectionTimeOutInMinutes = 1;

        /// <summary>
        /// Reusable module marker
        /// </summary>
        internal const bool IsReusableModule = false;

        /// <summary>
        /// Default Google ga protocol value
        /// </summary>
        internal const string GoogleAnalyticsEndPointURL = "http://www.google-analytics.com/collect";

        /// <summary>
        ///     Google Analytics SSL end point
        /// </summary>
        internal const string GoogleAnalyticsSSLEndPointURL = "https://ssl.google-analytics.com/collect";

        /// <summary>
        ///     Defines first 3 groups of ip address of a user.
        ///     E.g. IP = 203.0.113.66
        ///     "203.0.113." - will be returned using this pattern
        /// </summary>
        internal const string IpRegexPattern = @"^([^.]+\.[^.]+\.[^.]+\.).*";

        /// <summary>
        ///     Query string first item pattern
        /// </summary>
        internal const string QueryStringKeyValueFormatFirst = @"{0}={1}";

        /// <summary>
        ///     Query string next item pattern
        /// </summary>
        internal const string QueryStringKeyValueFormat = @"&{0}={1}";

        /// <summary>
        ///     Key of google account app setting in config file.
        /// </summary>
        internal const string GoogleAnalyticsAccountAppKey = "GoogleAnalyticsAccount";

        /// <summary>
        /// Key of GAEndPointURL app setting.
        /// </summary>
        internal const string GAEndPointURLAppKey = "GoogleAnalyticsEndPointURL";

        /// <summary>
        /// Key of GASendIntervalSec app setting.
        /// </summary>
        internal const string GASendIntervalSecAppKey = "GASendIntervalSec";

        /// <summary>
        /// Key of GAVisitorIdReplacementPattern app setting
        /// </summary>
        internal const string GAVisitorIdReplacementPatternAppKey = "GAVisitorIdReplacementPattern";

        /// <summary>
        /// Key of google account app setting which will be used to track duplicate hits.
        /// </summary>
        internal const string GoogleAnalyticsDuplicateAccountAppKey = "GoogleAnalyticsDuplicateAccount";

        /// <summary>
        ///     Default lifetime of visitor cookie id.
        /// </summary>
        internal const int CookiePersistanceInYears = 2;

        /// <summary>
        ///     Default path of cookie.
        /// </summary>
        internal const string CookiePath = @"/";

        /// <summary>
        ///     String, which will be replaced with appropriate data for google analytics.
        ///     \ symbol is used in place of any unknown symbol in string.
        /// </summary>
        internal const string HashReplaceSequence = @"-";

        /// <summary>
        ///     Default hit type.
        /// </summary>
        internal const HitType DefaultHitType = HitType.Pageview;

        /// <summary>
        ///     Key of ip address http header.
        /// </summary>
        internal const string IpAddressKey = "HTTP_X_FORWARDED_FOR";

        /// <summary>
        ///     Key of ip address http header, which is used in case first attempt returns local ip address.
        /// </summary>
        internal const string IpAddressReserveKey = "REMOTE_ADDR";

        /// <summary>
        ///     Padding width applied to a string before making md5 hash.
        /// </summary>
        internal const int HashPaddingWidth = 32;

        /// <summary>
        ///     Char used as a padding.
        /// </summary>
        internal const char HashPaddingChar = '0';

        /// <summary>
        ///     Some cookies symbols.
        /// </summary>
        internal const string VisitorStartSymbols = @"0x";

        /// <summary>
        ///     Needed length of visitor unique id.
        /// </summary>
        internal const int VisitorUidLenght = 16;

        /// <summary>
        ///     List of keys of visitor ids headers.
        /// </summary>        
        internal static List<string> VisitorHeaderKeys = new List<string> {
            "X-DCMGUID",
            "X-UP-SUBNO",
            "X-JPHONE-UID",
            "X-EM-UID"
        };

        /// <summary>
        ///     Key of stage flag in configuration file.
        /// </summary>
        internal const string IsStageKey = "IsStage";

        /// <summary>
        /// Logger flag
        /// </summary>
        internal const string UseLoggerAppKey = "GoogleAnalyticsUseLogger";

        /// <summary>
        /// Using url encoding for Google Analytics data string
        /// </summary>
        internal const string UseUrlEncodingAppKey = "GoogleAnalyticsUseUrlEncoding";

        /// <summary>
        ///     Default value of http referer.
        /// </summary>
        internal const string DefaultRefererValue = "-";

        /// <summary>
        ///     Key to get Default host name from app settings.
        /// </summary>
        internal const string DefaultHostNameAppKey = "GoogleAnalyticsDefaultHost";

        /// <summary>
        ///     Name of cookie containing unique user id.
        /// </summary>
        internal const string AnalyticsCookieName = @"_ga";

        /// <summary>
        ///     Google analytics parameters.
        /// </summary>
        internal static class GAKeys
        {
            /// <summary>
            /// Form field and query key for the hit type; parsed case-insensitively into HitType.
            /// </summary>
            internal const string HitTypeStringKey = "t";

            /// <summary>
            /// Form field selecting which configured account receives the hit.
            /// </summary>
            internal const string CounterTypeStringKey = "counter";

            internal const string Version = @"v";

            internal const string DocumentRefererKey = "dr";
            internal const string DocumentLocationKey = @"dl";
            internal const string DocumentHostNameKey = @"dh";
            internal const string DocumentTitleKey = "dt";

            internal const string DocumentPathKey = "dp";

            internal const string EventCategoryKey = "ec";
            internal const string EventActionKey = "ea";
            internal const string EventLabelKey = "el";
            internal const string EventValueKey = "ev";
            internal const string CidKey = "cid";

            internal const string TimingValue = "qt";

            internal const string AnalyticsAccountKey = @"tid";

            internal const string UserIpQueryKey = "uip";

            /// <summary>
            /// Custom dimension keys; cd1 carries the visitor id, cd19 and cd20 both carry the hit
            /// id, and cd2 the terminal device id.
            /// </summary>
            internal const string Cd1Key = "cd1";
            internal const string Cd2Key = "cd2";
            internal const string Cd3Key = "cd3";
            internal const string Cd6Key = "cd6";
            internal const string Cd12Key = "cd12";
            internal const string Cd19Key = "cd19";
            internal const string Cd20Key = "cd20";

            internal const string TerminalDeviceId = "tdid";
            internal const string UIdKey = "uid";

            internal const string DataSourceKey = "ds";

            internal const string UserAgentKey = "ua";

            /// <summary>
            /// Receives a fresh random value per hit.
            /// </summary>
            internal const string CacheBusterKey = "z";
        }

        /// <summary>
        ///     Default values for google analytics parameters.
        /// </summary>
        internal static class GADefaultValues
        {
            /// <summary>
            /// Default Google analytincs protocol version
            /// </summary>
            internal const string DefaultGoogleProtocolVersion = "1";
            /// <summary>
            /// package name
            /// </summary>
            internal const string PointType = "web";

            /// <summary>
            /// Default page type
            /// </summary>
            internal const string PageType = @"Internet-Main";
            /// <summary>
            /// Authentication type
            /// </summary>
            internal const string AuthType = "1";
        }

        /// <summary>
        ///     Default headers for handler output.
        ///     Needed to avoid caching.
        /// </summary>
        internal static Dictionary<string, string> OutputHeaders = new Dictionary<string, string>
        {
            { "Cache-Control", @"private, no-cache, no-cache=Set-Cookie, proxy-revalidate" },
            { @"Pragma", @"no-cache" },
            { @"Content-Type", @"text/html; charset=utf-8" }
        };

        /// <summary>
        ///     Key for debug parameter
        /// </summary>
        internal const string DebugKey = "utmdebug";

        /// <summary>
        ///     Key for debug header
        /// </summary>
        internal const string DebugHeaderKey = "X-GA-MOBILE-URL";

        /// <summary>
        ///     Transparent gif image used as a response of a handler.
        /// </summary>
        internal static byte[] TransparentGifImage = {
                                                         0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 0x01, 0x00, 0x01, 0x00,
                                                         0x80, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x2C,
                                                         0x00, 0x00, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00, 0x02,
                                                         0x02, 0x44, 0x01, 0x00, 0x3B
                                                     };

        /// <summary>
        ///     Content type of a handler result. Must be an image.
        /// </summary>
        internal const string ReturnContentType = @"image";

        /// <summary>
        ///     Parameter of http request containing content type.
        /// </summary>
        internal const string HEADER_CONTENT_TYPE_KEY = @"Content-Type";

        /// <summary>
        ///     Default value of content type for Google Analytics.
        /// </summary>
        internal const string HEADER_CONTENT_TYPE_DEFAULT_VALUE = @"text/html; charset=utf-8";

        /// <summary>
        ///     Http header containing client language.
        /// </summary>
        internal const string AcceptLangHeaderKey = "Accept-Language";

        /// <summary>
        ///     Timeout of connection to the google analytics web-site
        /// </summary>
        internal const int ConnectionTimeOutInMs = 60000;
        /// <summary>
        ///     Key for GoogleAnalyticsProxyAddress
        /// </summary>
        internal const string WebProxyAddressAppKey = "GoogleAnalyticsProxyAddress";

        /// <summary>
        ///     Key for GoogleAnalyticsProxyPort
        /// </summary>
        internal const string WebProxyPortAppKey = "GoogleAnalyticsProxyPort";

        /// <summary>
        ///     Key for UseProxy
        /// </summary>
        internal const string UseProxyKey = "GoogleAnalytics.UseProxy";

        /// <summary>
        ///     Key for GoogleAnalyticsProxyUserName
        /// </summary>
        internal const string WebProxyUserNameKey = "GoogleAnalyticsProxyUserName";

        /// <summary>
        ///    Key for GoogleAnalyticsProxyPassword
        /// </summary>
        internal const string WebProxyPasswordKey = "GoogleAnalyticsProxyPassword";

        /// <summary>
        /// LogsDirectory
        /// </summary>
        internal const string LogsDirectoryAppKey = "GoogleAnalyticsLogDirectory";
        /// <summary>
        /// Key of the setting for splitting log files by date.
        /// </summary>
        internal const string SeparateLogsFilesByDate = "GASeparateLogFilesByDate";

        /// <summary>
        /// Google Analytics additional fields be appended as additional values
        /// Syntax: key=mapping_value;additional=mapping_value
        /// </summary>
        internal const string GoogleAnalyticsAllowedFields = "GoogleAnalyticsAllowedFields";

        /// <summary>
        /// Multiple values separator in configuration files
        /// </summary>
        internal const char MultipleValuesSeparator = ';';

        /// <summary>
        /// Key-value separator in configuration file
        /// </summary>
        internal const char KeyValueSeparator = '=';

        /// <summary>
        /// Default value returned as a result of stats error
        /// </summary>
        internal const string EmptyContextInfo = "One of these values - HttpContext, Request or Request.Form - is null";
    }
}
