/*
 * Maps a fixed set of 21 numeric language IDs to several things: display names from the resource
 * strings, three-letter folder codes, dash-wrapped file name tokens and two kinds of feature
 * names. It also maps them back again. The constructor fills five dictionaries that share the same
 * keys, so an ID known to one instance lookup is known to all. Instance lookups return "" or -1
 * when nothing matches. The two static converters use switch and if chains instead of the
 * dictionaries, and fall back to the Eng display name or 1033 when nothing matches.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Properties = CustomizationKit.Properties;

namespace obraVan
{
    internal class LanguageTool
    {
        /// <summary>
        /// Selects which dictionary GetLanguageID searches; only the first two values have a
        /// dictionary behind them there.
        /// </summary>
        public enum DictionaryType
        {
            LANGUAGE_DISPLAYNAME,
            ZEONFOLDER,
            POWERPDF_FEATURE
        }

        #region Private Variables

        /// <summary>
        /// Maps a language ID to its display name. The values are captured from the resources once,
        /// at construction, whereas the static converters read the resources on every call.
        /// </summary>
        private Dictionary<int, string> DisplayNames =
            new Dictionary<int, string>();

        /// <summary>
        /// Maps a language ID to a three-letter folder code, e.g. 1033 to "ENU"; GetLanguageID
        /// searches it when given DictionaryType.ZEONFOLDER.
        /// </summary>
        private Dictionary<int, string> TorravanFolders =
            new Dictionary<int, string>();

        /// <summary>
        /// Maps a language ID to a lower-case token wrapped in dashes, e.g. 1033 to "-enu-". The
        /// dashes keep the code from matching inside a longer word of a pack file name.
        /// </summary>
        private Dictionary<int, string> LanguagePackPrefixes =
            new Dictionary<int, string>();

        /// <summary>
        /// Maps a language ID to a Pack_ feature name; GetLanguageIDByFeatureName searches it
        /// before LanguageBuiltInFeatures.
        /// </summary>
        private Dictionary<int, string> LanguagePackFeatures =
            new Dictionary<int, string>();

        /// <summary>
        /// Maps a language ID to a Lang_ feature name; it is the fallback set for
        /// GetLanguageIDByFeatureName.
        /// </summary>
        private Dictionary<int, string> LanguageBuiltInFeatures =
            new Dictionary<int, string>();

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Fills all five dictionaries. Dictionary.Add throws ArgumentException on a repeated key,
        /// so listing an ID twice in any Init method makes construction fail.
        /// </summary>
        public LanguageTool()
        {
            InitDisplayNames();
            InitTorravanFolders();
            InitLanguagePackPrefix();
            InitLanguageFeatures();
        }

        /// <summary>
        /// Each display name comes from a resource property. 1033 maps to the Eng entry, which is
        /// the same one the static converters use as their fallback.
        /// </summary>
        private void InitDisplayNames()
        {
            DisplayNames.Add(1025, Properties.Resources.String_Language_Display_Ara);
            DisplayNames.Add(1046, Properties.Resources.String_Language_Display_Bra);
            DisplayNames.Add(2052, Properties.Resources.String_Language_Display_Chs);
            DisplayNames.Add(1028, Properties.Resources.String_Language_Display_Cht);
            DisplayNames.Add(1029, Properties.Resources.String_Language_Display_Czh);
            DisplayNames.Add(1030, Properties.Resources.String_Language_Display_Dan);
            DisplayNames.Add(1043, Properties.Resources.String_Language_Display_Dut);
            DisplayNames.Add(1033, Properties.Resources.String_Language_Display_Eng);
            DisplayNames.Add(1035, Properties.Resources.String_Language_Display_Fin);
            DisplayNames.Add(1036, Properties.Resources.String_Language_Display_Fre);
            DisplayNames.Add(1031, Properties.Resources.String_Language_Display_Ger);
            DisplayNames.Add(1038, Properties.Resources.String_Language_Display_Hun);
            DisplayNames.Add(1040, Properties.Resources.String_Language_Display_Ita);
            DisplayNames.Add(1041, Properties.Resources.String_Language_Display_Jpn);
            DisplayNames.Add(1042, Properties.Resources.String_Language_Display_Kor);
            DisplayNames.Add(1044, Properties.Resources.String_Language_Display_Nor);
            DisplayNames.Add(1045, Properties.Resources.String_Language_Display_Pol);
            DisplayNames.Add(1049, Properties.Resources.String_Language_Display_Rus);
            DisplayNames.Add(1034, Properties.Resources.String_Language_Display_Spa);
            DisplayNames.Add(1053, Properties.Resources.String_Language_Display_Swe);
            DisplayNames.Add(1055, Properties.Resources.String_Language_Display_Tur);
        }

        private void InitTorravanFolders()
        {
            // These codes are upper case, and GetLanguageID compares folder names
            // case-sensitively, so "enu" would not be found while "ENU" gives 1033.
            TorravanFolders.Add(1025, "ARA");
            TorravanFolders.Add(1046, "PTB");
            TorravanFolders.Add(2052, "CHS");
            TorravanFolders.Add(1028, "CHT");
            TorravanFolders.Add(1029, "CSY");
            TorravanFolders.Add(1030, "DAN");
            TorravanFolders.Add(1043, "NLD");
            TorravanFolders.Add(1033, "ENU");
            TorravanFolders.Add(1035, "FIN");
            TorravanFolders.Add(1036, "FRA");
            TorravanFolders.Add(1031, "DEU");
            TorravanFolders.Add(1038, "HUN");
            TorravanFolders.Add(1040, "ITA");
            TorravanFolders.Add(1041, "JPN");
            TorravanFolders.Add(1042, "KOR");
            TorravanFolders.Add(1044, "NOR");
            TorravanFolders.Add(1045, "PLK");
            TorravanFolders.Add(1049, "RUS");
            TorravanFolders.Add(1034, "ESP");
            TorravanFolders.Add(1053, "SVE");
            TorravanFolders.Add(1055, "TRK");
        }

        private void InitLanguagePackPrefix()
        {
            LanguagePackPrefixes.Add(1025, "-ara-");
            LanguagePackPrefixes.Add(1046, "-ptb-");
            LanguagePackPrefixes.Add(2052, "-chs-");
            LanguagePackPrefixes.Add(1028, "-cht-");
            LanguagePackPrefixes.Add(1029, "-csy-");
            LanguagePackPrefixes.Add(1030, "-dan-");
            LanguagePackPrefixes.Add(1043, "-nld-");
            LanguagePackPrefixes.Add(1033, "-enu-");
            LanguagePackPrefixes.Add(1035, "-fin-");
            LanguagePackPrefixes.Add(1036, "-fra-");
            LanguagePackPrefixes.Add(1031, "-deu-");
            LanguagePackPrefixes.Add(1038, "-hun-");
            LanguagePackPrefixes.Add(1040, "-ita-");
            LanguagePackPrefixes.Add(1041, "-jpn-");
            LanguagePackPrefixes.Add(1042, "-kor-");
            LanguagePackPrefixes.Add(1044, "-nor-");
            LanguagePackPrefixes.Add(1045, "-plk-");
            LanguagePackPrefixes.Add(1049, "-rus-");
            LanguagePackPrefixes.Add(1034, "-esp-");
            LanguagePackPrefixes.Add(1053, "-sve-");
            LanguagePackPrefixes.Add(1055, "-trk-");
        }

        /// <summary>
        /// Fills two dictionaries with the same keys. A feature name is matched against the Pack_
        /// set first and the Lang_ set second.
        /// </summary>
        private void InitLanguageFeatures()
        {
            LanguagePackFeatures.Add(1025, "Pack_Arabic");
            LanguagePackFeatures.Add(1046, "Pack_Brasil");
            LanguagePackFeatures.Add(2052, "Pack_ChineseSimp");
            LanguagePackFeatures.Add(1028, "Pack_ChineseTrad");
            LanguagePackFeatures.Add(1029, "Pack_Czech");
            LanguagePackFeatures.Add(1030, "Pack_Danish");
            LanguagePackFeatures.Add(1043, "Pack_Dutch");
            LanguagePackFeatures.Add(1033, "Pack_English");
            LanguagePackFeatures.Add(1035, "Pack_Finnish");
            LanguagePackFeatures.Add(1036, "Pack_French");
            LanguagePackFeatures.Add(1031, "Pack_German");
            LanguagePackFeatures.Add(1038, "Pack_Hungarian");
            LanguagePackFeatures.Add(1040, "Pack_Italian");
            LanguagePackFeatures.Add(1041, "Pack_Japanese");
            LanguagePackFeatures.Add(1042, "Pack_Korean");
            LanguagePackFeatures.Add(1044, "Pack_Norwegian");
            LanguagePackFeatures.Add(1045, "Pack_Polish");
            LanguagePackFeatures.Add(1049, "Pack_Russian");
            LanguagePackFeatures.Add(1034, "Pack_Spanish");
            LanguagePackFeatures.Add(1053, "Pack_Swedish");
            LanguagePackFeatures.Add(1055, "Pack_Turkish");

            LanguageBuiltInFeatures.Add(1025, "Lang_Arabic");
            LanguageBuiltInFeatures.Add(1046, "Lang_Brasil");
            LanguageBuiltInFeatures.Add(2052, "Lang_ChineseSimp");
            LanguageBuiltInFeatures.Add(1028, "Lang_ChineseTrad");
            LanguageBuiltInFeatures.Add(1029, "Lang_Czech");
            LanguageBuiltInFeatures.Add(1030, "Lang_Danish");
            LanguageBuiltInFeatures.Add(1043, "Lang_Dutch");
            LanguageBuiltInFeatures.Add(1033, "Lang_English");
            LanguageBuiltInFeatures.Add(1035, "Lang_Finnish");
            LanguageBuiltInFeatures.Add(1036, "Lang_French");
            LanguageBuiltInFeatures.Add(1031, "Lang_German");
            LanguageBuiltInFeatures.Add(1038, "Lang_Hungarian");
            LanguageBuiltInFeatures.Add(1040, "Lang_Italian");
            LanguageBuiltInFeatures.Add(1041, "Lang_Japanese");
            LanguageBuiltInFeatures.Add(1042, "Lang_Korean");
            LanguageBuiltInFeatures.Add(1044, "Lang_Norwegian");
            LanguageBuiltInFeatures.Add(1045, "Lang_Polish");
            LanguageBuiltInFeatures.Add(1049, "Lang_Russian");
            LanguageBuiltInFeatures.Add(1034, "Lang_Spanish");
            LanguageBuiltInFeatures.Add(1053, "Lang_Swedish");
            LanguageBuiltInFeatures.Add(1055, "Lang_Turkish");
        }

        #endregion

        /// <summary>
        /// Does a reverse lookup by exact, case-sensitive value match over the dictionary chosen by
        /// type. It returns the key of the first entry found, or -1. POWERPDF_FEATURE selects
        /// neither branch, so it also yields -1.
        /// </summary>
        public int GetLanguageID(string name, LanguageTool.DictionaryType type)
        {
            if (type == DictionaryType.LANGUAGE_DISPLAYNAME)
            {
                foreach (KeyValuePair<int, string> lang in DisplayNames)
                    if (lang.Value == name)
                        return lang.Key;
            }
            else if (type == DictionaryType.ZEONFOLDER)
            {
                foreach (KeyValuePair<int, string> lang in TorravanFolders)
                    if (lang.Value == name)
                        return lang.Key;
            }

            // not found
            return -1;
        }

        /// <summary>
        /// Returns "" for an ID outside the table instead of throwing as the dictionary indexer
        /// would.
        /// </summary>
        public string GetDisplayName(int languageID)
        {
            if (DisplayNames.ContainsKey(languageID))
                return DisplayNames[languageID];

            return "";
        }

        /// <summary>
        /// Keeps the input order and duplicates but drops unknown IDs, so the result can be shorter
        /// than the input. For example, [1033, 7, 1033] gives two Eng names.
        /// </summary>
        public List<string> GetDisplayNames(List<int> languageIDs)
        {
            List<string> names = new List<string>();

            foreach (int langID in languageIDs)
                if (DisplayNames.ContainsKey(langID))
                    names.Add(DisplayNames[langID]);

            return names;
        }

        /// <summary>
        /// Follows the same pattern as GetDisplayName: the folder code for a known ID, otherwise
        /// "".
        /// </summary>
        public string GetTorravanFolderName(int languageID)
        {
            if (TorravanFolders.ContainsKey(languageID))
                return TorravanFolders[languageID];

            return "";
        }

        /// <summary>
        /// Returns the dash-wrapped token, such as "-enu-" for 1033, or "" when the ID is unknown.
        /// </summary>
        public string GetLanguagePackFileExtension(int languageID)
        {
            if (LanguagePackPrefixes.ContainsKey(languageID))
                return LanguagePackPrefixes[languageID];

            return "";
        }

        /// <summary>
        /// Does a case-insensitive substring search, since both sides are lower-cased. For example,
        /// "Setup-ENU-Pack.msi" contains "-enu-" and yields 1033. The first token found wins, and
        /// -1 means no token occurs. A null file name throws NullReferenceException.
        /// </summary>
        public int GetLanguageIDByPackFileName(string languagePackFileName)
        {
            foreach (KeyValuePair<int, string> lang in LanguagePackPrefixes)
                if (languagePackFileName.ToLower().IndexOf(lang.Value.ToLower()) != -1)
                    return lang.Key;

            // no matching found
            return -1;
        }

        /// <summary>
        /// Runs the same case-insensitive substring test over the Pack_ names before the Lang_
        /// names. For example, "Feature_Pack_German" contains "pack_german" and returns 1031, while
        /// "Lang_German" is found only by the second loop. Returns -1 when neither set matches.
        /// </summary>
        public int GetLanguageIDByFeatureName(string languageFeatureName)
        {
            foreach (KeyValuePair<int, string> lang in LanguagePackFeatures)
                if (languageFeatureName.ToLower().IndexOf(lang.Value.ToLower()) != -1)
                    return lang.Key;

            foreach (KeyValuePair<int, string> lang in LanguageBuiltInFeatures)
                if (languageFeatureName.ToLower().IndexOf(lang.Value.ToLower()) != -1)
                    return lang.Key;

            // no matching found
            return -1;
        }

        /// <summary>
        /// The folder-code counterpart of GetDisplayNames: input order is kept and unknown IDs are
        /// skipped.
        /// </summary>
        public List<string> GetTorravanFolderNames(List<int> languageIDs)
        {
            List<string> names = new List<string>();

            foreach (int langID in languageIDs)
                if (TorravanFolders.ContainsKey(langID))
                    names.Add(TorravanFolders[langID]);

            return names;
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException for non-numeric text and OverflowException beyond
        /// the int range. A null string converts to 0, which falls to the default Eng name.
        /// </summary>
        public static string convert_MSICodeToDisplayName(string msiCode)
        {
            return convert_MSICodeToDisplayName(Convert.ToInt32(msiCode));
        }

        /// <summary>
        /// Works independently of the instance dictionaries. 1033 has no case of its own and is
        /// served by the default, as is any unknown code; e.g. 9999 also returns the Eng display
        /// name.
        /// </summary>
        public static string convert_MSICodeToDisplayName(int msiCode)
        {
            switch (msiCode)
            {
                case 1025: return Properties.Resources.String_Language_Display_Ara;
                case 1046: return Properties.Resources.String_Language_Display_Bra;
                case 2052: return Properties.Resources.String_Language_Display_Chs;
                case 1028: return Properties.Resources.String_Language_Display_Cht;
                case 1029: return Properties.Resources.String_Language_Display_Czh;
                case 1030: return Properties.Resources.String_Language_Display_Dan;
                case 1043: return Properties.Resources.String_Language_Display_Dut;
                case 1035: return Properties.Resources.String_Language_Display_Fin;
                case 1036: return Properties.Resources.String_Language_Display_Fre;
                case 1031: return Properties.Resources.String_Language_Display_Ger;
                case 1038: return Properties.Resources.String_Language_Display_Hun;
                case 1040: return Properties.Resources.String_Language_Display_Ita;
                case 1041: return Properties.Resources.String_Language_Display_Jpn;
                case 1042: return Properties.Resources.String_Language_Display_Kor;
                case 1044: return Properties.Resources.String_Language_Display_Nor;
                case 1045: return Properties.Resources.String_Language_Display_Pol;
                case 1049: return Properties.Resources.String_Language_Display_Rus;
                case 1034: return Properties.Resources.String_Language_Display_Spa;
                case 1053: return Properties.Resources.String_Language_Display_Swe;
                case 1055: return Properties.Resources.String_Language_Display_Tur;
                default: return Properties.Resources.String_Language_Display_Eng;
            }
        }

        /// <summary>
        /// The inverse of convert_MSICodeToDisplayName: it compares the text exactly and
        /// case-sensitively against each resource string in turn. The Eng name and any unmatched or
        /// null text give 1033.
        /// </summary>
        public static int convert_DisplayNameToMSICode(string display)
        {
            if (display == Properties.Resources.String_Language_Display_Ara) return 1025;
            else if (display == Properties.Resources.String_Language_Display_Bra) return 1046;
            else if (display == Properties.Resources.String_Language_Display_Chs) return 2052;
            else if (display == Properties.Resources.String_Language_Display_Cht) return 1028;
            else if (display == Properties.Resources.String_Language_Display_Czh) return 1029;
            else if (display == Properties.Resources.String_Language_Display_Dan) return 1030;
            else if (display == Properties.Resources.String_Language_Display_Dut) return 1043;
            else if (display == Properties.Resources.String_Language_Display_Fin) return 1035;
            else if (display == Properties.Resources.String_Language_Display_Fre) return 1036;
            else if (display == Properties.Resources.String_Language_Display_Ger) return 1031;
            else if (display == Properties.Resources.String_Language_Display_Hun) return 1038;
            else if (display == Properties.Resources.String_Language_Display_Ita) return 1040;
            else if (display == Properties.Resources.String_Language_Display_Jpn) return 1041;
            else if (display == Properties.Resources.String_Language_Display_Kor) return 1042;
            else if (display == Properties.Resources.String_Language_Display_Nor) return 1044;
            else if (display == Properties.Resources.String_Language_Display_Pol) return 1045;
            else if (display == Properties.Resources.String_Language_Display_Rus) return 1049;
            else if (display == Properties.Resources.String_Language_Display_Spa) return 1034;
            else if (display == Properties.Resources.String_Language_Display_Swe) return 1053;
            else if (display == Properties.Resources.String_Language_Display_Tur) return 1055;
            else return 1033;
        }
    }
}
