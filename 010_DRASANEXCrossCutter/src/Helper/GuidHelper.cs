namespace DRASANEX.CrossCutter.Helper
{
    using System;

    /// <summary>
    /// Creates unique ids for groups, group items and group switches.
    /// </summary>
    public static class GuidHelper
    {
        /// <summary>
        /// A new guid as upper case text, e.g. "0F8FAD5B-D9CB-469F-A165-70867728950E".
        /// </summary>
        public static string GuidString()
        {
            return Guid.NewGuid().ToString().ToUpper();
        }
    }
}
