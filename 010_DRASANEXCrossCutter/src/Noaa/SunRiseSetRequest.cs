namespace DRASANEX.CrossCutter.Noaa
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Where and for which day the sun times are wanted, and the moment the switch is activated.
    /// The sun event calculations also store here the event time used and the end time found.
    /// </summary>
    [Serializable]
    public class SunRiseSetRequest
    {
        /// <summary>
        /// Creates a request for today, activated now.
        /// </summary>
        public SunRiseSetRequest()
        {
            Error = new List<string>();
            SetActivationDayAndSetDay();
        }

        /// <summary>
        /// Latitude in decimal degrees, north positive.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude in decimal degrees, east positive.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// The moment (local time) the switch is activated; run times count from it.
        /// </summary>
        public DateTime ActivationDayTime { get; set; }

        /// <summary>
        /// The local day whose sun times are calculated.
        /// </summary>
        internal DateTime Day { get; private set; }

        /// <summary>
        /// The end time found by the last sun event calculation.
        /// </summary>
        public DateTime ActualEndDateTime { get; set; }

        /// <summary>
        /// The sun event time used by the last sun event calculation.
        /// </summary>
        public DateTime ActualSunCalDateTime { get; set; }

        /// <summary>
        /// Why the sun times cannot be calculated.
        /// </summary>
        public List<string> Error { get; private set; }

        /// <summary>
        /// True when there is an error.
        /// </summary>
        public bool HasError
        {
            get { return Error.Count > 0; }
        }

        /// <summary>
        /// Activation now, sun times for today.
        /// </summary>
        public void SetActivationDayAndSetDay()
        {
            ActivationDayTime = DateTime.Now;
            Day = ActivationDayTime.Date;
        }

        /// <summary>
        /// Activation now, on today's sun times (a console run in the long running service).
        /// </summary>
        public void SetActivationToDay()
        {
            SetActivationDayAndSetDay();
        }

        /// <summary>
        /// Sun times for the day of the date given.
        /// </summary>
        public void SetDate(DateTime date)
        {
            Day = date.Date;
        }

        /// <summary>
        /// Sun times for the day after the one set.
        /// </summary>
        public void SetDateToTomorrow()
        {
            Day = Day.AddDays(1);
        }

        /// <summary>
        /// A copy with its own error list.
        /// </summary>
        public SunRiseSetRequest Clone()
        {
            var clone = (SunRiseSetRequest)MemberwiseClone();
            clone.Error = new List<string>(Error);
            return clone;
        }

        /// <summary>
        /// The request's values, for the logs.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Latitude/Longitude: {0}/{1}, Day: {2:yyyy-MM-dd}, ActivationDayTime: {3:yyyy-MM-dd HH:mm:ss}, ActualSunCalDateTime: {4:yyyy-MM-dd HH:mm:ss}, ActualEndDateTime: {5:yyyy-MM-dd HH:mm:ss}, Errors: {6}",
                Latitude, Longitude, Day, ActivationDayTime, ActualSunCalDateTime, ActualEndDateTime, string.Join("|", Error));
        }
    }
}
