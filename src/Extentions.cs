using System.Collections.Generic;
using System.Text;
using System.Web;
using static System.Char;
using static System.String;

namespace GoogleAnalyticsMP
{
    /// <summary>
    /// Represents extention methods helper
    /// </summary>
    public static class Extentions
    {
        /// <summary>
        /// Basic extention that adds logic of checking if key-value is correct.
        /// </summary>
        /// <param name="builder">String builder</param>
        /// <param name="collection">Key value pairs</param>
        /// <param name="needEncode">Flag that shows whether to encode value in string</param>
        /// <returns>String builder</returns>
        public static StringBuilder AppendKeyValueIfNotNull(this StringBuilder builder, IDictionary<string, string> collection, bool needEncode = false)
        {
            // A null collection appends nothing and returns the same builder, so chained calls
            // keep working.
            if (collection != null)
            {
                foreach (var item in collection)
                {
                    AppendKeyValueIfNotNull(builder, item.Key, item.Value, needEncode);
                }
            }
            return builder;
        }

        /// <summary>
        /// Basic extention that adds logic of checking if key-value is correct.
        /// </summary>
        /// <param name="builder">String builder</param>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        /// <param name="needEncode">Flag that shows whether to encode value in string</param>
        /// <returns>String builder</returns>
        public static StringBuilder AppendKeyValueIfNotNull(this StringBuilder builder, string key, string value, bool needEncode = false)
        {
            return AppendKeyValueIfNotNull(builder, Constants.QueryStringKeyValueFormat, key, value, needEncode);
        }

        /// <summary>
        /// Basic extention that adds logic of checking if key-value is correct.
        /// </summary>
        /// <param name="builder">String builder</param>
        /// <param name="formatPattern">Pattern that must be used for string append</param>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        /// <param name="needEncode">Flag that shows whether to encode value in string</param>
        /// <returns>String builder</returns>
        public static StringBuilder AppendKeyValueIfNotNull(this StringBuilder builder, string formatPattern, string key, string value, bool needEncode = false)
        {
            // Pairs with an empty key or value, or a value of exactly "-", are dropped, so "-"
            // acts as the empty marker. Example: ("dr", "-") adds nothing.
            if (!IsNullOrEmpty(formatPattern) && !IsNullOrEmpty(key) && !IsNullOrEmpty(value) && !value.Equals(@"-"))
            {
                // Encoding covers only the value; keys and the format text go in as they stand.
                builder.AppendFormat(formatPattern, key, needEncode ? HttpUtility.UrlEncode(value) : value);
            }

            return builder;
        }

    }
}
