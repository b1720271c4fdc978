using System;
using System.Collections.Generic;
using Galtarix.Licensing.Activation.Constants;

namespace Galtarix.Licensing.Activation.LicenseTypes
{
    /// <summary>
    /// A feature licensed up to and including a day: "EXPIRES;id;yyyymmdd".
    /// </summary>
    internal class ExpirationLicense : LicenseType
    {
        /// <summary>
        /// How many days before its last day a line counts as expiring soon.
        /// </summary>
        internal const int ExpiresSoonDays = 30;

        public ExpirationLicense(int id, DateTime date)
            : base(id)
        {
            Date = date.Date;
        }

        /// <summary>
        /// The last day on which the line is valid.
        /// </summary>
        public DateTime Date { get; private set; }

        /// <summary>
        /// Refused with Expired once the given day is after the last day.
        /// </summary>
        public override void Validate(DateTime utcToday)
        {
            if (DateHelper.IsAfterDate(Date, utcToday))
            {
                throw new LicenseException(this, SALicErrorCodes.Expired, GetLicenseName(LicenseID));
            }
        }

        public void Validate(DateTime serverTime, out Exception error)
        {
            error = null;
            try
            {
                Validate(serverTime);
            }
            catch (LicenseException e)
            {
                error = e;
            }
        }

        /// <summary>
        /// True from ExpiresSoonDays days before the last day up to the last day itself.
        /// </summary>
        public bool ExpiresSoon(DateTime utcToday)
        {
            return !DateHelper.IsAfterDate(Date, utcToday) && utcToday.Date.AddDays(ExpiresSoonDays) >= Date;
        }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "EXPIRES", LicenseID, Date };
        }
    }

    /// <summary>
    /// An evaluation for a number of days counted from the activation's server date:
    /// "EVALUATION;id;days". Its last day is the server date plus the days.
    /// </summary>
    internal class EvaluationLicense : ExpirationLicense
    {
        public EvaluationLicense(int id, int days, DateTime dbServerDateTime)
            : base(id, dbServerDateTime.Date.AddDays(days))
        {
            Days = days;
        }

        public int Days { get; private set; }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "EVALUATION", LicenseID, Days };
        }
    }

    /// <summary>
    /// A temporary licence up to and including a day: "TEMPORARY;id;yyyymmdd".
    /// </summary>
    internal class TemporaryLicense : ExpirationLicense
    {
        public TemporaryLicense(int id, DateTime date)
            : base(id, date)
        {
        }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "TEMPORARY", LicenseID, Date };
        }
    }

    /// <summary>
    /// The last day of the whole activation: "EXPIRATION;yyyymmdd".
    /// </summary>
    internal class Expiration : ExpirationLicense
    {
        public Expiration(DateTime date)
            : base(NoLicenseId, date)
        {
        }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "EXPIRATION", Date };
        }
    }
}
