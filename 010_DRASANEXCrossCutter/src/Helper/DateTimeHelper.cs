namespace DRASANEX.CrossCutter.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Date and time conversions. Durations are kept as "d hh:mm:ss" text (e.g. "0 01:30:00"), times
    /// of day as "hh:mm" text (24 hour clock) and run times as UTC ticks in text.
    /// </summary>
    public static class DateTimeHelper
    {
        private const string DateDisplayFormat = "dd-MMM-yyyy HH:mm:ss";
        private const string DateTimeDisplayFormat = "dd-MMM-yyyy HH:mm";
        private const string HourMinuetsFormat = "HH:mm";

        #region Durations

        /// <summary>
        /// A duration as the device takes it, "d hh:mm:ss", e.g. 1 hour 30 minutes gives "0 01:30:00";
        /// a negative duration gives "0 00:00:00".
        /// </summary>
        public static string ConvertToSmartServerTime(TimeSpan timeSpan)
        {
            if (timeSpan < TimeSpan.Zero)
            {
                timeSpan = TimeSpan.Zero;
            }

            return string.Format("{0} {1:00}:{2:00}:{3:00}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        /// <summary>
        /// A duration given in seconds as "d hh:mm:ss".
        /// </summary>
        public static string GetSmartServerDisplayFromSeconds(int seconds)
        {
            return ConvertToSmartServerTime(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Reads a duration: "d hh:mm:ss[.fff]", "dd:hh:mm:ss", "hh:mm:ss", "hh:mm" or whole seconds.
        /// Empty text gives zero.
        /// </summary>
        /// <exception cref="FormatException">The text is not a duration.</exception>
        public static TimeSpan ConvertToTimeSpan(this string value)
        {
            TimeSpan result;
            if (!TryConvertToTimeSpan(value, out result))
            {
                throw new FormatException(string.Format("'{0}' is not a duration (d hh:mm:ss).", value));
            }

            return result;
        }

        /// <summary>
        /// Reads a time of day or an offset given as "hh:mm" (24 hour clock), e.g. "13:30"; a full
        /// duration ("d hh:mm:ss") is read as one. Empty text gives zero.
        /// </summary>
        /// <exception cref="FormatException">The text is not a time.</exception>
        public static TimeSpan ConvertToTimeSpanHourMinuets(this string value)
        {
            return ConvertToTimeSpan(value);
        }

        /// <summary>
        /// Reads a duration, see <see cref="ConvertToTimeSpan"/>; false when the text is not one.
        /// </summary>
        internal static bool TryConvertToTimeSpan(string value, out TimeSpan result)
        {
            result = TimeSpan.Zero;
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            // "d hh:mm:ss": the days come before the space, the time after it.
            var text = value.Trim();
            var parts = new List<string>();
            var space = text.IndexOf(' ');
            if (space > 0)
            {
                parts.Add(text.Substring(0, space));
                text = text.Substring(space + 1).Trim();
            }
            parts.AddRange(text.Split(':'));
            if (parts.Count > 4 || (space > 0 && parts.Count != 4))
            {
                return false;
            }

            var numbers = new List<double>();
            foreach (var part in parts)
            {
                double number;
                if (!double.TryParse(part, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                {
                    return false;
                }
                numbers.Add(number);
            }

            // Units from the last field back: seconds, minutes, hours, days; with one field, seconds
            // only; with two fields, hours and minutes.
            double seconds;
            if (numbers.Count == 1)
            {
                seconds = numbers[0];
            }
            else if (numbers.Count == 2)
            {
                if (numbers[1] >= 60)
                {
                    return false;
                }
                seconds = numbers[0] * 3600 + numbers[1] * 60;
            }
            else
            {
                var count = numbers.Count;
                if (numbers[count - 1] >= 60 || numbers[count - 2] >= 60 || (count == 4 && numbers[1] >= 24))
                {
                    return false;
                }
                seconds = numbers[count - 1] + numbers[count - 2] * 60 + numbers[count - 3] * 3600;
                if (count == 4)
                {
                    seconds += numbers[0] * 86400;
                }
            }

            result = TimeSpan.FromMilliseconds(Math.Round(seconds * 1000));
            return true;
        }

        /// <summary>
        /// The date and time a "turn off at" setting ends: the time of day held in the ticks text
        /// (ticks of a time of day or of a date and time) on the day given, or today; no ticks (a fresh port) give the day's start.
        /// </summary>
        public static DateTime ConvertEndAtThisTime(string ticks, DateTime? onThisDay)
        {
            var timeOfDay = string.IsNullOrWhiteSpace(ticks) ? TimeSpan.Zero : new DateTime(long.Parse(ticks, CultureInfo.InvariantCulture)).TimeOfDay;
            var day = onThisDay.HasValue ? onThisDay.Value.Date : DateTime.Today;
            return day.Add(timeOfDay);
        }

        #endregion

        #region Plain English

        /// <summary>
        /// A duration in words, e.g. "1 day, 2 hours, 1 minute, 5 seconds"; zero gives "0 seconds".
        /// </summary>
        public static string GetPlainEnglishTimePhrase(TimeSpan timeSpan)
        {
            timeSpan = timeSpan.Duration();
            var words = new List<string>();
            addUnit(words, timeSpan.Days, "day");
            addUnit(words, timeSpan.Hours, "hour");
            addUnit(words, timeSpan.Minutes, "minute");
            addUnit(words, timeSpan.Seconds, "second");
            return words.Count == 0 ? "0 seconds" : string.Join(", ", words);
        }

        /// <summary>
        /// The cycling setting in words, e.g. "Cycle on for 10 minutes, off for 5 minutes";
        /// "No cycling" when cycling is off.
        /// </summary>
        public static string GetPlainEnglisthCycleTimePhrase(bool cycling, TimeSpan cycleOn, TimeSpan cycleOff)
        {
            if (!cycling)
            {
                return "No cycling";
            }

            return string.Format("Cycle on for {0}, off for {1}", GetPlainEnglishTimePhrase(cycleOn), GetPlainEnglishTimePhrase(cycleOff));
        }

        private static void addUnit(List<string> words, int value, string unit)
        {
            if (value > 0)
            {
                words.Add(string.Format("{0} {1}{2}", value, unit, value == 1 ? "" : "s"));
            }
        }

        #endregion

        #region Display

        /// <summary>
        /// Date and time for display, e.g. "05-Jun-2016 14:05:50".
        /// </summary>
        public static string GetDateDisplay(DateTime dateTime)
        {
            return dateTime.ToString(DateDisplayFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A UTC date and time shown in local time, e.g. "05-Jun-2016 14:05:50"; empty for a time never set.
        /// </summary>
        public static string GetDateDisplayUtcToLocal(DateTime utcDateTime)
        {
            if (utcDateTime == DateTime.MinValue)
            {
                return string.Empty;
            }

            return GetDateDisplay(DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc).ToLocalTime());
        }

        /// <summary>
        /// Stored run time (UTC ticks as text) shown in local time; empty when not set.
        /// </summary>
        public static string GetRuntimeDisplay(this string ticks)
        {
            return GetDateDisplayUtcToLocal(ticks.ToDateTime());
        }

        /// <summary>
        /// Date and time for display, empty for a time never set (e.g. a task that has not run).
        /// </summary>
        public static string GetDateTime(DateTime dateTime)
        {
            return dateTime == DateTime.MinValue ? string.Empty : GetDateDisplay(dateTime);
        }

        /// <summary>
        /// Date and time to the minute for display, e.g. "05-Jun-2016 14:05".
        /// </summary>
        public static string GetDateTimeDisplay(DateTime dateTime)
        {
            return dateTime.ToString(DateTimeDisplayFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The time of day as "hh:mm" (24 hour clock), e.g. "13:30"; read back by
        /// <see cref="ConvertToTimeSpanHourMinuets"/>.
        /// </summary>
        public static string GetDateTimeDisplayHourMinuets(DateTime dateTime)
        {
            return dateTime.ToString(HourMinuetsFormat, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Ticks

        /// <summary>
        /// The date and time of the ticks.
        /// </summary>
        public static DateTime ToDateTime(long ticks)
        {
            return new DateTime(ticks);
        }

        /// <summary>
        /// The date and time of ticks held as text; DateTime.MinValue when the text holds none.
        /// </summary>
        public static DateTime ToDateTime(this string ticks)
        {
            long value;
            if (!long.TryParse(ticks, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) || value < DateTime.MinValue.Ticks || value > DateTime.MaxValue.Ticks)
            {
                return DateTime.MinValue;
            }

            return new DateTime(value);
        }

        #endregion
    }
}
