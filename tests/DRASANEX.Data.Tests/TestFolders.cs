using System.IO;
using DRASANEX.Tests;
using Xunit;

// The test classes clean and write the same folders under the test output folder, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRASANEX.Data.Tests
{
    /// <summary>
    /// The folders that App.config names, relative to the test output folder (as the service's are to its program folder).
    /// </summary>
    internal static class TestFolders
    {
        /// <summary>
        /// Applies App.config's settings (from the test output folder) and removes <paramref name="folder"/> with all it holds.
        /// </summary>
        internal static void Clean(string folder)
        {
            TestConfig.Apply();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
