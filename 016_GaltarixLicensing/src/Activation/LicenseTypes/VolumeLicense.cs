using System;
using System.Collections.Generic;
using System.Linq;

namespace Galtarix.Licensing.Activation.LicenseTypes
{
    /// <summary>
    /// A feature licensed by amount: "VOLUME;id;absolute max;periodic max;period[;yyyymmdd=amount]..."
    /// An absolute amount never renews, a periodic one renews each period, and each expirable
    /// amount may be used up to and including its day. A negative maximum means none.
    /// </summary>
    internal class VolumeLicense : LicenseType
    {
        /// <summary>
        /// The length of a period in months.
        /// </summary>
        internal enum PeriodEnum
        {
            NONE = 0,
            MONTH = 1,
            CALENDAR_QUATER = 3
        }

        private readonly IList<KeyValuePair<DateTime, long>> expirableVolumes;

        public VolumeLicense(int id, long absoluteVolumeMax, long periodicVolumeMax, PeriodEnum periodicVolumeTime, IEnumerable<KeyValuePair<DateTime, long>> expirableVolumes)
            : base(id)
        {
            AbsoluteVolumeMax = absoluteVolumeMax;
            PeriodicVolumeMax = periodicVolumeMax;
            PeriodicVolumeTime = periodicVolumeTime;
            this.expirableVolumes = expirableVolumes.ToList();
        }

        public long AbsoluteVolumeMax { get; private set; }

        public long PeriodicVolumeMax { get; private set; }

        public PeriodEnum PeriodicVolumeTime { get; private set; }

        /// <summary>
        /// The first day of the period that holds the given time: the month's first day, or the
        /// first day of its calendar quarter (January, April, July, October).
        /// </summary>
        public DateTime PeriodStart(DateTime dbServerDateTime)
        {
            int months = (int)PeriodicVolumeTime;
            if (months <= 0)
            {
                return dbServerDateTime.Date;
            }

            return new DateTime(dbServerDateTime.Year, (dbServerDateTime.Month - 1) / months * months + 1, 1);
        }

        /// <summary>
        /// The last day of the period that holds the given time.
        /// </summary>
        public DateTime PeriodExpiration(DateTime dbServerDateTime)
        {
            return PeriodStart(dbServerDateTime).AddMonths((int)PeriodicVolumeTime).AddDays(-1);
        }

        /// <summary>
        /// The expirable amounts whose day has not passed at the given time, by day.
        /// </summary>
        public IEnumerable<KeyValuePair<DateTime, long>> GetVisibleExpirableVolumes(DateTime dbServerDateTime)
        {
            return expirableVolumes.Where(i => !DateHelper.IsAfterDate(i.Key, dbServerDateTime)).ToList();
        }

        /// <summary>
        /// The visible amount that expires on the given day; 0 when there is none.
        /// </summary>
        public long GetExpirableAmount(DateTime expirationDate, DateTime dbServerDateTime)
        {
            return GetVisibleExpirableVolumes(dbServerDateTime).Where(i => i.Key.Date == expirationDate.Date).Sum(i => i.Value);
        }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "VOLUME", LicenseID, AbsoluteVolumeMax, PeriodicVolumeMax, PeriodicVolumeTime }.Concat(expirableVolumes.Cast<object>());
        }
    }

    /// <summary>
    /// A number of stations (concurrent users), with an optional reserve that the database grants
    /// for some days a number of times a year: "STATION;id;unit;reserve days;reserve occurrences".
    /// It has no amounts of its own.
    /// </summary>
    internal class StationLicense : VolumeLicense
    {
        public StationLicense(int id, long unit, int reserveDays, int reserveOccurrencesPerYear)
            : base(id, -1, -1, PeriodEnum.NONE, Enumerable.Empty<KeyValuePair<DateTime, long>>())
        {
            Unit = unit;
            ReserveDays = reserveDays;
            ReserveOccurrencesPerYear = reserveOccurrencesPerYear;
        }

        public long Unit { get; private set; }

        public int ReserveDays { get; private set; }

        public int ReserveOccurrencesPerYear { get; private set; }

        /// <summary>
        /// A reserve needs both days and occurrences.
        /// </summary>
        public bool HasReserve
        {
            get { return ReserveDays > 0 && ReserveOccurrencesPerYear > 0; }
        }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "STATION", LicenseID, Unit, ReserveDays, ReserveOccurrencesPerYear };
        }
    }
}
