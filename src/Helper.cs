using System;
using System.Configuration;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace GoogleAnalyticsMP
{
    /// <summary>
    ///     Helper methods for reading settings, request values and visitor data.
    /// </summary>
    internal static class Helper
    {
        /// <summary>
        ///     Random generator for cache busters and new visitor ids.
        /// </summary>
        private static readonly Random Random = new Random();

        /// <summary>
        ///     Reads an app setting.
        /// </summary>
        /// <typeparam name="T">Type of the setting</typeparam>
        /// <param name="key">Key of the setting in appSettings</param>
        /// <param name="defaultValue">Value used when the setting is missing or empty</param>
        /// <returns>The setting converted to the type of the default value</returns>
        internal static T LoadConfiguration<T>(string key, T defaultValue)
        {
            var value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        ///     Checks a string value.
        /// </summary>
        /// <param name="value">Incoming value</param>
        /// <param name="defaultValue">Value used when the incoming one is null, empty or blank</param>
        /// <returns>Trimmed value or the default one</returns>
        internal static string CheckString(string value, string defaultValue)
        {
            return string.IsNullOrWhiteSpace(value) ? defaultValue : value.Trim();
        }

        /// <summary>
        ///     Checks a string value and URL-encodes it.
        /// </summary>
        /// <param name="value">Incoming value</param>
        /// <param name="defaultValue">Value used when the incoming one is null, empty or blank</param>
        /// <returns>Encoded trimmed value or the encoded default one</returns>
        internal static string CheckStringEncode(string value, string defaultValue)
        {
            return HttpUtility.UrlEncode(CheckString(value, defaultValue));
        }

        /// <summary>
        ///     Gets the visitor id: the cookie value, else an id made from the visitor header, else a new one.
        /// </summary>
        /// <param name="cookie">Visitor cookie</param>
        /// <param name="headerValue">Value of the first visitor id header</param>
        /// <param name="account">Google Analytics account</param>
        /// <param name="userAgent">User agent of the visitor</param>
        /// <returns>Visitor id</returns>
        internal static string GetVisitorId(HttpCookie cookie, string headerValue, string account, string userAgent)
        {
            if (!string.IsNullOrEmpty(cookie?.Value))
            {
                var pattern = ConfigurationSettings.GAVisitorIdReplacementPattern;
                return string.IsNullOrEmpty(pattern) ? cookie.Value : Regex.Replace(cookie.Value, pattern, string.Empty);
            }

            var source = !string.IsNullOrEmpty(headerValue)
                ? headerValue + account
                : userAgent + GetRandomValue() + Guid.NewGuid();
            string hash;
            using (var md5 = MD5.Create())
            {
                hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(source))).Replace(Constants.HashReplaceSequence, string.Empty).ToLowerInvariant();
            }
            return Constants.VisitorStartSymbols + hash.PadLeft(Constants.HashPaddingWidth, Constants.HashPaddingChar).Substring(0, Constants.VisitorUidLenght);
        }

        /// <summary>
        ///     Gets the anonymized ip address of the visitor.
        /// </summary>
        /// <param name="context">HttpContext</param>
        /// <returns>First three groups of the address and "0", or an empty string</returns>
        internal static string GetVisitorIP(HttpContext context)
        {
            var ip = CheckString(context.Request.ServerVariables[Constants.IpAddressKey], string.Empty).Split(',')[0].Trim();
            if (string.IsNullOrEmpty(ip) || (IPAddress.TryParse(ip, out var address) && IPAddress.IsLoopback(address)))
            {
                ip = CheckString(context.Request.ServerVariables[Constants.IpAddressReserveKey], string.Empty);
            }

            var match = Regex.Match(ip, Constants.IpRegexPattern);
            return match.Success ? match.Groups[1].Value + "0" : string.Empty;
        }

        /// <summary>
        ///     Gets an id unique to the hit.
        /// </summary>
        /// <param name="visitorUid">Visitor id</param>
        /// <returns>Visitor id and current UTC ticks</returns>
        internal static string GetHitId(string visitorUid)
        {
            return visitorUid + "." + DateTime.UtcNow.Ticks;
        }

        /// <summary>
        ///     Gets a random non-negative value.
        /// </summary>
        /// <returns>Random value</returns>
        internal static int GetRandomValue()
        {
            lock (Random)
            {
                return Random.Next();
            }
        }

        /// <summary>
        ///     Adds CORS headers for the request origin.
        /// </summary>
        /// <param name="context">HttpContext</param>
        /// <param name="onlyDefaultHost">Allow only the origin whose host is the default host</param>
        internal static void AddCorsHeaders(ref HttpContext context, bool onlyDefaultHost)
        {
            var origin = context.Request.Headers.Get("Origin");
            if (string.IsNullOrEmpty(origin))
            {
                return;
            }

            if (!onlyDefaultHost || (Uri.TryCreate(origin, UriKind.Absolute, out var uri)
                && string.Equals(uri.Host, ConfigurationSettings.DefaultHostName, StringComparison.OrdinalIgnoreCase)))
            {
                context.Response.AddHeader("Access-Control-Allow-Origin", origin);
                context.Response.AddHeader("Access-Control-Allow-Credentials", "true");
            }
        }
    }
}
