/*
 * Checks a schedule record and collects each broken rule in RulesBroken as a key and a message,
 * instead of stopping at the first one. Validate checks the start fields first, then the daily and
 * weekly repeat fields, then the end-type fields, so one call can report several problems. A
 * caller editing an existing schedule sets isUpdate to true before calling Validate, so that a
 * start time already in the past is accepted.
 */
using DRASANEX.CrossCutter;
using DRASANEX.CrossCutter.Validation;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using System;

namespace DRASANEX.Domain.CustomValidation
{
    public class ValidateSchedule : ValidationBase
    {
        public ValidateSchedule(DBTableScheduleTaskData scheduleData)
        {
            this.ScheduleData = scheduleData;
            // New schedules are the default, so the start-in-the-future rule applies unless the
            // caller changes this flag.
            isUpdate = false;
        }


        #region "Properties"

        public DBTableScheduleTaskData ScheduleData { get; internal set; }
        public bool isUpdate { get; set; }

        #endregion

        public override void Validate()
        {
            // A missing record is thrown rather than recorded as a broken rule, because none of
            // the later checks could read their fields.
            if (ScheduleData == null)
            {
                throw new NullReferenceException("Missing schedule data object was not found and must be supplied for this validation to occur.");
            }

            // Only the values 0 and 1 pass; any other value adds the rule.
            if (ScheduleData.StartCalculation < 0 || ScheduleData.StartCalculation > 1)
            {
                RulesBroken.Add("Start Calculation", "Start calculation is a required field and must be specified.");
            }

            // Any date before 2000, including the default DateTime value, is treated as not
            // entered.
            if (ScheduleData.StartOn < DateTime.Parse("01/01/2000"))
            {
                RulesBroken.Add("Starting Time", "Start date/time is required and must be specified.");
            }
            else if (!isUpdate)
            {
                // A start equal to the current time also fails, so the start must be strictly
                // later than now.
                if (ScheduleData.StartOn <= DateTime.Now)
                {
                    RulesBroken.Add("Starting Time", "Start time should be greater than the current time.");
                }
            }

            checkScheduleSettings();
            checkEndDateSettings();
           
        }

        private void checkScheduleSettings()
        {
            // Daily and Weekly are checked independently, so a record with both set must satisfy
            // both sets of rules.
            if (ScheduleData.Daily)
            {
                if (ScheduleData.RecurEveryNumberDays <= 0)
                {
                    RulesBroken.Add("Days to Recure On", "When days to recure on is selected, you must enter days to recure on value greater than zero.");
                }
            }

            if (ScheduleData.Weekly)
            {
                if (ScheduleData.DaysToRecureOn <= 0)
                {
                    RulesBroken.Add("Weekdays to Recure On", "When weekdays to recure on is selected, you must selected which weekdays to recure on.");
                }

                if (ScheduleData.RecurEveryNumberWeeks <= 0)
                {
                    RulesBroken.Add("Weeks to Recure On", "When weeks to recure on is selected, you must enter a weeks to recure on value greater than zero.");
                }
            }
        }

        private void checkEndDateSettings()
        {
            ScheduleEndType endDateSelected = ScheduleEndType.NoEndDate;
            // The value is parsed from its string form. A number such as 2 parses to
            // EndOnThisDate, while 5 parses but fails IsDefined. If parsing fails, endDateSelected
            // is left at NoEndDate, so none of the end-specific checks below run.
            if (!Enum.TryParse<ScheduleEndType>(ScheduleData.EndDateSelected.ToString(), out endDateSelected) || !Enum.IsDefined(typeof(ScheduleEndType), endDateSelected))
            {
                RulesBroken.Add("End Date Type", "The value supplied is an unknown end date type, enter a value between 0 and 2.");
            }

            if (endDateSelected == ScheduleEndType.EndOnThisDate)
            {
                if (ScheduleData.EndOnThisDate < DateTime.Parse("01/01/2000"))
                {
                    RulesBroken.Add("End on this date", "When end on this date is selected, you must specify a valid end date.");
                }

                // CompareTo is negative only when the end is earlier than the start, so an end
                // equal to the start passes.
                var difference = ScheduleData.EndOnThisDate.CompareTo(ScheduleData.StartOn);
                if (difference < 0)
                {
                    RulesBroken.Add("End on this date", "The end date must be greater than the start date.");
                }                
            }

            if (endDateSelected == ScheduleEndType.EndAfterNumberOccurences)
            {
                if (ScheduleData.EndAfterNumberOccurences <= 0)
                {
                    RulesBroken.Add("Number Occurences", "When end after number occurences is specifed, you must specify a value greater then zero.");
                }
            }
        }
    }
}
