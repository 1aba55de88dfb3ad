using System;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.ViewModels.Web.DTO
{

    /// <summary>
    /// Represents a band time object that has to be adhered to
    /// </summary>
    /// <remarks>
    /// If there are multiple band times, the 'current/next band' times
    /// needs to be calculated before sending this information
    /// </remarks>
    [Serializable]
    public class DTOBandTime
    {
        public DTOBandTime()
        {
            this.Crud = CrudType.NotSet;
        }

        public string Key { get; set; }

        /// <summary>
        /// Used to inform the desktop that a particular bantime has been updated
        /// </summary>
        public CrudType Crud { get; set; }

        public string Description { get; set; }

        public BandTimeRestrictionType Restriction { get; set; }

        /// <summary>
        /// SET - .NET DateTime Start of Band (date format is 'dd-MMM-yyyy')
        /// </summary>
        public DateTime Starts { get; set; }

        /// <summary>
        /// SET - .NET DateTime End of Band (date format is 'dd-MMM-yyyy')
        /// </summary>
        public DateTime Ends { get; set; }


        public BandTimeRuleType EnforecementRule { get; set; }

        /// <summary>
        /// Next Start Can Be Null
        /// </summary>
        public DateTime? NextStarts
        {
            get
            {
               
                //no band data or no sessions left
                if (DateTime.Now >= this.Ends)
                {
                    return null;
                }

                //entire event ahead of need (before start)
                if (DateTime.Now < this.Starts)
                {
                    return this.Starts;
                }

                //band crossing midnight
                var overnight = this.Ends.TimeOfDay < this.Starts.TimeOfDay;

                //today
                if (DateTime.Now.TimeOfDay < this.Ends.TimeOfDay)
                {
                    return DateTime.Now.Date.AddDays(overnight ? -1 : 0).Add(this.Starts.TimeOfDay);
                }
                if (overnight)
                {
                    return DateTime.Now.Date.Add(this.Starts.TimeOfDay);
                }

                //toomorrow
                return DateTime.Now.Date.AddDays(1).Add(this.Starts.TimeOfDay);
                
            }
        }


        /// <summary>
        /// Next End Can Be Null
        /// </summary>
        public DateTime? NextEnds
        {
            get
            {
                if (this.NextStarts != null)
                {
                    var nextEnds = this.NextStarts.Value.Date.Add(this.Ends.TimeOfDay);
                    return (this.Ends.TimeOfDay < this.Starts.TimeOfDay) ? nextEnds.AddDays(1) : nextEnds;
                }
                return null;
            }
        }

        /// <summary>
        /// Calculates the next start and end times for a band restriction.
        /// Can Be Null
        /// </summary>
        /// <returns></returns>
        private DTOBandTime NextBandTime
        {
            get
            {
                DTOBandTime ns = new DTOBandTime();
          

                //no band data or no sessions left
                if (DateTime.Now >= this.Ends)
                {
                     ns = null;
                }
                else
                {

                    //entire event ahead of need (before start)
                    if (DateTime.Now < this.Starts)
                    {
                        ns.Starts = this.Starts;
                    }
                    else
                    {

                        //today
                        if (DateTime.Now.TimeOfDay < this.Ends.TimeOfDay)
                        {
                            ns.Starts = DateTime.Now.Date.Add(this.Starts.TimeOfDay);
                        }
                        else
                        {
                            //tomorrow
                            ns.Starts = DateTime.Now.Date.AddDays(1).Add(this.Starts.TimeOfDay);
                        }
                    }
                }

                //set ends
                if (ns != null)
                {
                    ns.Ends = ns.Starts.Add(this.Ends.TimeOfDay - this.Starts.TimeOfDay);
                }
                
             
                return ns;
            }
        }

        /// <summary>
        /// Returns the validation message based on time status
        /// Can Be Blank If NextStarts Is Null
        /// </summary>
        public string BandMessage
        {
            get
            {
                string msg = "";

                var nextStart = this.NextStarts;
                if(nextStart == null)
                    return(msg);

                var nextEnds = this.NextEnds;
                if(nextEnds == null)
                    return(msg);

                if(DateTime.Now > nextStart)
                {
                    msg = "Banned time ACTIVE started at " + nextStart.Value.ToString("hh:mm tt") + ", ends at " + nextEnds.Value.ToString("hh:mm tt");
                }
                else
                {
                    msg = "Next banned time starts ";

                    //different dates
                    var diffDates = DateTime.Now.Date < nextStart.Value.Date;
                    if(diffDates)
                    {
                        msg = msg + "on " + nextStart.Value.ToString("dd-MMM-yyyy") + ", ";
                    }

                    //add time
                    msg = msg + "at " + nextStart.Value.ToString("hh:mm tt");

                    //end
                    msg = msg + ", ends at " + nextEnds.Value.ToString("hh:mm tt");
                }

                //append band discription
                if(!string.IsNullOrWhiteSpace(this.Description))
                {
                    msg = msg + " (" + this.Description + ")";
                }

                return(msg);
            }
        }


        public string RestrictionDisplay
        {
            get
            {
                return this.Restriction.ToString();
            }
        }

        public string EnforecementRuleDisplay
        {
            get
            {
                return this.EnforecementRule.ToString();
            }
        }

        public string BandStart
        {
            get
            {
                return this.Starts.ToString("dd-MMM-yyyy");
            }
        }

        public string BandStartTime
        {
            get
            {
                return this.Starts.ToString("hh:mm tt");
            }
        }

        public string BandEnd
        {
            get
            {
                return this.Ends.ToString("dd-MMM-yyyy");
            }
        }

        public string BandEndTime
        {
            get
            {
                return this.Ends.ToString("hh:mm tt");
            }
        }
    }
}
