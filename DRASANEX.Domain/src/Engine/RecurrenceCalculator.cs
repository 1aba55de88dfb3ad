/*
 * Expands a schedule into concrete dates that begin at StartDate. The dates either follow a fixed
 * day interval or match weekday flags repeated every so many weeks, and they end after a count or
 * at an end date. Each public method calls reset first, then fills RecurringDates and sets
 * LastDate, so a new call replaces the earlier results rather than adding to them. When the
 * constructor flag is set, generation is capped near StartDate plus 365 days. The end-date
 * overloads lift that cap for their own run when the end date already lies inside that window.
 */
using DRASANEX.Domain.Engine;
using System;
using System.Collections.Generic;

namespace DRASANEX.Domain.Engine
{
    public class RecurrenceCalculator
    {
        public RecurrenceCalculator(DateTime startDate, bool calforOnly365Days)
        {
            this.StartDate = startDate;
            this._calForOnly365Days = calforOnly365Days;
            // The cap day is fixed here from StartDate, and no later call moves it.
            this.CalsStopsOnThisDay = startDate.AddDays(365);

            reset();
        }

        /// <summary>
        /// Kept so that reset can restore CalForOnly365Days after checkIfEndBefore365Days has
        /// cleared it for one run.
        /// </summary>
        private readonly bool _calForOnly365Days;

        private void  reset()
        {
            RecurringDates = new List<DateTime>();
            CalForOnly365Days = _calForOnly365Days;
        }

        public DateTime StartDate { get; private set; }
        public DateTime LastDate { get; private set; }
        public List<DateTime> RecurringDates { get; private set; }

        /// <summary>
        /// StartDate is always the first date, even for a count of zero or less. For a count of 3
        /// and an interval of 2, the loop adds StartDate and StartDate+2, then stops with
        /// processDate at +4; the step after the loop appends +4, giving three dates.
        /// </summary>
        public void Daily(int endAfterNumberOccurences, short recurEveryNumberDays)
        {
            reset();

            var processDate = this.StartDate;
            var numberOccurences = endAfterNumberOccurences;
            var currentOccurences = 1;
            do
            {
                RecurringDates.Add(processDate);

                processDate = processDate.AddDays(recurEveryNumberDays);
                currentOccurences++;
                if (this.CalForOnly365Days)
                {
                    // Every processDate is StartDate plus whole days, so this value turns negative
                    // once processDate falls after the cap day. Setting the count to zero then
                    // ends the loop and also skips the append that follows it.
                    var difference = this.CalsStopsOnThisDay.Subtract(processDate).Days;
                    if (difference < 0)
                    {
                        endAfterNumberOccurences = 0;
                    }
                }
            }
            while (currentOccurences < endAfterNumberOccurences);

            if (RecurringDates.Count < numberOccurences && endAfterNumberOccurences > 0)
            {
                LastDate = processDate;
                this.RecurringDates.Add(processDate);
            }

            // LastDate is read from the list, so it is the last date added whether or not the
            // append above ran.
            LastDate = RecurringDates[RecurringDates.Count - 1];
        }

        /// <summary>
        /// Counts week boundaries, not dates. The counter rises each time the walk steps onto a
        /// Sunday, and the method stops once the counter reaches endAfterNumberOccurences, so weeks
        /// run from Sunday to Saturday.
        /// </summary>
        public void Weekly(int endAfterNumberOccurences, DaysToRecurrceOn daysToRecureOn, short recurEveryNumberWeeks)
        {
            reset();

            var processDate = this.StartDate;
            var currentOccurences = 0;

            DaysToRecurrceOn parsedDayRecurrence = DaysToRecurrceOn.Monday;
            // With recurEveryNumberWeeks 3, two whole weeks are skipped at each Sunday. Values of
            // 1 or less skip nothing, because the jump below is guarded.
            var numberOfWeeksToRecurDelay = recurEveryNumberWeeks - 1;
            do
            {
                // The flag values (Sunday 1 to Saturday 64) differ from the DayOfWeek numbering,
                // so each weekday is mapped to its bit before it is tested against the mask.
                if (processDate.DayOfWeek == DayOfWeek.Monday) { parsedDayRecurrence = DaysToRecurrceOn.Monday; }
                else if (processDate.DayOfWeek == DayOfWeek.Tuesday) { parsedDayRecurrence = DaysToRecurrceOn.Tuesday; }
                else if (processDate.DayOfWeek == DayOfWeek.Wednesday) { parsedDayRecurrence = DaysToRecurrceOn.Wednesday; }
                else if (processDate.DayOfWeek == DayOfWeek.Thursday) { parsedDayRecurrence = DaysToRecurrceOn.Thursday; }
                else if (processDate.DayOfWeek == DayOfWeek.Friday) { parsedDayRecurrence = DaysToRecurrceOn.Friday; }
                else if (processDate.DayOfWeek == DayOfWeek.Saturday) { parsedDayRecurrence = DaysToRecurrceOn.Saturday; }
                else if (processDate.DayOfWeek == DayOfWeek.Sunday) { parsedDayRecurrence = DaysToRecurrceOn.Sunday; }

                if (daysToRecureOn.HasFlag(parsedDayRecurrence))
                {
                    LastDate = processDate;
                    this.RecurringDates.Add(processDate);
                }

                processDate = processDate.AddDays(1);

                // The skip, the cap check and the counting happen only on reaching a Sunday. So
                // every day up to the Saturday of the last week is still walked, even days that
                // lie past the cap day.
                if (processDate.DayOfWeek == DayOfWeek.Sunday)
                {
                    if (recurEveryNumberWeeks > 1)
                    {
                        processDate = processDate.AddDays(7 * numberOfWeeksToRecurDelay);
                    }

                    if (this.CalForOnly365Days)
                    {
                        var difference = this.CalsStopsOnThisDay.Subtract(processDate).Days;
                        if (difference < 0)
                        {
                            // Zeroing the count makes the test below true, so the walk ends at
                            // this Sunday; a count of zero or less also ends it at the first
                            // Sunday.
                            endAfterNumberOccurences = 0;
                        }
                    }

                    currentOccurences++;

                    if (currentOccurences >= endAfterNumberOccurences)
                    {
                        break;
                    }
                }
            } while (true);
        }

