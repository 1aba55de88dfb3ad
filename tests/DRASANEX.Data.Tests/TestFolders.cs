using System;
using System.IO;

namespace DRASANEX.Data.Tests
{
    /// <summary>
    /// The folders that App.config names, relative to the test output folder (as the service's are to its program folder).
    /// </summary>
    internal static class TestFolders
    {
        /// <summary>
        /// Makes the test output folder the current directory and removes <paramref name="folder"/> with all it holds.
        /// </summary>
        internal static void Clean(string folder)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
