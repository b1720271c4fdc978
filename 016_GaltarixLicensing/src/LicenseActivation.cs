/*
 * Holds one activation code as a list of parsed license lines and checks it before use. The
 * constructor splits the code into lines, parses each one against the database server time, and
 * applies optional name overrides by license ID. Activate runs its checks in a fixed order:
 * signature, header presence, validation of each line, machine ID, then the rules on header count,
 * evaluation or temporary lines, and the required line with ID 515. The other members read the
 * unlock number, rebuild the text, rename lines and report the nearest expiration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtarix.Licensing.Activation;
using Galtarix.Licensing.Activation.Constants;
using Galtarix.Licensing.Activation.LicenseTypes;

namespace Galtarix.Licensing
{
    internal class LicenseActivation
    {
        public LicenseActivation(string activationCode, IDictionary<int, string> overrideNames, DateTime dbServerDateTime)
        {
            licenseCode = activationCode;

            if (activationCode != null)
            {
                // The code is split on each character of the resource string. Empty entries are
                // dropped, so consecutive separators produce no blank lines.
                foreach (string line in activationCode.Split(ResourceStrings.ᐁ("ᒤᑶᑳ").ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                {
                    // GetLicenseType returns the concrete LicenseType subclass for each line, and
                    // any exception it throws escapes the constructor.
                    LicenseType license = LicenseType.GetLicenseType(line, dbServerDateTime);
                    licenseLines.Add(license);
                }
            }

            if (overrideNames != null)
            {
                // Every line whose LicenseID has an override is renamed, LicenseName lines
                // included, unlike SetLicenseName.
                foreach (LicenseType lt in licenseLines.Where(i => overrideNames.ContainsKey(i.LicenseID)))
                {
                    lt.Name = overrideNames[lt.LicenseID];
                }
            }
        }

        private readonly string licenseCode;
        private readonly IList<LicenseType> licenseLines = new List<LicenseType>();

        /// <summary>
        /// The copy gets its own list, so lines added to it leave the source untouched. The
        /// LicenseType objects are shared, so renaming a line changes both activations. A null
        /// source leaves a null code and an empty list.
        /// </summary>
        internal LicenseActivation(LicenseActivation existing)
        {
            if (existing == null)
            {
                return;
            }

            licenseCode = existing.licenseCode;
            LicenseType[] originalLines = new LicenseType[existing.licenseLines.Count];
            existing.licenseLines.CopyTo(originalLines, 0);
            licenseLines = originalLines.ToList();
        }

        public string ActivationCode => licenseCode;
        public IEnumerable<LicenseType> Lines => licenseLines;
        public int UnlockNumber
        {
            get
            {
                // SingleOrDefault throws InvalidOperationException if more than one DateUnlock
                // line exists. With none, the unlock number is 0.
                DateUnlock unlock = licenseLines.OfType<DateUnlock>().SingleOrDefault();
                if (unlock == null)
                {
                    return 0;
                }

                return unlock.UnlockNumber;
            }
        }

        public string BuildLicenseText()
        {
            // Joins each line's GetLine output in list order and adds no separator.
            return Lines.Aggregate(string.Empty, (i, x) => i + x.GetLine());
        }

        public void Activate(string machineId, DateTime utcToday)
        {
            // The signature is checked first, so a code that fails verification reports
            // BadSignature before any other error.
            this.CheckSignature();
            if (!Lines.OfType<LicenseHeader>().Any())
            {
                throw new LicenseException(this, SALicErrorCodes.NoHeader);
            }

            foreach (LicenseType line in this.Lines)
            {
                line.Validate(utcToday);
            }
            // The machine ID is checked only after every line has passed Validate.
            this.CheckMachineId(machineId);

            if (licenseLines.OfType<LicenseHeader>().Count() > 1)
            {
                throw new LicenseException(this, SALicErrorCodes.AdditiveActivationNotSupported);
            }

            // At most one line with ID 18 or 0 is allowed in total, not counting LicenseName
            // lines. Two such lines fail with NoEvalTemp.
            if (Lines.Count(i => !(i is LicenseName) && (i.LicenseID == 18 || i.LicenseID == 0)) > 1)
            {
                throw new LicenseException(this, SALicErrorCodes.NoEvalTemp);
            }

            // At least one line with ID 515 that is not a LicenseName line must be present, or the
            // check fails with NoFeatures.
            if (!Lines.Any(i => !(i is LicenseName) && i.LicenseID == 515))
            {
                throw new LicenseException(this, SALicErrorCodes.NoFeatures, LicenseType.GetLicenseName(SALicenseIds.SoftwareBasedLicensing));
            }
        }

        public void SetLicenseName(int id, string name)
        {
            // All lines with this ID that are not LicenseName lines are renamed. The matching
            // LicenseName line is then updated, or added if it does not exist.
            foreach (LicenseType license in this.Lines.Where(i => !(i is LicenseName) && i.LicenseID == id))
            {
                license.Name = name;
            }

            // We also allow adding a license name if it does not exist already.
            LicenseName presentName = this.Lines.OfType<LicenseName>().FirstOrDefault(i => i.LicenseID == id);

            if (presentName != null)
            {
                presentName.Update(name, setActivationState: true);
            }
            else
            {
                // The new name line goes to the end of the list, so BuildLicenseText emits it
                // last.
                licenseLines.Add(new LicenseName(id: id, setActivationState: true, name: name));
            }
        }

        public void CheckMachineId(string macId)
        {
            MachineIdLicense mac = Lines.OfType<MachineIdLicense>().FirstOrDefault();
            // Only the first MachineIdLicense is checked, ignoring case. A code with no such line
            // accepts any machine ID.
            if (mac != null && !mac.MachineID.Equals(macId, StringComparison.OrdinalIgnoreCase))
            {
                throw new LicenseException(this, SALicErrorCodes.AlreadyActivated);
            }
        }

        public void ValidateExpiration(DateTime utcToday)
        {
            foreach (ExpirationLicense license in Lines.OfType<ExpirationLicense>())
            {
                license.Validate(utcToday);
            }
        }

        public string GetExpirationWarning(DateTime utcToday)
        {
            // Validation runs first, so a line that fails Validate throws instead of producing a
            // warning.
            ValidateExpiration(utcToday);

            ExpirationLicense firstExpiringLicense = null;
            foreach (ExpirationLicense license in Lines.OfType<ExpirationLicense>())
            {
                // Keeps the earliest Date. The comparison is strict, so on a tie the earlier line
                // in the list wins.
                if (firstExpiringLicense == null || firstExpiringLicense.Date > license.Date)
                {
                    firstExpiringLicense = license;
                }
            }

            string ret = string.Empty;
            // With no expiration lines, or when the earliest one does not expire soon, the result
            // is an empty string.
            if (firstExpiringLicense != null && firstExpiringLicense.ExpiresSoon(utcToday))
            {
                ret = string.Format(ResourceStrings.ᐁ("ᓤᒙᓦᓤᒚᓦ"), LicenseException.ᐁ(SALicErrorCodes.ExpireSoon), firstExpiringLicense.Date.ToShortDateString());
            }

            return ret;
        }

        private void CheckSignature()
        {
            LicenseChecksum signLine = this.Lines.Where(i => i is LicenseChecksum).FirstOrDefault() as LicenseChecksum;
            if (signLine == null)
            {
                throw new LicenseException(this, SALicErrorCodes.BadSignature);
            }

            // The signed text is the activation code up to and including a prefix built from the
            // checksum line's random number. The signature is verified over exactly that text.
            string signauturePrefix = string.Format(ResourceStrings.ᐁ("ᓁᒉᓤᒙᓦᒉ"), signLine.RandomNumber);
            var indexOfSignature = ActivationCode.IndexOf(signauturePrefix, StringComparison.Ordinal);
            if (!LicCryptUtl.VerifySignature(ActivationCode.Substring(0, indexOfSignature + signauturePrefix.Length), signLine.Signature, signLine.RandomNumber))
            {
                throw new LicenseException(this, SALicErrorCodes.BadSignature);
            }
        }
    }
}
