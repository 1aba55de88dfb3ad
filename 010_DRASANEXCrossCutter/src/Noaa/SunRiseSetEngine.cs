namespace DRASANEX.CrossCutter.Noaa
{
    using System;

    /// <summary>
    /// Sunrise, solar noon and sunset by the NOAA solar equations (those of the NOAA solar
    /// calculation spreadsheet): Julian century, the sun's geometric mean longitude and anomaly,
    /// equation of centre, apparent longitude, obliquity, declination, equation of time, and the
    /// hour angle of the sun's top at the horizon with refraction (zenith 90.833 degrees). Each time
    /// is worked out twice, the second time with the sun's position at the first result.
    /// </summary>
    public class SunRiseSetEngine
    {
        private const double Zenith = 90.833;

        /// <summary>
        /// Fills the response with the local sun times of the request's day at its latitude and
        /// longitude. An impossible position adds an error to the request and leaves the times null.
        /// </summary>
        public void Calculate(SunRiseSetRequest request, SunRiseSetResponse response)
        {
            response.SolarNoon = null;
            response.SunriseApparent = null;
            response.SunsetApparent = null;

            if (request.Latitude < -90 || request.Latitude > 90 || request.Longitude < -180 || request.Longitude > 180)
            {
                request.Error.Add(string.Format("Latitude/Longitude {0}/{1} is not a position on earth.", request.Latitude, request.Longitude));
                return;
            }

            // Times are in minutes from 00:00 UTC of the day; the longitude puts solar noon within
            // half a day of that day's noon.
            var day = DateTime.SpecifyKind(request.Day.Date, DateTimeKind.Utc);
            var julianDay = day.ToOADate() + 2415018.5;

            response.SolarNoon = toLocal(day, solarNoonMinutes(julianDay, request.Longitude));
            response.SunriseApparent = toLocal(day, sunEventMinutes(julianDay, request.Latitude, request.Longitude, -1));
            response.SunsetApparent = toLocal(day, sunEventMinutes(julianDay, request.Latitude, request.Longitude, 1));
        }

        private static DateTime? toLocal(DateTime utcDay, double? minutes)
        {
            if (minutes == null)
            {
                return null;
            }

            return utcDay.AddMinutes(Math.Round(minutes.Value * 60) / 60).ToLocalTime();
        }

        private static double solarNoonMinutes(double julianDay, double longitude)
        {
            var minutes = 720 - 4 * longitude;
            for (var pass = 0; pass < 2; pass++)
            {
                var position = new SunPosition(julianDay + minutes / 1440);
                minutes = 720 - 4 * longitude - position.EquationOfTime;
            }
            return minutes;
        }

        /// <summary>
        /// Minutes of sunrise (direction -1) or sunset (direction 1); null when the sun stays above
        /// or below the horizon all day.
        /// </summary>
        private static double? sunEventMinutes(double julianDay, double latitude, double longitude, int direction)
        {
            var minutes = 720 - 4 * longitude;
            for (var pass = 0; pass < 2; pass++)
            {
                var position = new SunPosition(julianDay + minutes / 1440);
                var cosHourAngle = Math.Cos(radians(Zenith)) / (Math.Cos(radians(latitude)) * Math.Cos(radians(position.Declination)))
                    - Math.Tan(radians(latitude)) * Math.Tan(radians(position.Declination));
                if (cosHourAngle < -1 || cosHourAngle > 1)
                {
                    return null;
                }

                var hourAngle = degrees(Math.Acos(cosHourAngle));
                minutes = 720 - 4 * longitude - position.EquationOfTime + direction * 4 * hourAngle;
            }
            return minutes;
        }

        private static double radians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        private static double degrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        /// <summary>
        /// The sun's declination (degrees) and the equation of time (minutes) at a Julian day.
        /// </summary>
        private class SunPosition
        {
            public SunPosition(double julianDay)
            {
                var t = (julianDay - 2451545) / 36525;

                var geomMeanLongSun = (280.46646 + t * (36000.76983 + t * 0.0003032)) % 360;
                var geomMeanAnomSun = 357.52911 + t * (35999.05029 - 0.0001537 * t);
                var eccentEarthOrbit = 0.016708634 - t * (0.000042037 + 0.0000001267 * t);

                var anomaly = radians(geomMeanAnomSun);
                var sunEqOfCtr = Math.Sin(anomaly) * (1.914602 - t * (0.004817 + 0.000014 * t))
                    + Math.Sin(2 * anomaly) * (0.019993 - 0.000101 * t)
                    + Math.Sin(3 * anomaly) * 0.000289;
                var sunTrueLong = geomMeanLongSun + sunEqOfCtr;
                var omega = radians(125.04 - 1934.136 * t);
                var sunAppLong = sunTrueLong - 0.00569 - 0.00478 * Math.Sin(omega);

                var meanObliqEcliptic = 23 + (26 + (21.448 - t * (46.815 + t * (0.00059 - t * 0.001813))) / 60) / 60;
                var obliqCorr = meanObliqEcliptic + 0.00256 * Math.Cos(omega);

                Declination = degrees(Math.Asin(Math.Sin(radians(obliqCorr)) * Math.Sin(radians(sunAppLong))));

                var y = Math.Pow(Math.Tan(radians(obliqCorr / 2)), 2);
                var longSun = radians(geomMeanLongSun);
                EquationOfTime = 4 * degrees(y * Math.Sin(2 * longSun)
                    - 2 * eccentEarthOrbit * Math.Sin(anomaly)
                    + 4 * eccentEarthOrbit * y * Math.Sin(anomaly) * Math.Cos(2 * longSun)
                    - 0.5 * y * y * Math.Sin(4 * longSun)
                    - 1.25 * eccentEarthOrbit * eccentEarthOrbit * Math.Sin(2 * anomaly));
            }

            public double Declination { get; private set; }

            public double EquationOfTime { get; private set; }
        }
    }
}
