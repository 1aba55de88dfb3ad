/*
 * Group model that holds the CRUD action, id, name, functionality and restriction enums, and the
 * ports picked for the group. The constructor sets all three enums to NotSet and creates an empty
 * port list. HasPortList can then be read without a null check, unless a caller later sets
 * PortList to null. Three read-only properties turn the enums into label text: one for
 * restriction, plus a long and a short form for functionality. Any enum value not named in a
 * switch, NotSet included, gives "Not set". The labels differ from the enum member names, so
 * update the switches when the enums change.
 */
namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    [System.Serializable]
    public class DTOGroupItem
    {
        /// <summary>
        /// Starts with an empty port list and NotSet on every enum, so a new group has no action
        /// and no settings chosen yet.
        /// </summary>
        public DTOGroupItem()
        {
            Action = Enums.CrudType.NotSet;
            this.PortList = new System.Collections.Generic.List<DRASANEX.Domain.ViewModels.DBTables.DBTableGroupItem>();
            this.Functionality = DRASANEX.Domain.ViewModels.Enums.GroupFunctionalityType.NotSet;
            this.Restriction = DRASANEX.Domain.ViewModels.Enums.GroupRestrictionType.NotSet;
        }

        public Enums.CrudType Action { get; set; }

        public string GroupId { get; set; }

        public string GroupName { get; set; }

        public DRASANEX.Domain.ViewModels.Enums.GroupFunctionalityType Functionality { get; set; }

        public DRASANEX.Domain.ViewModels.Enums.GroupRestrictionType Restriction { get; set; }

        /// <summary>
        /// An array containing the ports selected for the group programming
        /// </summary>
        public System.Collections.Generic.List<DRASANEX.Domain.ViewModels.DBTables.DBTableGroupItem> PortList { get; set; }

        /// <summary>
        /// Returns false for an empty list; throws if PortList has been set to null.
        /// </summary>
        public bool HasPortList
        {
            get
            {
                return this.PortList.Count > 0;
            }
        }

        /// <summary>
        /// For displaying the group restriction
        /// </summary>
        public string RestrictionDisplay
        {
            get
            {
                var objRestrictionTypeDisplay = "Not set";

                // NoRestriction, IrrigationOnly and LightingOnly each get a label; any other value
                // keeps "Not set".
                switch (this.Restriction)
                {
                    case DRASANEX.Domain.ViewModels.Enums.GroupRestrictionType.NoRestriction:
                        objRestrictionTypeDisplay = "No restrictions";
                        break;

                    case DRASANEX.Domain.ViewModels.Enums.GroupRestrictionType.IrrigationOnly:
                        objRestrictionTypeDisplay = "Irrigation ports only";
                        break;

                    case DRASANEX.Domain.ViewModels.Enums.GroupRestrictionType.LightingOnly:
                        objRestrictionTypeDisplay = "Lighting ports only";
                        break;
                }

                return objRestrictionTypeDisplay;
            }
        }

        /// <summary>
        /// For displaying the group functionality
        /// </summary>
        public string FunctionalityDisplay
        {
            get
            {
                var objFunctionalityDisplay = "Not set";

                // Long labels, e.g. SeriesOfSequentialSteps is shown as "Series default values";
                // values that are not listed keep "Not set".
                switch (this.Functionality)
                {
                    case DRASANEX.Domain.ViewModels.Enums.GroupFunctionalityType.ActTogetherAsSingleGroup:
                        objFunctionalityDisplay = "Group defined override";
                        break;

                    case DRASANEX.Domain.ViewModels.Enums.GroupFunctionalityType.SeriesOfSequentialSteps:
                        objFunctionalityDisplay = "Series default values";
                        break;

                    case DRASANEX.Domain.ViewModels.Enums.GroupFunctionalityType.SingleGroupUseDefaultValues:
                        objFunctionalityDisplay = "Group default values";
                        break;
                }

                return objFunctionalityDisplay;
            }
        }

        /// <summary>
        /// For displaying the group functionality
        /// </summary>
        public string FunctionalityBriefDisplay
        {
            get
            {
                var objFunctionalityDisplay = "Not set";

                // Short labels for the same three values, e.g. ActTogetherAsSingleGroup gives
                // "Group Defined".
                switch (this.Functionality)
                {
                    case DRASANEX.Domain.ViewModels.Enums.GroupFunctionalityType.ActTogetherAsSingleGroup:
                        objFunctionalityDisplay = "Group Defined";
                        break;

                    case DRASANEX.Domain.ViewModels.Enums.GroupFunctionalityType.SeriesOfSequentialSteps:
                        objFunctionalityDisplay = "Series";
                        break;

                    case DRASANEX.Domain.ViewModels.Enums.GroupFunctionalityType.SingleGroupUseDefaultValues:
                        objFunctionalityDisplay = "Group Default";
                        break;
                }

                return objFunctionalityDisplay;
            }
        }
    }
}
