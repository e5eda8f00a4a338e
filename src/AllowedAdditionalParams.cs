using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GoogleAnalyticsMP
{
    /// <summary>
    ///     Represents dictionary of allowed additional parameters for partner
    /// </summary>
    internal static class AllowedAdditionalParams
    {
        /// <summary>
        ///     Backed list of allowed params.
        /// </summary>
        private static Dictionary<string, string> _configuredParameters;

        /// <summary>
        ///     Dictionary of configured additional parameters
        /// </summary>
        internal static Dictionary<string, string> ConfiguredParameters
        {
            // Loaded once on first read and cached for the process lifetime, so a config change
            // needs an app restart.
            get { return _configuredParameters ?? (_configuredParameters = GetAllowedParams()); }
        }

        /// <summary>
        ///     Parses configured additional paramters and returns dictionary of values.
        /// </summary>
        /// <returns>configured additional parameters dictionary. If config empty then empty dictionary</returns>
        private static Dictionary<string, string> GetAllowedParams()
        {
            // Setting format "formField=gaKey;other" splits into pairs; "a=b;c" yields {a:b, c:c}.
            // A repeated form field name makes ToDictionary throw.
            return Helper.LoadConfiguration(Constants.GoogleAnalyticsAllowedFields, string.Empty)
                .Split(new[] { Constants.MultipleValuesSeparator }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split(new[] { Constants.KeyValueSeparator }, System.StringSplitOptions.RemoveEmptyEntries))
                .Where(x => x.Any())
                .ToDictionary(ar => ar[0], ar => GetAllowedParamKey(ar));
        }

        /// <summary>
        ///     Returns key value from mapping key-value array
        ///     EG. "eventcat=ec", if configured value is empty, takes parameter key
        /// </summary>
        /// <param name="paramValues">Parameters array, mapping values is first element, key name - next one</param>
        /// <returns>Parameter key name</returns>
        private static string GetAllowedParamKey(string[] paramValues)
        {
            // A pair without a mapped key reuses the form field name as the analytics key.
            return paramValues.Length > 1 ? paramValues[1] : paramValues[0];
        }

        /// <summary>
        ///     Creates dictionary with additional parameters. "dict key"="dict key"
        /// </summary>
        /// <param name="form">Request form</param>
        /// <returns>Additional parameters dictionary</returns>
        internal static Dictionary<string, string> CreateParamsDictionary(NameValueCollection form)
        {
            // Keys become the analytics names and values the posted form values; absent fields
            // give null, which the append step later skips. Fields mapped to one name give the
            // first posted value.
            return ConfiguredParameters.GroupBy(x => x.Value)
                .ToDictionary(x => x.Key, x => x.Select(p => form.Get(p.Key)).FirstOrDefault(v => v != null));
        }
    }
}