        /// <summary>
        /// The start date is always added, even when endDate is earlier than StartDate, because the
        /// loop tests its condition only after adding a date.
        /// </summary>
        public void Daily(DateTime endDate, short recurEveryNumberDays)
        {
            reset();
            // Must follow reset, which restores the cap flag from the constructor; this call may
            // then clear that flag for the current run only.
            checkIfEndBefore365Days(endDate);

            var processDate = this.StartDate;
            do
            {
                LastDate = processDate;
                this.RecurringDates.Add(processDate);

                processDate = processDate.AddDays(recurEveryNumberDays);

                if (this.CalForOnly365Days)
                {
                    var difference = this.CalsStopsOnThisDay.Subtract(processDate).Days;
                    if (difference < 0)
                    {
                        // Pulling endDate back to the cap day ends the loop, since processDate is
                        // already later than that day.
                        endDate = this.CalsStopsOnThisDay;
                    }
                }
            }
            while (processDate <= endDate);
        }

        public void Weekly(DateTime endDate, DaysToRecurrceOn daysToRecureOn, short recurEveryNumberWeeks)
        {
            reset();
            checkIfEndBefore365Days(endDate);

            var processDate = this.StartDate;
            
            DaysToRecurrceOn parsedDayRecurrence = DaysToRecurrceOn.Monday;
            var numberOfWeeksToRecurDelay = recurEveryNumberWeeks - 1;
            var continueToIterate = true;
            do
            {
                // Same weekday-to-bit mapping as in the count-based overload.
                if (processDate.DayOfWeek == DayOfWeek.Monday) { parsedDayRecurrence = DaysToRecurrceOn.Monday; }
                else if (processDate.DayOfWeek == DayOfWeek.Tuesday) { parsedDayRecurrence = DaysToRecurrceOn.Tuesday; }
                else if (processDate.DayOfWeek == DayOfWeek.Wednesday) { parsedDayRecurrence = DaysToRecurrceOn.Wednesday; }
                else if (processDate.DayOfWeek == DayOfWeek.Thursday) { parsedDayRecurrence = DaysToRecurrceOn.Thursday; }
                else if (processDate.DayOfWeek == DayOfWeek.Friday) { parsedDayRecurrence = DaysToRecurrceOn.Friday; }
                else if (processDate.DayOfWeek == DayOfWeek.Saturday) { parsedDayRecurrence = DaysToRecurrceOn.Saturday; }
                else if (processDate.DayOfWeek == DayOfWeek.Sunday) { parsedDayRecurrence = DaysToRecurrceOn.Sunday; }

                if (daysToRecureOn.HasFlag(parsedDayRecurrence))
                {
                    LastDate = processDate;
                    this.RecurringDates.Add(processDate);
                }

                processDate = processDate.AddDays(1);

                // Once past the end date, the loop still falls through to the week-boundary code
                // and then breaks. On any other non-Sunday day, continue returns to the top to
                // examine the next day.
                if (processDate > endDate)
                {
                    continueToIterate = false;
                }
                else if (processDate.DayOfWeek != DayOfWeek.Sunday)
                {
                    continue;
                }

                if (recurEveryNumberWeeks > 1)
                {
                    processDate = processDate.AddDays(7 * numberOfWeeksToRecurDelay);
                }

                if (this.CalForOnly365Days)
                {
                    var difference = this.CalsStopsOnThisDay.Subtract(processDate).Days;
                    // This can overwrite a false set by the end-date test, and the result stays
                    // consistent. The cap is only still on when endDate lies after the cap day, so
                    // any date past endDate is also past the cap day.
                    continueToIterate = difference >= 0;
                }

                if (continueToIterate == false)
                {
                    break;
                }
            } while (true);
        }

        /// <summary>
        /// Produces exactly one date, StartDate.
        /// </summary>
        public void Single()
        {            
            reset();
            LastDate = StartDate;
            this.RecurringDates.Add(StartDate);
        }

        public bool CalForOnly365Days { get; private set; }
        public DateTime CalsStopsOnThisDay { get; private set; }

        /// <summary>
        /// Clears the cap when endDate is no later than the cap day. TimeSpan.Days truncates, so an
        /// end less than a full day past the cap day also clears it. The flag returns to the
        /// constructor setting at the next reset.
        /// </summary>
        private void checkIfEndBefore365Days(DateTime endDate)
        {
            var difference = this.CalsStopsOnThisDay.Subtract(endDate).Days;
            if (difference >= 0)
            {
                CalForOnly365Days = false;
            }
        }
    }
}
