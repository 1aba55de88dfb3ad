/*
 * Holds an IP range and a first-match flag for a network search; both range ends start null, so no
 * range is set by default.
 */
using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    [Serializable]
    public class SearchForSmartServerOnNetworkRequest: BaseRequest
    {
        public SearchForSmartServerOnNetworkRequest()
        {
            this.IPAddressEnd = null;
            this.IPAddressStart = null;
            this.FindFirst = true;
       
        }

        /// <summary>
        /// Start and end are plain strings, and nothing here checks their format or order.
        /// </summary>
        public string IPAddressStart { get; set; }

        public string IPAddressEnd { get; set; }

        public bool FindFirst { get; set; }
    }
}
