/*
 * Supplies retry and timing settings for licence database work. The five numbered values are read
 * once from appSettings by the static constructor, and each falls back to its default when the key
 * is missing or cannot be parsed. WorkerPool uses CommandTimeout2 as the worker period and
 * MaxRetryCount2 as its worker cap. SqlRetryPolicy is worked out again on every read and ignores
 * these values.
 */
using System;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Galtarix.Licensing
{
    internal class RetryPolicySettings
    {
        #region Public methods  / properties

        public static TimeSpan CommandTimeout2 { get; protected set; }
        public static int MaxRetryCount2 { get; protected set; }
        public static TimeSpan RetryWindow2 { get; protected set; }
        public static TimeSpan TaskTimeout2 { get; protected set; }
        public static bool IsEnabled2 { get; protected set; }

        /// <summary>
        /// Retry policy to work with SQL server DB in case of intermittent issues
        /// </summary>
        public static RetryPolicy SqlRetryPolicy
        {
            get
            {
                // Order of choice: the configuration's own policy when IsTotalAgility is set and
                // that policy is not null, then the factory default, then the fixed policy below.
                IServerConfiguration configuration = ConfigurationHolder.GetConfiguration();
                if (configuration.IsTotalAgility)
                {
                    var rp = configuration.SqlRetryPolicy;
                    if (rp != null)
                        return rp;
                }
                try
                {
                    return RetryPolicyFactory.GetDefaultSqlCommandRetryPolicy();
                }
                catch (Exception)
                {
                }
                // Incremental(5, 1s, 2s) allows five retries with delays growing by two seconds:
                // 1, 3, 5, 7 and 9 seconds.
                return new RetryPolicy<SqlDatabaseTransientErrorDetectionStrategy>(
                    new Incremental(5, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2)));
            }
        }
        #endregion

        #region Non public methods

        /// <summary>
        /// Runs once before the first use of any static member, so changes to appSettings after
        /// that are not seen.
        /// </summary>
        static RetryPolicySettings()
        {
            InitializeSettings();
        }

        protected static void InitializeSettings()
        {
            // Defaults: five-minute task timeout, enabled true, one-minute command timeout, four
            // retries and a one-hour window.
            TaskTimeout2 = GetValue(TimeSpan.FromMinutes(5), StringDecoder.Decode("ᒴᓘᓏᓊᓡᒗᒵᓒᓌᓎᓗᓜᓒᓗᓐᒗᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒻᓎᓏᓛᓎᓜᓑᒲᓗᓝᓎᓛᓟᓊᓕ"));
            IsEnabled2 = GetValue(true, StringDecoder.Decode("ᒴᓘᓏᓊᓡᒗᒵᓒᓌᓎᓗᓜᓒᓗᓐᒗᒾᓜᓎᒿᓘᓕᓞᓖᓎᒬᓊᓌᓑᓎ"));
            CommandTimeout2 = GetValue(TimeSpan.FromMinutes(1), StringDecoder.Decode("ᒴᓘᓏᓊᓡᒗᒵᓒᓌᓎᓗᓜᓒᓗᓐᒗᒿᓘᓕᓞᓖᓎᒯᓕᓞᓜᓑᒲᓗᓝᓎᓛᓟᓊᓕ"));
            MaxRetryCount2 = GetValue(4, StringDecoder.Decode("ᒴᓘᓏᓊᓡᒗᒵᓒᓌᓎᓗᓜᓒᓗᓐᒗᒶᓊᓡᒿᓘᓕᓞᓖᓎᒯᓕᓞᓜᓑᓎᓛᒽᓑᓛᓎᓊᓍᒬᓘᓞᓗᓝ"));
            RetryWindow2 = GetValue(TimeSpan.FromHours(1), StringDecoder.Decode("ᒴᓘᓏᓊᓡᒗᒵᓒᓌᓎᓗᓜᓒᓗᓐᒗᒴᓎᓎᓙᒾᓗᓞᓜᓎᓍᒲᓗᒿᓘᓕᓞᓖᓎᒬᓊᓌᓑᓎᒲᓗᓝᓎᓛᓟᓊᓕ"));
        }

        /// <summary>
        /// Unset, empty and unparsable values all give defaultValue; for example "yes" yields the
        /// default and "False" yields false.
        /// </summary>
        private static bool GetValue(bool defaultValue, string key)
        {
            var value = GetValue(key);
            bool parsedValue;
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out parsedValue))
                return parsedValue;
            return defaultValue;
        }

        private static int GetValue(int defaultValue, string key)
        {
            var value = GetValue(key);
            int parsedValue;
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out parsedValue))
                return parsedValue;
            return defaultValue;
        }

        private static TimeSpan GetValue(TimeSpan defaultValue, string key)
        {
            var value = GetValue(key);
            TimeSpan parsedValue;
            // Uses TimeSpan's standard formats: "00:02:00" gives two minutes, while "2" is read as
            // two days.
            if (!string.IsNullOrEmpty(value) && TimeSpan.TryParse(value, out parsedValue))
                return parsedValue;
            return defaultValue;
        }

        private static string GetValue(string key)
        {
            return ConfigurationManager.AppSettings.Get(key);
        }

        #endregion
    }
}
