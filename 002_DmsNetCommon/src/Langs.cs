using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace DmsNetCommon
{
    /// <summary>
    /// Languages ..
    /// </summary>
    public class Langs
    {
        /// <summary>
        /// The language code format which .. is used hex-numbers like: EE09
        /// </summary>
        public enum LangCodeFormat
        {
            LCF_iso369_3     = 1, // exactly this value, because it is stored it files ..
            LCF_Torravan         = 2,
        }
        /// <summary>
        /// Initialize the culture with the language code.
        /// </summary>
        /// <remarks>
        /// Information on languages (checked jun-27-13)
        /// https://msdn.microsoft.com/en-us/library/system.globalization.cultureinfo(v=vs.110).aspx 
        /// </remarks>
        /// <param name="langcode">The language code (like 2057).</param>
        /// <param name="lcf">The language format.</param>
        /// <returns>CultureInfo.</returns>
        public static System.Globalization.CultureInfo initialize_culture(string langcode, LangCodeFormat lcf = LangCodeFormat.LCF_iso369_3)
        {
            // The culture is fixed by the first call in the process. Later calls return that first
            // culture and ignore their arguments.
            if (current_culture_ == null)
            {
                current_culture_ = LangCodeToCulture(langcode, lcf);
                // Only a specific culture becomes the formatting culture. A neutral one such as
                // "ar" sets only the UI culture.
                if (!current_culture_.IsNeutralCulture)
                    Thread.CurrentThread.CurrentCulture = current_culture_;
                Thread.CurrentThread.CurrentUICulture = current_culture_;
            }
            return current_culture_;
        }

        /// <summary>
        /// Converts the language code to culture information.
        /// </summary>
        /// <param name="langcode">The language code (like 2057).</param>
        /// <param name="lcf">The language format.</param>
        /// <returns>CultureInfo.</returns>
        public static System.Globalization.CultureInfo LangCodeToCulture(string langcode, LangCodeFormat lcf)
        {
            // For example, "eng" in ISO format gives "en-us". If UILanguage_region holds "GB",
            // adjust_region turns that into "en-GB".
            string culture_string = LangCodeToCultureString(langcode, lcf);
            var adjustedregion = adjust_region(culture_string);
            System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo(adjustedregion);
            return cult;
        }
        public static System.Globalization.CultureInfo Iso639_3ToCulture(string langcode) { return LangCodeToCulture(langcode, LangCodeFormat.LCF_iso369_3); }

        /// <summary>
        /// Formats DateTime in english language.
        /// </summary>
        /// <param name="date">The date to be formatted.</param>
        /// <returns>The formatted date in string format.</returns>
        public static string format_datetime_english(DateTime date)
		{
            // Fixed en-US so that digits and separators do not follow the user's culture.
            System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo("en-US");
            // The trailing Z is literal text. The date is formatted as passed and is not
            // converted.
            return string.Format(cult, "{0:yyyy-MM-ddTHH:mm:ss.fffZ}", date);
		}

        /// <summary>
        /// The ISO 639-3 language codes --> culture strings
        /// </summary>
        protected static Dictionary<string, string> DictIso639_3ToCultureString 
            = new Dictionary<string, string>(){
                { "eng", "en-us" },
                { "por", "pt-BR" },
                { "nld", "nl-NL" },
                { "fra", "fr-fr" },
                { "deu", "de-de" },
                { "ita", "it-it" },
                { "spa", "es-es" },
                { "swe", "sv-se" },
                { "dan", "da-dk" },
                { "qct", "zh-TW" },
                { "jpn", "ja-JP" },
                { "kor", "ko-KR" },
                { "zho", "zh-CN" },
                { "nor", "nb-NO" },
                { "rus", "ru-RU" },
                { "pol", "pl-PL" },
                { "tur", "tr-TR" },
                { "fin", "fi-FI" },
                { "hun", "hu-HU" },
                { "ces", "cs-CZ" },
                { "ara", "ar" }
            };

        /// <summary>
        /// The Torravan language codes --> culture strings
        /// </summary>
        protected static Dictionary<string, string> DictTorravanToCultureString 
            = new Dictionary<string, string>(){
                { "enu", "en-us" },
                { "ptb", "pt-BR" },
                { "nld", "nl-NL" },
                { "fra", "fr-fr" },
                { "deu", "de-de" },
                { "ita", "it-it" },
                { "esp", "es-es" },
                { "sve", "sv-se" },
                { "dan", "da-dk" },
                { "cht", "zh-TW" },
                { "jpn", "ja-JP" },
                { "kor", "ko-KR" },
                { "chs", "zh-CN" },
                { "nor", "nb-NO" },
                { "rus", "ru-RU" },
                { "pol", "pl-PL" },
                { "tur", "tr-TR" },
                { "fin", "fi-FI" },
                { "hun", "hu-HU" },
                { "csy", "cs-CZ" },
                { "ara", "ar" }
            };

        /// <summary>
        /// Culture information.
        /// </summary>
        protected static CultureInfo current_culture_ = null;


        /// <summary>
        /// Converts the language code to culture information string (like en-us).
        /// </summary>
        /// <param name="langcode">The language code (like 2057).</param>
        /// <param name="lcf">The language format.</param>
        /// <returns>Culture string.</returns>
        protected static string LangCodeToCultureString(string langcode, LangCodeFormat lcf)
        {
            string result_culture = "";
            // The ISO table is the default, so an lcf value outside the enum still uses it.
            var dict_to_use = DictIso639_3ToCultureString;                  // the prodoct standard: Landcodes in the XML config are iso369_3 string naming the language
            switch (lcf)
            {
                case LangCodeFormat.LCF_Torravan:
                    dict_to_use = DictTorravanToCultureString;
                    break;
                case LangCodeFormat.LCF_iso369_3:
                    dict_to_use = DictIso639_3ToCultureString;
                    break;
            }

            // A null code yields "", and adjust_region passes "" through unchanged.
            if (langcode != null)
            {
                // Dictionary keys are case-sensitive. A miss such as "ENG" falls back to the
                // culture lookup, which ignores case.
                if (!dict_to_use.TryGetValue(langcode, out result_culture))
                {
                    result_culture = Iso639_3ToCultureString_Default(langcode);
                }
            }
            return result_culture;
        }

        /// <summary>
        /// Get culture from language string.
        /// </summary>
        /// <param name="iso639_3">The language string.</param>
        /// <returns>The culture string.</returns>
        protected static string Iso639_3ToCultureString_Default(string iso639_3)
        {
            // Neutral cultures are searched first, so a three-letter name gives the bare language
            // (for example "de") rather than one of its regional cultures.
            var neutralCultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
            // first iteration ..: First neutral cultures, then specific cultures
            var identifier = neutralCultures.FirstOrDefault(cultInfo => cultInfo.ThreeLetterISOLanguageName.Equals(iso639_3, StringComparison.InvariantCultureIgnoreCase));
            if (identifier != null)
            {
                return identifier.Name;
            }
            else
            {
                var specificCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                var identifier1 = specificCultures.FirstOrDefault(cultInfo => cultInfo.ThreeLetterISOLanguageName.Equals(iso639_3, StringComparison.InvariantCultureIgnoreCase));
                if (identifier1 != null)
                {
                    return identifier1.Name;
                }
                // No culture has this three-letter name, so the caller receives "".
                return "";
            }
        }
        /// <summary>
        /// Adjusted the region code.
        /// </summary>
        /// <param name="from">The to be adjusted region string.</param>
        /// <returns>The culture string.</returns>
        protected static string adjust_region(string from)
        {
            if (from == null || "" == from)
                return from;
            // A null base key makes the lookup use the Connectors key itself and the vBase key.
            RegistrySettings rs = new RegistrySettings(null);
            // "n/a" acts as the "not configured" marker, since missing and empty values both
            // return the default.
            string iptk_region = rs.GetStringFromHKCUorHKLM("UILanguage_region", "n/a", false);  // returns "n/a" if string does not exist
            if ("n/a" != iptk_region)
            {
                // Split always returns at least one element, so the region is always replaced.
                // "zh-TW" with region "HK" gives "zh-HK", and a neutral "ar" also gets the region
                // appended.
                var splitted = from.Split(new char[] { '-' });
                if (0 < splitted.GetLength(0)) // does not neutral culture !
                {
                    return splitted[0] + '-' + iptk_region;
                }
            }
            return from;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Langs"/> class.
        /// </summary>
        public Langs()
        {
        }
    }
}
