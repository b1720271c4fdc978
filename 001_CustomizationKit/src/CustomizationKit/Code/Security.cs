/*
 * Models signature reason names grouped by language, with deep-copy and ordered comparison
 * helpers. ReasonLanguage ties a language ID to a list of Reason objects; its Compare defers to
 * Reason.Compare for each pair, and its Clone defers to Reason.Clone, so a cloned list shares no
 * Reason objects with its source. Comparison is positional throughout: the same reasons in another
 * order compare unequal.
 */
using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;

using obraVan;
using obraVan.Logging;

using UserSecret;

namespace CustomizationKit.Code
{
    public class Reason
    {
        public Reason(string reasonName)
        {
            this.ReasonName = reasonName;
        }

        /// <summary>
        /// The name of the reason
        /// </summary>
        public String ReasonName
        {
            get;
            set;
        }
        
        #region Static method
        /// <summary>
        /// Both lists must be non-null, since Count is read on each. Equal only when the counts
        /// match and the names match index by index with case-sensitive string equality; ["A","B"]
        /// and ["B","A"] are unequal.
        /// </summary>
        public static bool Compare(List<Reason> toCompare1, List<Reason> toCompare2)
        {
            if (toCompare1.Count != toCompare2.Count)
            {
                return false;
            }
            for (var i = 0; (i != toCompare1.Count && i != toCompare1.Count); i++)
            {
                if (toCompare1[i].ReasonName != toCompare2[i].ReasonName)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds new Reason objects, so renaming a reason in the copy leaves the source untouched;
        /// null in gives null out.
        /// </summary>
        public static List<Reason> Clone(List<Reason> reasons)
        {
            if (reasons == null)
            {
                return null;
            }

            List<Reason> list = new List<Reason>();

            foreach (Reason r in reasons)
            {
                list.Add(new Reason(r.ReasonName));
            }

            return list;
        }
        #endregion
    }

    public class ReasonLanguage
    {

        public int LanguageID;
        /// <summary>
        /// The constructor replaces this default with the caller's list reference, so after
        /// construction Reasons may be null if null was passed.
        /// </summary>
        public List<Reason> Reasons = new List<Reason>();

        public ReasonLanguage(int languageID,
                                List<Reason> reasons)
        {
            this.LanguageID = languageID;
            this.Reasons = reasons;
        }

        #region Static method
        /// <summary>
        /// Each pair at the same index needs the same LanguageID and equal reason lists, so the
        /// same languages in a different order compare unequal.
        /// </summary>
        public static bool Compare(List<ReasonLanguage> toCompare1, List<ReasonLanguage> toCompare2)
        {
            if (toCompare1.Count != toCompare2.Count)
            {
                return false;
            }

            for (int i = 0; i < toCompare1.Count && i < toCompare2.Count; i++)
            {
                bool bLangEqual = toCompare1[i].LanguageID == toCompare2[i].LanguageID;
                bool bReasonsEqual = Reason.Compare(toCompare1[i].Reasons, toCompare2[i].Reasons);

                if (!bLangEqual || !bReasonsEqual)
                {
                    return false;
                }
            }

            return true;
        }

        public static ReasonLanguage Clone(ReasonLanguage toClone)
        {
            if (toClone == null)
            {
                return null;
            }

            List<Reason> reasons = Reason.Clone(toClone.Reasons);

            return new ReasonLanguage(toClone.LanguageID, reasons);
        }
        /// <summary>
        /// A null entry in the source list stays null in the copy, since the single-item Clone
        /// returns null for it.
        /// </summary>
        public static List<ReasonLanguage> Clone(List<ReasonLanguage> toCloneList)
        {
            if (toCloneList == null)
            {
                return null;
            }

            List<ReasonLanguage> list = new List<ReasonLanguage>();

            foreach (ReasonLanguage rs in toCloneList)
            {
                list.Add(Clone(rs));
            }
            return list;
        }
        #endregion
    }
}
