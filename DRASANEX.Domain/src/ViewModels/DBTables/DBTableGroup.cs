/*
 * Describes a group of port items plus a functionality and a restriction, both stored as enum
 * member names in strings. Every read of the display and enum properties parses those strings
 * again with Enum.Parse. Null, unknown or wrongly cased text throws inside a try and falls back to
 * "Not set" or the NotSet member. The constructor starts an empty item list and takes a new id
 * string from GuidHelper.
 */
using System;
using System.Collections.Generic;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableGroup
    {
        public DBTableGroup()
        {
            Groups = new List<DBTableGroupItem>();
            // Each new instance gets its own id; a caller can replace it through the public
            // setter.
            GroupId = GuidHelper.GuidString();
        }


        public string Functionality { get; set; }
        public string Restriction { get; set; }
        public List<DBTableGroupItem> Groups { get; set; }

        /// <summary>
        /// True only when Groups holds at least one item; assigning null to Groups makes this
        /// throw.
        /// </summary>
        public bool HasGroups
        {
            get { return Groups.Count > 0; }
        }

        public string GroupId{get; set;}
        /// <summary>
        /// Traced: "LightingOnly" gives "Lighting ports only". "NotSet" parses but matches no case,
        /// so the initial "Not set" is returned. Null or "lightingonly" makes Enum.Parse throw, and
        /// the catch also returns "Not set".
        /// </summary>
        public string RestrictionDisplay
        {
            get
            {
                string returnValue = "Not set";
                try
                {
                    GroupRestrictionType enumVal = (GroupRestrictionType)Enum.Parse(typeof(GroupRestrictionType), Restriction);
                    switch (enumVal)
                    {
                        case GroupRestrictionType.NoRestriction:
                            returnValue = "No restrictions";
                            break;
                        case GroupRestrictionType.IrrigationOnly:
                            returnValue = "Irrigation ports only";
                            break;
                        case GroupRestrictionType.LightingOnly:
                            returnValue = "Lighting ports only";
                            break;
                    }
                    return returnValue;
                }
                catch
                {                  
                    return returnValue;
                }
            }
        }
        /// <summary>
        /// Same parse-and-switch pattern as RestrictionDisplay, with long labels.
        /// FunctionalityBriefDisplay below maps the same three members to short labels, so a new
        /// member needs a case in both.
        /// </summary>
        public string FunctionalityDisplay
        {
            get
            {
                string returnValue = "Not set";
                try
                {
                    GroupFunctionalityType enumVal = (GroupFunctionalityType)Enum.Parse(typeof(GroupFunctionalityType), Functionality);
                    switch (enumVal)
                    {
                        case GroupFunctionalityType.ActTogetherAsSingleGroup:
                            returnValue = "Group defined override";
                            break;
                        case GroupFunctionalityType.SeriesOfSequentialSteps:
                            returnValue = "Series default values";
                            break;
                        case GroupFunctionalityType.SingleGroupUseDefaultValues:
                            returnValue = "Group default values";
                            break;
                    }
                    return returnValue;
                }
                catch
                {
                    return returnValue;
                }
            }
        }

        public string FunctionalityBriefDisplay
        {
            get
            {
                string returnValue = "Not set";
                try
                {
                    GroupFunctionalityType enumVal = (GroupFunctionalityType)Enum.Parse(typeof(GroupFunctionalityType), Functionality);
                    switch (enumVal)
                    {
                        case GroupFunctionalityType.ActTogetherAsSingleGroup:
                            returnValue = "Group Defined";
                            break;
                        case GroupFunctionalityType.SeriesOfSequentialSteps:
                            returnValue = "Series";
                            break;
                        case GroupFunctionalityType.SingleGroupUseDefaultValues:
                            returnValue = "Group Defaults";
                            break;
                    }
                    return returnValue;
                }
                catch
                {
                    return returnValue;
                }
            }
        }

        /// <summary>
        /// Returns the parsed member, or NotSet on failure. Enum.Parse also accepts numeric text,
        /// so "99" returns an undefined value cast to the enum rather than NotSet.
        /// </summary>
        public GroupFunctionalityType FunctionalityEnum
        {
            get
            {
                try
                {
                    return (GroupFunctionalityType)Enum.Parse(typeof(GroupFunctionalityType), Functionality);
                }
                catch
                {
                    return GroupFunctionalityType.NotSet;
                }
            }
        }

        /// <summary>
        /// Same fallback as FunctionalityEnum, applied to Restriction.
        /// </summary>
        public GroupRestrictionType RestrictionEnum
        {
            get
            {
                try
                {
                    return (GroupRestrictionType)Enum.Parse(typeof(GroupRestrictionType), Restriction);
                }
                catch
                {
                    return GroupRestrictionType.NotSet;
                }
            }
        }
        
    }
}
