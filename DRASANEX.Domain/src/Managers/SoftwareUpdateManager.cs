/*
 * Compares version strings by their fourth dot-separated field only; a string without a parsable
 * revision yields null, and then no update is reported.
 */
using System;

namespace DRASANEX.Domain.Managers
{
    public class SoftwareUpdateManager
    {
        public SoftwareUpdateManager()
        {
        }
        public bool NewUpdateAvailable(string currentVersionNumber, string updateVersionNumber)
        {
            var currentRevision = GetProductRevision(currentVersionNumber);
            var updateRevision = GetProductRevision(updateVersionNumber);

            if (currentRevision.HasValue && updateRevision.HasValue)
            {
                return (updateRevision.Value > currentRevision.Value);
            }
            return false;
        }


        public int? GetProductRevision(string fullProductVersion)
        {
            if (string.IsNullOrWhiteSpace(fullProductVersion))
            {
                return null;
            }
            var parts = fullProductVersion.Split('.');
            // Exactly four parts are required, so "1.2.3" returns null.
            if (parts.Length != 4)
            {
                return null;
            }
            var revision = 0;
            // A non-integer fourth part, such as "1.2.3.x", returns null.
            if (int.TryParse(parts[3], out revision))
            {
                return revision;
            }
            else
            {
                return null;
            }
        }
    }
}
