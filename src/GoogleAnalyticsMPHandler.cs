/*
 * Endpoint for posted tracking hits. It checks that a form with a known hit type is present,
 * builds a GoogleAnalyticsInfo, and queues it for sending without waiting for the result. It then
 * writes the visitor cookie and the no-cache headers, and, for .axd paths, a transparent GIF.
 */
using NLog;
using System;
using System.Threading.Tasks;
using System.Web;
using static System.Enum;
using static System.Linq.Enumerable;
using static System.String;
using static GoogleAnalyticsMP.Constants;
using static GoogleAnalyticsMP.GaLogger;
using static GoogleAnalyticsMP.GoogleAnalyticsThreadPool;
using static GoogleAnalyticsMP.ConfigurationSettings;
using static GoogleAnalyticsMP.Helper;

namespace GoogleAnalyticsMP
{
    /// <summary>
    ///     Sends information to the Ganalytics.
    /// </summary>
    public class GoogleAnalyticsMPHandler : HttpTaskAsyncHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public override async Task ProcessRequestAsync(HttpContext context)
        {
            AddCorsHeaders(ref context, !IsStage);

            // An empty or missing form ends the request with no cookie or body; this case is
            // logged only when logging is enabled.
            if (context?.Request.Form == null || context?.Request.Form.Count == 0)
            {
                if (IsLoggerEnable) Log(LogLevel.Info, null, false, null, null, EmptyContextInfo);
                return;
            }

            // When parsing fails, hitType keeps the enum's zero value; GoogleAnalyticsInfo parses
            // the same field again for itself.
            Enum.TryParse(context.Request.Form.Get(Constants.GAKeys.HitTypeStringKey), true, out HitType hitType);

            if (hitType.Equals(HitType.Unknown))
            {
                // Unlike the empty-form case, this error is logged whatever IsLoggerEnable says.
                Log(LogLevel.Error, null, false, null, null, "Got unknown HitType. Form: [" + HttpUtility.UrlDecode(context.Request.Form.ToString()) + "]");
                return;
            }

            var gInfo = new GoogleAnalyticsInfo(context);
            // Returns at once; the send runs on a pool thread, so the cookie and headers below do
            // not depend on whether Google accepted the hit.
            PutRequest(GAEndPointURL, gInfo);
            // A client that has disconnected gets no cookie or headers, but its hit is already
            // queued.
            if (!context.Response.IsClientConnected) return;
            context.Response.Cookies.Add(GetVisitorCookie(gInfo));
            if (context.Request.QueryString.Get(Constants.DebugKey) != null)
            {
                context.Response.AddHeader(Constants.DebugHeaderKey, GAEndPointURL);
            }

            foreach (var headerItem in Constants.OutputHeaders)
            {
                context.Response.AddHeader(headerItem.Key, headerItem.Value);
            }

            // Only paths containing ".axd" get a body; this replaces the text/html content type
            // added above with "image".
            if (context.Request.Path.Contains(@".axd"))
            {
                context.Response.ContentType = Constants.ReturnContentType;
                context.Response.BinaryWrite(Constants.TransparentGifImage);
            }
        }

        /// <summary>
        ///     Generates a Http cookie for a user.
        /// </summary>
        /// <param name="info">Google Analytics info.</param>
        /// <returns>Http cookie for a visitor.</returns>
        private HttpCookie GetVisitorCookie(GoogleAnalyticsInfo info)
        {
            return new HttpCookie(Constants.AnalyticsCookieName)
            {
                Value = info.VisitorUid,
                Expires = DateTime.Now.AddYears(Constants.CookiePersistanceInYears),
                Path = Constants.CookiePath
            };
        }
    }
}
