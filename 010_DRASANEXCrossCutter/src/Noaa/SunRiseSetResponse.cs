namespace DRASANEX.CrossCutter.Noaa
{
    using System;

    /// <summary>
    /// Sun times of one day in local time; null when the sun does not rise or set that day.
    /// </summary>
    [Serializable]
    public class SunRiseSetResponse
    {
        /// <summary>
        /// When the sun is highest.
        /// </summary>
        public DateTime? SolarNoon { get; set; }

        /// <summary>
        /// When the top of the sun appears (refraction included).
        /// </summary>
        public DateTime? SunriseApparent { get; set; }

        /// <summary>
        /// When the top of the sun disappears (refraction included).
        /// </summary>
        public DateTime? SunsetApparent { get; set; }
    }
}
