/*
 * Turns a document profile into the JSON post body for a document-profile endpoint, turns profile
 * JSON back into an IWDocumentProfile, and maps a starting-location enum value to its display
 * text. DocumentProfileToJson reads each attribute by ID, converts typed values with the
 * DataConvertTo helpers, fills a JsonPostDocProfile and wraps it in a JsonPostProfile together
 * with the user and group trustees parsed from the profile's JSON strings. When that body is
 * serialized, the OnSerializing hook of JsonPostDocProfile fills private string shadows, so date
 * fields go out as UTC ISO 8601 text. The base class keeps no fields, so its methods share no
 * state.
 */
using Com.weldaVo.iwCommandUtilities;
using weldaVo.IWInterfaces;
using weldaVo.iwObjects;
using weldaVo.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;

namespace weldaVo.Work.Tools.Host
{
    /// <summary>WPicker2 Toolkit Base Class</summary>
    public abstract class WPicker2Base
    {
        #region Convert methods
        /// <summary>
        /// Builds the post body attribute by attribute. A missing attribute stays null through the
        /// null-conditional ToString or the converter, and most members then drop out of the JSON
        /// because they set EmitDefaultValue to false. Returns null when the profile has no name.
        /// </summary>
        public JsonPostProfile DocumentProfileToJson(IWDocumentProfile iwDoc)
        {
            JsonPostDocProfile jsDoc = new JsonPostDocProfile();
            jsDoc.Name  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileNameID)?.ToString();
            // The name check comes before every other lookup, so a profile without a name costs
            // only one attribute read.
            if (string.IsNullOrEmpty(jsDoc.Name)) return null;   // Document profile must have name
            jsDoc.Extension  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileTypeID)?.ToString();
            // A size that cannot become an int, such as the text "abc", becomes null here instead
            // of throwing, and "size" is then written as null because it is a required member.
            jsDoc.Size       = DataConvertToInt(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileSizeID));

            jsDoc.Author     = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileAuthorID)?.ToString();
            jsDoc.Operator   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileOperatorID)?.ToString();
            jsDoc.Class      = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileClassID)?.ToString();
            jsDoc.SubClass   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileSubClassID)?.ToString();
            // Both members read the same attribute, so the JSON carries the value under both
            // "subclass" and "sub_class".
            jsDoc.Sub_Class  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileSubClassID)?.ToString();
            jsDoc.Comment    = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCommentID)?.ToString();

            // The database is taken from the profile's DocumentLibrary property, not from an
            // attribute lookup.
            jsDoc.Database          = iwDoc.DocumentLibrary;
            jsDoc.DefaultSecurity   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileDefaultSecurityID)?.ToString();
            jsDoc.FileCreateDate    = DataConvertToDateTime(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileFileCreateDateID));
            jsDoc.FileEditDate      = DataConvertToDateTime(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileFileEditDateID));
            jsDoc.HasAttachment     = DataConvertToBool(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileHasAttachmentsID));
            jsDoc.MessageID         = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileMessageIDID)?.ToString();
            jsDoc.SentDate          = DataConvertToDateTime(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileSentDateID));

            jsDoc.Custom1   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom1ID  )?.ToString();
            jsDoc.Custom2   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom2ID  )?.ToString();
            jsDoc.Custom3   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom3ID  )?.ToString();
            jsDoc.Custom4   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom4ID  )?.ToString();
            jsDoc.Custom5   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom5ID  )?.ToString();
            jsDoc.Custom6   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom6ID  )?.ToString();
            jsDoc.Custom7   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom7ID  )?.ToString();
            jsDoc.Custom8   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom8ID  )?.ToString();
            jsDoc.Custom9   = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom9ID  )?.ToString();
            jsDoc.Custom10  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom10ID )?.ToString();
            jsDoc.Custom11  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom11ID )?.ToString();
            jsDoc.Custom12  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom12ID )?.ToString();
            jsDoc.Custom13  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom13ID )?.ToString();
            jsDoc.Custom14  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom14ID )?.ToString();
            jsDoc.Custom15  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom15ID )?.ToString();
            jsDoc.Custom16  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom16ID )?.ToString();

            // The custom slots are typed by range: 17–20 as double, 21–24 as date, 25–28 as bool,
            // and 29–31 as text again, which matches the member types of JsonPostDocProfile.
            jsDoc.Custom17  = DataConvertToDouble(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom17ID ));
            jsDoc.Custom18  = DataConvertToDouble(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom18ID ));
            jsDoc.Custom19  = DataConvertToDouble(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom19ID ));
            jsDoc.Custom20  = DataConvertToDouble(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom20ID ));
            jsDoc.Custom21  = DataConvertToDateTime(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom21ID ));
            jsDoc.Custom22  = DataConvertToDateTime(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom22ID ));
            jsDoc.Custom23  = DataConvertToDateTime(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom23ID ));
            jsDoc.Custom24  = DataConvertToDateTime(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom24ID ));
            jsDoc.Custom25  = DataConvertToBool(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom25ID ));
            jsDoc.Custom26  = DataConvertToBool(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom26ID ));
            jsDoc.Custom27  = DataConvertToBool(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom27ID ));
            jsDoc.Custom28  = DataConvertToBool(iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom28ID ));
            jsDoc.Custom29  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom29ID )?.ToString();
            jsDoc.Custom30  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom30ID )?.ToString();
            jsDoc.Custom31  = iwDoc.GetAttributeValueByID(WSProfileAttributeID.DocProfileCustom31ID )?.ToString();

            // Trustees are held on the profile as JSON text. If parsing returns null, the
            // ?.ToArray below leaves the member null and the key is left out of the post.
            var userTrustees    = WJsonConvert.FromJsonString<JsonTrustees>(iwDoc.UserTrustees);
            var groupTrustees   = WJsonConvert.FromJsonString<JsonTrustees>(iwDoc.GroupTrustees);
            JsonPostProfile jsPost = new JsonPostProfile()
            {
                Warnings        = true,     // Fixed true
                DocProfile      = jsDoc,
                UserTrustees    = userTrustees?.ToArray(),
                GroupTrustees   = groupTrustees?.ToArray(),
            };
            return jsPost;
        }

        /// <summary>
        /// Serializes whatever DocumentProfileToJson returns, so a profile without a name hands
        /// null to the serializer.
        /// </summary>
        public string DocumentProfileToJsonString(IWDocumentProfile iwDoc)
        {
            return WJsonConvert.ToJsonString(DocumentProfileToJson(iwDoc));
        }

        /// <summary>
        /// Converts through Convert.ChangeType and turns any conversion exception into null, as do
        /// the three helpers that follow. Examples: "42" gives 42; the double 4.5 gives 4 and 5.5
        /// gives 6, because IConvertible rounds halves to even; the text "4.5" throws a
        /// FormatException and gives null; 3e10 overflows and gives null.
        /// </summary>
        protected int? DataConvertToInt(object o)
        {
            int? nTemp = null;
            try { if (o != null) nTemp = (int)Convert.ChangeType(o, typeof(int)); }
            catch { nTemp = null; }
            return nTemp;
        }
        /// <summary>
        /// Text is parsed with the current culture, because ChangeType is called without a format
        /// provider. So "1,5" reads as 1.5 under a comma-decimal culture.
        /// </summary>
        protected double? DataConvertToDouble(object o)
        {
            double? nTemp = null;
            try { if (o != null) nTemp = (double)Convert.ChangeType(o, typeof(double)); }
            catch { nTemp = null; }
            return nTemp;
        }
        /// <summary>
        /// The int 1 gives true and 0 gives false. The text "True" or "false" parses, but the text
        /// "1" throws and gives null.
        /// </summary>
        protected bool? DataConvertToBool(object o)
        {
            bool? nTemp = null;
            try { if (o != null) nTemp = (bool)Convert.ChangeType(o, typeof(bool)); }
            catch { nTemp = null; }
            return nTemp;
        }
        /// <summary>
        /// Date text is parsed with the current culture. A numeric value cannot be cast to DateTime
        /// and gives null.
        /// </summary>
        protected DateTime? DataConvertToDateTime(object o)
        {
            DateTime? nTemp = null;
            try { if (o != null) nTemp = (DateTime)Convert.ChangeType(o, typeof(DateTime)); }
            catch { nTemp = null; }
            return nTemp;
        }

        /// <summary>
        /// Returns null for null or empty input, and also when neither parser produces a document.
        /// </summary>
        protected IWDocumentProfile DocumentConvertFromJson(string jsonDocumentProfile)
        {
            if (string.IsNullOrEmpty(jsonDocumentProfile)) return null;
            string strErrorInfo;
            // This parser is tried first, and only a null result leads to the second one. Its
            // error text is not consulted when deciding whether to fall back.
            var iwDoc = WDocProfileManager.GetWDocumentFromOutputDataJson(jsonDocumentProfile, string.Empty, out strErrorInfo);
            if (iwDoc == null)
            {
                // The fallback parser is called with null for its three extra arguments.
                iwDoc = WDocProfileManager.CreateEnhancedDocumentObjectFromJSON(jsonDocumentProfile, null, null, null);
            }
            if (iwDoc == null) return null;
            return WDocumentProfile.Parse(iwDoc);       // Convert IWDocument => IWDocumentProfile
        }

        #endregion Convert methods

        // WPicker2 specific
        protected string ConvertStartingLocationNode(StartingLocationNode node)
        {
            // Maps each enum value to its display label.
            string templocation = string.Empty;
            switch (node)
            {
                case StartingLocationNode.RecentMatters:
                    templocation = "Recent Matters";
                    break;
                case StartingLocationNode.RecentClients:
                    templocation = "Recent Clients";
                    break;
                case StartingLocationNode.RecentFolders:
                    templocation = "Recent Folders";
                    break;
                case StartingLocationNode.MyFavorites:
                    templocation = "My Favorites";
                    break;
                // This default branch covers RecentDocuments and any integer cast to the enum
                // without a defined member, so (StartingLocationNode)7 also yields "Recent
                // Documents".
                default:
                    templocation = "Recent Documents";
                    break;
            }
            return templocation;
        }

        /// <summary>
        /// The top-level post body. The warnings flag and the profile are always written. A trustee
        /// array is left out when it is null.
        /// </summary>
        [DataContract()]
        public class JsonPostProfile
        {
            /// <summary>
            /// DocumentProfileToJson always sets this to true.
            /// </summary>
            [DataMember(Name = "warnings_for_required_and_disabled_fields", IsRequired = true)]
            public bool Warnings { get; set; }
            [DataMember(Name = "doc_profile", IsRequired = true)]
            public JsonPostDocProfile DocProfile { get; set; }
            [DataMember(Name = "user_trustees", EmitDefaultValue = false)]
            public JsonPostTrustee[] UserTrustees { get; set; }
            [DataMember(Name = "group_trustees", EmitDefaultValue = false)]
            public JsonPostTrustee[] GroupTrustees { get; set; }
        }

        /// <summary>
        /// The profile part of the post. "name", "extension" and "size" are required and are
        /// written even when null. The other members are left out only when null. For nullable
        /// numbers and bools that default is null, so a false or 0 value is still written.
        /// </summary>
        [DataContract()]
        public class JsonPostDocProfile
        {
            [DataMember(Name = "name", IsRequired = true)]
            public string Name { get; set; }
            [DataMember(Name = "extension", IsRequired = true)]
            public string Extension { get; set; }
            /// <summary>
            /// Nullable, so a size that could not be converted is written as JSON null rather than
            /// 0.
            /// </summary>
            [DataMember(Name = "size", IsRequired = true)]
            public int? Size { get; set; }
            [DataMember(Name = "author", EmitDefaultValue = false)]
            public string Author { get; set; }
            [DataMember(Name = "operator", EmitDefaultValue = false)]
            public string Operator { get; set; }
            [DataMember(Name = "class", EmitDefaultValue = false)]
            public string Class { get; set; }
            [DataMember(Name = "subclass", EmitDefaultValue = false)]
            public string SubClass { get; set; }
            /// <summary>
            /// Mirrors SubClass under a second JSON key. DocumentProfileToJson fills both from one
            /// attribute.
            /// </summary>
            [DataMember(Name = "sub_class", EmitDefaultValue = false)]
            public string Sub_Class { get; set; }
            [DataMember(Name = "comment", EmitDefaultValue = false)]
            public string Comment { get; set; }

            // Custom properties
            [DataMember(Name = "custom1" , EmitDefaultValue = false)]
            public string Custom1  { get; set; }
            [DataMember(Name = "custom2" , EmitDefaultValue = false)]
            public string Custom2  { get; set; }
            [DataMember(Name = "custom3" , EmitDefaultValue = false)]
            public string Custom3  { get; set; }
            [DataMember(Name = "custom4" , EmitDefaultValue = false)]
            public string Custom4  { get; set; }
            [DataMember(Name = "custom5" , EmitDefaultValue = false)]
            public string Custom5  { get; set; }
            [DataMember(Name = "custom6" , EmitDefaultValue = false)]
            public string Custom6  { get; set; }
            [DataMember(Name = "custom7" , EmitDefaultValue = false)]
            public string Custom7  { get; set; }
            [DataMember(Name = "custom8" , EmitDefaultValue = false)]
            public string Custom8  { get; set; }
            [DataMember(Name = "custom9" , EmitDefaultValue = false)]
            public string Custom9  { get; set; }
            [DataMember(Name = "custom10", EmitDefaultValue = false)]
            public string Custom10 { get; set; }
            [DataMember(Name = "custom11", EmitDefaultValue = false)]
            public string Custom11 { get; set; }
            [DataMember(Name = "custom12", EmitDefaultValue = false)]
            public string Custom12 { get; set; }
            [DataMember(Name = "custom13", EmitDefaultValue = false)]
            public string Custom13 { get; set; }
            [DataMember(Name = "custom14", EmitDefaultValue = false)]
            public string Custom14 { get; set; }
            [DataMember(Name = "custom15", EmitDefaultValue = false)]
            public string Custom15 { get; set; }
            [DataMember(Name = "custom16", EmitDefaultValue = false)]
            public string Custom16 { get; set; }

            /// <summary>
            /// Nullable doubles, so 0 is written and only a missing value is left out.
            /// </summary>
            [DataMember(Name = "custom17", EmitDefaultValue = false)]
            public double? Custom17 { get; set; }
            [DataMember(Name = "custom18", EmitDefaultValue = false)]
            public double? Custom18 { get; set; }
            [DataMember(Name = "custom19", EmitDefaultValue = false)]
            public double? Custom19 { get; set; }
            [DataMember(Name = "custom20", EmitDefaultValue = false)]
            public double? Custom20 { get; set; }

            /// <summary>
            /// The date pattern used here and for every date member below: the private string
            /// carries the JSON name, and the public DateTime? has no DataMember, so only the
            /// string is serialized. OnSerializing copies the date into the string.
            /// </summary>
            [DataMember(Name = "custom21", EmitDefaultValue = false)]
            private string custom21ForJson { get; set; } // Internal property for JSON DateTime serialization
            public DateTime? Custom21 { get; set; }
            
            [DataMember(Name = "custom22", EmitDefaultValue = false)]
            private string custom22ForJson { get; set; } // Internal property for JSON DateTime serialization
            public DateTime? Custom22 { get; set; }
            
            [DataMember(Name = "custom23", EmitDefaultValue = false)]
            private string custom23ForJson { get; set; } // Internal property for JSON DateTime serialization
            public DateTime? Custom23 { get; set; }
            
            [DataMember(Name = "custom24", EmitDefaultValue = false)]
            private string custom24ForJson { get; set; } // Internal property for JSON DateTime serialization
            public DateTime? Custom24 { get; set; }

            /// <summary>
            /// Nullable bools, so false is written and only a missing value is left out.
            /// </summary>
            [DataMember(Name = "custom25", EmitDefaultValue = false)]
            public bool? Custom25 { get; set; }
            [DataMember(Name = "custom26", EmitDefaultValue = false)]
            public bool? Custom26 { get; set; }
            [DataMember(Name = "custom27", EmitDefaultValue = false)]
            public bool? Custom27 { get; set; }
            [DataMember(Name = "custom28", EmitDefaultValue = false)]
            public bool? Custom28 { get; set; }

            [DataMember(Name = "custom29", EmitDefaultValue = false)]
            public string Custom29 { get; set; }
            [DataMember(Name = "custom30", EmitDefaultValue = false)]
            public string Custom30 { get; set; }
            [DataMember(Name = "custom31", EmitDefaultValue = false)]
            public string Custom31 { get; set; }

            /// <summary>
            /// Database and default security are plain text members that are left out when null.
            /// </summary>
            [DataMember(Name = "database", EmitDefaultValue = false)]
            public string Database { get; set; }
            [DataMember(Name = "default_security", EmitDefaultValue = false)]
            public string DefaultSecurity { get; set; }

            /// <summary>
            /// A date shadow like the custom21–24 ones, filled from FileCreateDate during
            /// serialization.
            /// </summary>
            [DataMember(Name = "file_create_date", EmitDefaultValue = false)]
            private string file_create_dateForJson { get; set; } // Internal property for JSON DateTime serialization
            public DateTime? FileCreateDate { get; set; }
            
            [DataMember(Name = "file_edit_date", EmitDefaultValue = false)]
            private string file_edit_dateForJson { get; set; } // Internal property for JSON DateTime serialization
            public DateTime? FileEditDate { get; set; }
            
            [DataMember(Name = "has_attachment", EmitDefaultValue = false)]
            public bool? HasAttachment { get; set; }
            /// <summary>
            /// The JSON key is "msg_id", not the property name.
            /// </summary>
            [DataMember(Name = "msg_id", EmitDefaultValue = false)]
            public string MessageID { get; set; }
            
            /// <summary>
            /// A date shadow filled from SentDate during serialization.
            /// </summary>
            [DataMember(Name = "sent_date", EmitDefaultValue = false)]
            private string sent_dateForJson { get; set; } // Internal property for JSON DateTime serialization
            public DateTime? SentDate { get; set; }

            /// <summary>
            /// Runs just before the serializer reads the members, so the string shadows always
            /// reflect the current DateTime values. This works only in that direction: the strings
            /// are derived from the dates, never the other way round.
            /// </summary>
            [OnSerializing]
            private void OnSerializing(StreamingContext ctx)
            {
                custom21ForJson = SerializeDateTime(Custom21);
                custom22ForJson = SerializeDateTime(Custom22);
                custom23ForJson = SerializeDateTime(Custom23);
                custom24ForJson = SerializeDateTime(Custom24);
                file_create_dateForJson = SerializeDateTime(FileCreateDate);
                file_edit_dateForJson = SerializeDateTime(FileEditDate);
                sent_dateForJson = SerializeDateTime(SentDate);
            }

            /// <summary>
            /// Returns null for a missing date or for DateTime.MinValue or MaxValue, so those dates
            /// are left out of the JSON. The check runs on the original value, before conversion to
            /// UTC.
            /// </summary>
            private string SerializeDateTime(DateTime? dt) 
            {
                if (!dt.HasValue) return null;
                if (dt.Value == DateTime.MinValue || dt.Value == DateTime.MaxValue) return null;    // Return null for min and max
                // ToUniversalTime treats an Unspecified kind as local time. A local 14:05:09.007
                // at UTC+2 becomes 12:05:09.007 UTC.
                DateTime utc = dt.Value.ToUniversalTime();
                // Builds the text with fixed-width padded fields and a literal Z: a four-digit
                // year, two-digit month, day, hour, minute and second, and three-digit
                // milliseconds, for example "…T12:05:09.007Z".
                return string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}Z", utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, utc.Second, utc.Millisecond);
            }
        }

        /// <summary>
        /// One access entry. Both "id" and "access" are written even when null.
        /// </summary>
        [DataContract()]
        public class JsonPostTrustee
        {
            [DataMember(Name = "id", IsRequired = true)]
            public string ID { get; set; }
            [DataMember(Name = "access", IsRequired = true)]
            public string Access { get; set; }
        }

        /// <summary>
        /// The collection contract makes the list serialize as a bare JSON array.
        /// DocumentProfileToJson parses the profile's trustee text into this type.
        /// </summary>
        [CollectionDataContract()]
        public class JsonTrustees : List<JsonPostTrustee>
        {
        }

        // WPicker2
        public enum StartingLocationNode
        {
            /// <summary>
            /// The numbers are fixed. RecentDocuments is 0, the enum's default value, and
            /// ConvertStartingLocationNode also reaches it through its default branch.
            /// </summary>
            RecentDocuments = 0,
            RecentFolders   = 1,
            RecentMatters   = 2,
            RecentClients   = 3,
            MyFavorites     = 4,
        }
    }
}
