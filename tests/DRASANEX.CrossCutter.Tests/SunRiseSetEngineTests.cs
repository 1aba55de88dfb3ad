/*
 * Runs the sunrise and sunset engine for known places and days and compares its results in UTC.
 * The calculate helper builds the request, runs the engine and returns the filled response.
 * assertNear allows two minutes either way.
 */
using System;
using DRASANEX.CrossCutter.Noaa;
using Xunit;

namespace DRASANEX.CrossCutter.Tests
{
    public class SunRiseSetEngineTests
    {
        /// <summary>
        /// The day goes in through SetDate rather than a property. Calculate fills the response it
        /// is given instead of returning a new one.
        /// </summary>
        private static SunRiseSetResponse calculate(double latitude, double longitude, DateTime day)
        {
            var request = new SunRiseSetRequest { Latitude = latitude, Longitude = longitude };
            request.SetDate(day);
            var response = new SunRiseSetResponse();
            new SunRiseSetEngine().Calculate(request, response);
            return response;
        }

        /// <summary>
        /// The engine reports nullable local times. Converting them to UTC lets the expected values
        /// be written in UTC whatever the machine's time zone. Duration makes the difference
        /// absolute. A null result throws at .Value, so a missing time also fails the test.
        /// </summary>
        private static void assertNear(DateTime expectedUtc, DateTime? actualLocal)
        {
            var difference = actualLocal.Value.ToUniversalTime().Subtract(expectedUtc).Duration();
            Assert.True(difference <= TimeSpan.FromMinutes(2), string.Format("expected {0:u}, got {1:u}", expectedUtc, actualLocal.Value.ToUniversalTime()));
        }

        [Fact]
        public void GivesLondonsSunTimesOnTheSummerSolstice()
        {
            // Published: sunrise 04:43, solar noon 13:02, sunset 21:21 British Summer Time (UTC+1).
            var response = calculate(51.5074, -0.1278, new DateTime(2024, 6, 21));

            // Each expected value is the British Summer Time value minus one hour. For example, a
            // sunrise of 04:43 BST is 03:43 UTC.
            assertNear(new DateTime(2024, 6, 21, 3, 43, 0, DateTimeKind.Utc), response.SunriseApparent);
            assertNear(new DateTime(2024, 6, 21, 12, 2, 0, DateTimeKind.Utc), response.SolarNoon);
            assertNear(new DateTime(2024, 6, 21, 20, 21, 0, DateTimeKind.Utc), response.SunsetApparent);
        }

        [Fact]
        public void GivesNoSunriseOrSunsetInThePolarNight()
        {
            // At latitude 69.65 north on the winter solstice the sun stays below the horizon all
            // day. The engine must give no rise or set but still a solar noon.
            var response = calculate(69.6496, 18.9560, new DateTime(2024, 12, 21));

            Assert.Null(response.SunriseApparent);
            Assert.Null(response.SunsetApparent);
            Assert.NotNull(response.SolarNoon);
        }
    }
}
