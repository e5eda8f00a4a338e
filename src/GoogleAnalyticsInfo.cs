/*
 * Turns the form fields, headers and cookie of one posted hit into Measurement Protocol
 * parameters, and later into one query string. The constructor calls InitParams and then
 * InitVisitor, and that order matters: the visitor id is built from AnalyticsAccount and
 * UserAgent, which InitParams sets. GoogleData builds the query string on first read and caches it
 * under the chosen account. The thread pool reads that entry by the same account on a pool thread,
 * so everything the string needs is copied out of the HttpContext at construction time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using GoogleAnalyticsMP;
using static System.TimeSpan;

namespace GoogleAnalyticsMP
{
    /// <summary>
    ///     Stores information about a Google Analytics event
    /// </summary>
    internal class GoogleAnalyticsInfo
    {
        #region Properties

        internal HitType CurrentHitType { get; set; }
        internal string AnalyticsAccount { get; set; }
        internal string UserAgent { get; set; }
        internal string VisitorIP { get; set; }
        internal string VisitorUid { get; set; }
        internal string DocumentLocationURL { get; set; }
        internal string DocumentReferrer { get; set; }
        internal string DocumentHost { get; set; }
        internal string DocumentTitle { get; set; }
        internal string DocumentPath { get; set; }
        internal string EventCategory { get; set; }
        internal string EventAction { get; set; }
        internal string EventLabel { get; set; }
        internal string EventValue { get; set; }
        internal string TerminalDeviceId { get; set; }
        internal string HitId { get; set; }
        internal string TimingValue { get; set; }
        internal string UserRegion { get; set; }
        /// <summary>
        /// Maps analytics parameter names to posted form values; entries whose value is null or
        /// empty are skipped when the string is built.
        /// </summary>
        internal Dictionary<string, string> AdditionalParams = new Dictionary<string, string>();
        /// <summary>
        /// Cache behind GoogleData; it holds at most one entry, keyed by AnalyticsAccount.
        /// </summary>
        private Dictionary<string, string> googleData = new Dictionary<string, string>();

        #endregion

        #region Constructors

        /// <summary>
        ///     Creates all necessary parameters for the Google Analytics event.
        /// </summary>
        /// <param name="context">Context of the handler, containing all needed parameters.</param>
        internal GoogleAnalyticsInfo(HttpContext context)
        {
            InitParams(context);
            InitVisitor(context);
        }

        #endregion

        #region Private Members

        /// <summary>
        ///     Gets and sets all parameters containing in handlers' context.
        /// </summary>
        /// <param name="context">Context of the handler.</param>
        private void InitParams(HttpContext context)
        {
            var form = context.Request.Form;
            // Only a counter value that parses to ByGoogleAnalyticsAccount selects the main
            // account; any other value selects the duplicate account. When parsing fails, TryParse
            // leaves the enum's zero value, so a missing field picks whichever account that zero
            // member leads to.
            Enum.TryParse(Helper.CheckString(form.Get(Constants.GAKeys.CounterTypeStringKey), string.Empty), true, out CounterType counterType);
            AnalyticsAccount = counterType == CounterType.ByGoogleAnalyticsAccount ? ConfigurationSettings.AnalyticsAccount : ConfigurationSettings.DuplicateAnalyticsAccount;
            Enum.TryParse(Helper.CheckString(form.Get(Constants.GAKeys.HitTypeStringKey), string.Empty), true, out HitType hitType);
            CurrentHitType = hitType;
            DocumentLocationURL = Helper.CheckString(form.Get(Constants.GAKeys.DocumentLocationKey), string.Empty);
            if (string.IsNullOrEmpty(DocumentLocationURL))
            {
                // If no dl field was posted, the referrer of the posting request, usually the page
                // that sent the hit, is used as the location.
                DocumentLocationURL = GetLocation(context.Request.UrlReferrer);
            }
            TimingValue = Helper.CheckString(form.Get(Constants.GAKeys.TimingValue), string.Empty);
            // The dr, ec, ea and el fields go through CheckStringEncode here and are later
            // appended without encoding. The dl, ua, dt and cd3 fields are stored raw and encoded
            // at append time instead.
            DocumentReferrer = Helper.CheckStringEncode(form.Get(Constants.GAKeys.DocumentRefererKey), string.Empty);
            // Unlike the other fields, the host uses the configured default host name as its
            // fallback instead of an empty string.
            DocumentHost = Helper.CheckString(form.Get(Constants.GAKeys.DocumentHostNameKey), ConfigurationSettings.DefaultHostName);
            DocumentTitle = Helper.CheckString(form.Get(Constants.GAKeys.DocumentTitleKey), string.Empty);
            DocumentPath = Helper.CheckString(form.Get(Constants.GAKeys.DocumentPathKey), string.Empty);
            UserAgent = Helper.CheckString(context.Request.UserAgent, String.Empty);
            EventCategory = Helper.CheckStringEncode(form.Get(Constants.GAKeys.EventCategoryKey), string.Empty);
            EventAction = Helper.CheckStringEncode(form.Get(Constants.GAKeys.EventActionKey), string.Empty);
            EventLabel = Helper.CheckStringEncode(form.Get(Constants.GAKeys.EventLabelKey), string.Empty);
            EventValue = Helper.CheckString(form.Get(Constants.GAKeys.EventValueKey), string.Empty);
            TerminalDeviceId = Helper.CheckString(form.Get(Constants.GAKeys.TerminalDeviceId), string.Empty);
            UserRegion = Helper.CheckString(form.Get(Constants.GAKeys.Cd3Key), string.Empty);
            // The posted-field mapping replaces the field-initialised empty dictionary only when
            // the configuration lists at least one allowed field.
            AdditionalParams = (AllowedAdditionalParams.ConfiguredParameters != null && AllowedAdditionalParams.ConfiguredParameters.Count > 0)
                ? AllowedAdditionalParams.CreateParamsDictionary(form)
                : AdditionalParams;
        }

        /// <summary>
        ///     String contains a location, which hit is reported from
        /// </summary>
        /// <param name="uri">Url, which hit is reported from</param>
        /// <returns>String representation of a location, at which hit is reported</returns>
        private string GetLocation(Uri uri)
        {
            // Returns the referrer exactly as received, without normalisation. A missing referrer
            // gives an empty string, so dl is then left out of the query.
            if (uri != null && !(uri.OriginalString is null))
                return uri.OriginalString;
            else return string.Empty;
        }

        /// <summary>
        ///     Gets and sets visitor properties: id, ip, DCMGUID
        /// </summary>
        /// <param name="context">HttpContext</param>
        private void InitVisitor(HttpContext context)
        {
            var cookie = context.Request.Cookies.Get(Constants.AnalyticsCookieName);
            var headerValue = string.Empty;

            // Headers are tried in list order, and the first non-empty value wins; later headers
            // are not read.
            foreach (var header in Constants.VisitorHeaderKeys)
            {
                var value = Helper.CheckString(context.Request.Headers.Get(header), string.Empty);
                if (!string.IsNullOrEmpty(value))
                {
                    headerValue = value;
                    break;
                }
            }

            // The cookie, the header id, the account and the user agent all go to
            // Helper.GetVisitorId. The result is sent as cid and cd1 and is written back to the
            // visitor cookie by the handler.
            VisitorUid = Helper.GetVisitorId(cookie, headerValue, AnalyticsAccount, UserAgent);
            VisitorIP = Helper.GetVisitorIP(context);
            // The hit id is derived from the visitor id and is sent twice, as cd19 and as cd20.
            HitId = Helper.GetHitId(VisitorUid);
        }
        #endregion
        #region Public Members
        internal Dictionary<string, string> GoogleData
        {
            get
            {
                // Built once per instance, so the random z value and every field are fixed after
                // the first read; changing a property afterwards does not change the cached
                // string.
                if (!googleData.Any())
                {
                    googleData.Add(AnalyticsAccount, GetGoogleData(AnalyticsAccount, VisitorUid));
                }
                return googleData;
            }
        }

        private string GetGoogleData(string account, string visitorUid)
        {
            // Only the first pair uses the format without a leading "&", so the result starts
            // "v=1&cd6=Internet-Main&cd12=1&ds=web&tid=…". Each later pair is skipped when its
            // value is null, empty or "-". The hit type becomes lowercase text, so
            // HitType.Pageview is sent as t=pageview. TerminalDeviceId is sent as both cd2 and
            // uid. The additional parameters come last and are URL-encoded, so a configured name
            // that repeats a standard key appears twice in the query.
            return new StringBuilder()
                .AppendKeyValueIfNotNull(Constants.QueryStringKeyValueFormatFirst, Constants.GAKeys.Version, Constants.GADefaultValues.DefaultGoogleProtocolVersion)
                .AppendKeyValueIfNotNull(Constants.GAKeys.Cd6Key, Constants.GADefaultValues.PageType)
                .AppendKeyValueIfNotNull(Constants.GAKeys.Cd12Key, Constants.GADefaultValues.AuthType)
                .AppendKeyValueIfNotNull(Constants.GAKeys.DataSourceKey, Constants.GADefaultValues.PointType)
                .AppendKeyValueIfNotNull(Constants.GAKeys.AnalyticsAccountKey, account)
                .AppendKeyValueIfNotNull(Constants.GAKeys.CidKey, visitorUid)
                .AppendKeyValueIfNotNull(Constants.GAKeys.HitTypeStringKey, CurrentHitType.ToString("G").ToLower())
                .AppendKeyValueIfNotNull(Constants.GAKeys.DocumentLocationKey, DocumentLocationURL, true)
                .AppendKeyValueIfNotNull(Constants.GAKeys.DocumentHostNameKey, DocumentHost)
                .AppendKeyValueIfNotNull(Constants.GAKeys.DocumentPathKey, DocumentPath)
                .AppendKeyValueIfNotNull(Constants.GAKeys.UserAgentKey, UserAgent, true)
                .AppendKeyValueIfNotNull(Constants.GAKeys.TimingValue, TimingValue)
                .AppendKeyValueIfNotNull(Constants.GAKeys.Cd1Key, visitorUid)
                .AppendKeyValueIfNotNull(Constants.GAKeys.Cd3Key, UserRegion, true)
                .AppendKeyValueIfNotNull(Constants.GAKeys.Cd19Key, HitId)
                .AppendKeyValueIfNotNull(Constants.GAKeys.Cd20Key, HitId)
                .AppendKeyValueIfNotNull(Constants.GAKeys.DocumentRefererKey, DocumentReferrer)
                .AppendKeyValueIfNotNull(Constants.GAKeys.DocumentTitleKey, DocumentTitle, true)
                .AppendKeyValueIfNotNull(Constants.GAKeys.EventCategoryKey, EventCategory)
                .AppendKeyValueIfNotNull(Constants.GAKeys.EventActionKey, EventAction)
                .AppendKeyValueIfNotNull(Constants.GAKeys.EventLabelKey, EventLabel)
                .AppendKeyValueIfNotNull(Constants.GAKeys.EventValueKey, EventValue)
                .AppendKeyValueIfNotNull(Constants.GAKeys.UserIpQueryKey, VisitorIP)
                .AppendKeyValueIfNotNull(Constants.GAKeys.Cd2Key, TerminalDeviceId)
                .AppendKeyValueIfNotNull(Constants.GAKeys.UIdKey, TerminalDeviceId)
                .AppendKeyValueIfNotNull(Constants.GAKeys.CacheBusterKey, Helper.GetRandomValue().ToString())
                .AppendKeyValueIfNotNull(AdditionalParams, true).ToString();
        }
        #endregion
    }
}
