/*
 * Sends each hit to Google Analytics off the request thread. PutRequest packs the endpoint and the
 * hit info into a GoogleAnaliticsRequest and queues it on the .NET thread pool.
 * SendRequestToGoogleAnalytics then builds an optional proxy from configuration, reads the cached
 * query string, issues a GET and logs the outcome. Failures are caught at two levels, so a failed
 * send is logged and does not reach the handler.
 */
using System;
using System.Net;
using System.Threading;
using GoogleAnalyticsMP;
using NLog;
using System.Web;

namespace GoogleAnalyticsMP
{
    /// <summary>
    /// represents threadpool of Google Analytics
    /// </summary>
    internal static class GoogleAnalyticsThreadPool
    {
        /// <summary>
        /// Sends request to Google Analytics in spreaded threads
        /// </summary>
        /// <param name="gUrl">Url of request</param>
        /// <param name="gInfo">Google Analytics info</param>
        internal static void PutRequest(string gUrl, GoogleAnalyticsInfo gInfo)
        {
            var gaRequest = new GoogleAnaliticsRequest
            {
                Url = gUrl,
                GAInfo = gInfo
            };

            // Queues the work and returns without waiting; the worker can run after the HTTP
            // response has finished.
            ThreadPool.QueueUserWorkItem(SendRequestToGoogleAnalytics, gaRequest);
        }

        /// <summary>
        ///     Sends request to Google Analytics.
        /// </summary>    
        internal static void SendRequestToGoogleAnalytics(object gaRequestObj)
        {
            GoogleAnaliticsRequest gaRequest = null;

            WebProxy wp = null;
            if (ConfigurationSettings.UseProxy && !string.IsNullOrEmpty(ConfigurationSettings.WebProxyAddress))
            {
                wp = new WebProxy { Address = new Uri(string.Format("{0}:{1}", ConfigurationSettings.WebProxyAddress, ConfigurationSettings.WebProxyPort)) };
                if (!string.IsNullOrEmpty(ConfigurationSettings.WebProxyUserName) && !string.IsNullOrEmpty(ConfigurationSettings.WebProxyPassword))
                {
                    // Credentials are attached only when both a user name and a password are
                    // configured.
                    wp.Credentials = new NetworkCredential(ConfigurationSettings.WebProxyUserName, ConfigurationSettings.WebProxyPassword);
                }
            }

            try
            {
                 gaRequest = (GoogleAnaliticsRequest)gaRequestObj;
                 // This is usually the first read of GoogleData, so the query string is built
                 // here, on the pool thread.
                 var query = gaRequest.GAInfo.GoogleData[gaRequest.GAInfo.AnalyticsAccount];
                try
                {
                    // Setting Query replaces any query string already present in the configured
                    // endpoint URL.
                    var ub = new UriBuilder(gaRequest.Url)
                    {
                        Query = ConfigurationSettings.UseUrlEncoding ? HttpUtility.ParseQueryString(query).ToString() : query
                    };
                    var requestGoogleAnalytics = (HttpWebRequest)WebRequest.Create(ub.Uri);

                    requestGoogleAnalytics.Proxy = wp;
                    // One minute, i.e. 60000 ms.
                    requestGoogleAnalytics.Timeout = (int)TimeSpan.FromMinutes(Constants.ConnectionTimeOutInMinutes).TotalMilliseconds;
                    // The response is disposed at once and its body is never read. A success is
                    // logged only when logging is enabled, while both error paths below always
                    // log.
                    using (requestGoogleAnalytics.GetResponse())
                    {
                        if (ConfigurationSettings.IsLoggerEnable) GaLogger.Log(LogLevel.Info, requestGoogleAnalytics.RequestUri.OriginalString, true, gaRequest.GAInfo, query, string.Empty);
                    }
                }
                catch (WebException err)
                {
                    // err.Response is null when no response arrived, for example on a timeout, so
                    // the logged URL can be null.
                    GaLogger.Log(LogLevel.Error, err?.Response?.ResponseUri?.OriginalString, false, gaRequest.GAInfo, query, "WebException:" + err.ToString());
                }
                catch (System.Exception err)
                {
                    GaLogger.Log(LogLevel.Error, null, false, gaRequest.GAInfo, query, "InternalException:" + err.ToString());
                }
            }
            catch (Exception err)
            {
                // Reached when the cast or the building of the query string throws; gaRequest may
                // still be null here, so no hit details are logged.
                GaLogger.Log(LogLevel.Error, null, false, null, null, "Exception:" + err.ToString());
            }
        }
    }
}
