/*
 * Base for all replies, with lists of errors, warnings and processing steps plus a finished flag
 * and a hub item. The constructor creates each list, so Add* and Has* work straight away. They
 * throw if a caller sets a list to null. Each Add* method returns the text it stored, so a caller
 * can add a message and use it in one step. The format overloads go through string.Format, which
 * throws FormatException when the format and arguments do not match.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SignalHub;

    [Serializable]
    public class BaseResponse
    {
        public BaseResponse()
        {
            Errors = new List<string>();
            Warnings = new List<string>();
            ProcessSteps = new List<string>();
            ProcessedFinished = false;
            HubItem = new HubAction();
        }

        public List<string> Errors { get; set; }

        public string AddError(string value)
        {
            Errors.Add(value);
            return value;
        }

        /// <summary>
        /// Formats first, e.g. ("Port {0} failed", 3) stores and returns "Port 3 failed".
        /// </summary>
        public string AddError(string format, params object[] args)
        {
            string val = string.Format(format, args);
            Errors.Add(val);
            return val;
        }

        public bool HasErrors
        {
            get
            {
                return Errors.Count > 0;
            }
        }

        public List<string> Warnings { get; set; }

        public string AddWarning(string value)
        {
            Warnings.Add(value);
            return value;
        }

        public string AddWarning(string format, params object[] args)
        {
            string val = string.Format(format, args);
            Warnings.Add(val);
            return val;
        }

        public bool HasWarnings
        {
            get
            {
                return Warnings.Count > 0;
            }
        }

        public List<string> ProcessSteps { get; set; }

        public string AddProcessStep(string value)
        {
            ProcessSteps.Add(value);
            return value;
        }

        public string AddProcessStep(string format, params object[] args)
        {
            string val = string.Format(format, args);
            ProcessSteps.Add(val);
            return val;
        }

        public bool HasProcessSteps
        {
            get
            {
                return ProcessSteps.Count > 0;
            }
        }

        /// <summary>
        /// Joins all errors with ";" and no spaces, e.g. "A;B"; gives an empty string when there
        /// are no errors.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return string.Join(";", Errors);
            }
        }

        public string HtmlToDisplay { get; set; }

        /// <summary>
        /// Starts false; nothing in this class sets it to true.
        /// </summary>
        public bool ProcessedFinished { get; set; }

        public HubAction HubItem { get; set; }
    }
}
