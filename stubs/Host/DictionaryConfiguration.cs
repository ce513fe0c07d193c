// Stand-in for the host tool (not part of this project): a plain working implementation for the example and the tests.
using System.Collections.Generic;
using Lanrovel.Services.Configuration;

namespace Lanrovel.Stubs
{
    /// <summary>
    /// Configuration values held in a dictionary.
    /// </summary>
    public class DictionaryConfiguration : IConfiguration
    {
        /// <summary>
        /// The values by key.
        /// </summary>
        private readonly IDictionary<string, string> values;

        /// <summary>
        /// Creates the configuration over a dictionary that the host may change later.
        /// </summary>
        public DictionaryConfiguration(IDictionary<string, string> values)
        {
            this.values = values;
        }

        public string GetValue(string key, string defaultValue)
        {
            string value;
            return this.values.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
