/*
 * Activity log reply whose list is filled by AddActivity. Each entry's date text must parse in one
 * exact format, or the entry is dropped without an error. SortDesc replaces the list with a new
 * one ordered by sequence, highest first.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using System;
    using Web.DTO;
    using System.Globalization;
    using System.Linq;
    using SignalHub;

    /// <summary>
    /// This is used with the AjaxController, AjaxActivityLog JSON
    /// </summary>
    [Serializable]
    public class ActivityLogResponse : BaseResponse
    {
        public ActivityLogResponse()
        {
            ActivityLogList = new System.Collections.Generic.List<DTOActivityLog>();
        }

        public System.Collections.Generic.List<DTOActivityLog> ActivityLogList { get; set; }

        public void SortDesc()
        {
            // Assigns a new list rather than sorting in place; OrderByDescending is stable, so
            // entries with equal Sequence keep their order.
            ActivityLogList = ActivityLogList.OrderByDescending(o => o.Sequence).ToList();
        }

        /// <summary>
        /// Skips input with a blank date or message; the date must match "yyyy-MM-dd HH:mm:ss,fff"
        /// under the invariant culture, with a comma before the milliseconds.
        /// </summary>
        public void AddActivity(int sequence, string dateTime, string message)
        {
            if (string.IsNullOrWhiteSpace(dateTime)) return;
            if (string.IsNullOrWhiteSpace(message)) return;
            
            var o = new DTOActivityLog();

            //2016-06-05 14:05:50,290

            o.Sequence = sequence;

            var objValue = DateTime.MinValue;
            // When parsing fails, nothing is added and no error is recorded; on success the day
            // and time are stored as separate display strings, e.g. "05-Jun-2016" and
            // "14:05:50.290".
            if (DateTime.TryParseExact(dateTime, "yyyy-MM-dd HH:mm:ss,fff", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out objValue))
            {
                o.LoggedAt = objValue;
                o.LoggedAtDay = objValue.ToString("dd-MMM-yyyy");
                o.LoggedAtTime = objValue.ToString("HH:mm:ss.fff");
                o.Message = message;
                ActivityLogList.Add(o);
            }
        }
    }
}
