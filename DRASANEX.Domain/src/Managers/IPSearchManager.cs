/*
 * Scans an IPv4 range for a host that answers an HTTP request at a URL built from a template, and
 * records the first responding address as DefaultIpAddress. The start address, end address and
 * template come from ApplicationSettings unless the constructor gets non-blank values.
 * FindSmartServer converts both ends to unsigned integers with ParseIP and walks them one at a
 * time. It formats each value back with FormatIP and probes it with ServiceExists. Progress
 * messages build up in ProcessSetp, and PrintOutResultsToConsole redraws them when printing is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using DRASANEX.CrossCutter.Resources;
using DRASANEX.CrossCutter.Helper;

namespace DRASANEX.Domain.Managers
{
    public class IPSearchManager
    {

        public string DefaultIpAddress { get; private set; }

        private string _startIpAddress = ApplicationSettings.IPAddressStart;
        private string _endIpAddress = ApplicationSettings.IPAddressEnd;
        private string _urlToTest = ApplicationSettings.SmartServerURLTest;
        private bool _findFirst = true;
        public bool _printToConsole = false;
        public List<string> ProcessSetp = new List<string>();
        /// <summary>
        /// Holds the addresses probed since the last redraw, because PrintOutResultsToConsole
        /// empties it on every call.
        /// </summary>
        public List<string> SearchStatus = new List<string>();

        public IPSearchManager(string startingIpAddress, string endingIpAddress, string urlToTest, bool findFirst, bool printToConsole=false)
        {
            if (!string.IsNullOrWhiteSpace(startingIpAddress))
                _startIpAddress = startingIpAddress;
            if (!string.IsNullOrWhiteSpace(endingIpAddress))
                _endIpAddress = endingIpAddress;
            if (!string.IsNullOrWhiteSpace(urlToTest))
                _urlToTest = urlToTest;

            _findFirst = findFirst;
            DefaultIpAddress = string.Empty;
            ProcessSetp = new List<string>();
            SearchStatus = new List<string>();
            _printToConsole = printToConsole;
        }

        public void FindSmartServer()
        {
            var start = ParseIP(_startIpAddress);
            var end = ParseIP(_endIpAddress);
            
            // An equal start and end is allowed and probes that single address.
            if (start > end)
            {
                throw new Exception(ExceptionMessage.RangeIpAddressStartGreaterThanEnd);
            }

            ProcessSetp.Add("Starting process... please be patient this will take a couple of minutes.");
            PrintOutResultsToConsole(ProcessSetp);

            var counterForOutput = 0;
            var isFirst = true;
            while (start <= end)
            {
                string ip = FormatIP(start);

                // The template's {0} placeholder receives the dotted address.
                string url = string.Format(_urlToTest, ip);
                string errMsg = string.Empty;

                SearchStatus.Add(ip);
                if (_printToConsole)
                {
                    Console.WriteLine(ip);
                }

                // Probing passes false for throwExceptions, so an address that fails or times out
                // is simply skipped.
                if (ServiceExists(url, false, out errMsg))
                {
                    string msg = string.Format("Smart server found: {0}", ip);
                    // Only the first responding address becomes the default. When _findFirst is
                    // false, later hits are still logged, but without the default marker.
                    if (isFirst)
                    {
                        DefaultIpAddress = ip;
                        isFirst = false;
                        msg = string.Format("{0} [Set as default]", msg);
                        if (_findFirst)
                        {
                            // Setting start to end lets the start++ below move it past end, so the
                            // loop exits after this pass. For example, in a range ending at .255
                            // with a hit at .10, start becomes the value of .255 and then one
                            // more, which ends the scan.
                            start = end;
                        }
                    }
                    ProcessSetp.Add(msg);
                    PrintOutResultsToConsole(ProcessSetp);
                }
                start++;

                // The counter runs from 0 to 10 before resetting, so an extra redraw happens on
                // every 11th address.
                if (counterForOutput > 9)
                {
                    PrintOutResultsToConsole(ProcessSetp);
                    counterForOutput = 0;
                }
                else
                {
                    counterForOutput++;
                }
            }
            ProcessSetp.Add("Finished.");
            PrintOutResultsToConsole(ProcessSetp);
        }

        public void PrintOutResultsToConsole(List<string> results)
        {
            // SearchStatus is cleared even when printing is off. When printing is on, the console
            // is cleared and the full message list is rewritten each time.
            SearchStatus.Clear();
            if (_printToConsole)
            {
                Console.Clear();
                foreach (string status in results)
                {
                    Console.WriteLine(status);
                }
            }
        }

        /// <summary>
        /// Each probe waits at most 1000 ms. A response other than 200 OK throws inside the try and
        /// is caught by the general handler, so it also yields false with errorMessage filled.
        /// </summary>
        public bool ServiceExists(string url, bool throwExceptions, out string errorMessage)
        {
            try
            {
                errorMessage = string.Empty;
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Timeout = 1000; //for the requtest timeout 1 second
                using (var response = request.GetResponse() as HttpWebResponse)
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw new Exception("Error locating web service");
            }
            catch (WebException exc)
            {
                errorMessage = string.Format(ExceptionMessage.WebException001, url, exc);
                // When throwExceptions is true, the failure is wrapped in a new Exception whose
                // message is the formatted errorMessage.
                if (throwExceptions)
                    throw new Exception(errorMessage, exc);
                
                return false;
            }
            catch (Exception exc)
            {
                errorMessage = string.Format(ExceptionMessage.WebException001, url, exc);
                if (throwExceptions)
                    throw new Exception(errorMessage, exc);
                
                return false;
            }
            return true;
        }


        public static uint ParseIP(string ip)
        {
            var bytes = ip.Split('.').Select(s => byte.Parse(s)).ToArray();
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }
        /// <summary>
        /// This is the inverse of ParseIP: the bytes are reversed back to network order before
        /// being joined with dots.
        /// </summary>
        public static string FormatIP(uint ip)
        {
            var bytes = BitConverter.GetBytes(ip);
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return String.Join(".", bytes.Select(n => n.ToString()));
        }

        /// <summary>
        /// Becomes true once FindSmartServer has found its first responding address.
        /// </summary>
        public bool DefaultIpAddressSet
        {
            get
            {
                return !string.IsNullOrWhiteSpace(DefaultIpAddress);
            }
        }
    }
}
