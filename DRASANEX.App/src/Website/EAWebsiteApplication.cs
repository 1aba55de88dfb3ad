/*
 * Serves the website's requests for switches, groups, schedules, band times, devices and settings,
 * working through one shared repository. That repository holds the file stores, the OpenLNS server
 * proxy and a mutable sunrise/sunset request. Switch listing, group duration and schedule display
 * are linked: getNextOnList builds each task's next run through SchedulePortSelectionByDate.
 * ReCalculateGroupsDuration walks every group switch and calls UpdateGroupDuration, which recurses
 * into nested groups, rewrites each group's total duration on file and records member start times
 * in _nextRuns. GetAllEasySwitches clears _nextRuns, recalculates, then merges scheduled and
 * group-derived start times into each row. Many methods first reset the shared sun request to
 * today, since other calls may move it to another day.
 */
namespace DRASANEX.App.Website
{
	#region [Using Statements]

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	using DRASANEX.Domain;
	using DRASANEX.App.Manager;
	using DRASANEX.App.Services;
	using DRASANEX.CrossCutter;
	using DRASANEX.CrossCutter.Noaa;
	using DRASANEX.CrossCutter.Helper;
	using DRASANEX.CrossCutter.Logging;
	using DRASANEX.CrossCutter.Exceptions;
	using DRASANEX.CrossCutter.Resources;

	using DRASANEX.Data;
	using DRASANEX.Data.Factories;

	using DRASANEX.Domain.Factories;
	using DRASANEX.Domain.Managers;
	using DRASANEX.Domain.CustomValidation;

	using DRASANEX.Domain.ViewModels;
	using DRASANEX.Domain.ViewModels.Enums;
	using DRASANEX.Domain.ViewModels.DBTables;
	using DRASANEX.Domain.ViewModels.Wrappers;
	using DRASANEX.Domain.ViewModels.Web.DTO;
	using DRASANEX.Domain.ViewModels.OpenLNS;
	using DRASANEX.Domain.ViewModels.Request;
	using DRASANEX.Domain.ViewModels.Response;
	#endregion

	public class EAWebsiteApplication
	{
		#region public class EAWebsiteApplication

		/// <summary>
		/// Created per instance with the runtime type, so a subclass logs under its own type name.
		/// </summary>
		protected LogService _log;
		/// <summary>
		/// Every method reads and writes through this repository, including its SunRiseSetRequest,
		/// which is shared state that several methods move to today or tomorrow before they use it.
		/// </summary>
		private SharedApplicationRepository _repository;

		/// <summary>
		/// Static, so one value is shared by every instance of this class.
		/// </summary>
		public static IPSearchManager _ipSearchManger;

		/// <summary>
		/// Holds start times of group members, added by UpdateGroupDuration only when a group's
		/// start came from a schedule; GetAllEasySwitches clears it before recalculating and then
		/// reads it per row, while other callers of ReCalculateGroupsDuration add to it without
		/// clearing.
		/// </summary>
		protected EasySwitchNextRuns _nextRuns;

		#endregion public class EAWebsiteApplication

		#region [Constructor(s)]

		/// <summary>
		/// Initializes a new instance of the <see cref="EAWebsiteApplication"/> class.
		/// </summary>
		/// <param name="repository">The repository.</param>
		public EAWebsiteApplication(SharedApplicationRepository repository)
		{
			// GetType() gives the runtime type, so the logger is named after the actual class even
			// when constructed through a subclass.
			_log = new LogService(GetType());
			_repository = repository;
			_nextRuns = new EasySwitchNextRuns();
		}

		#endregion [Constructor(s)]

		#region [Methods]

		/// <summary>
		/// Settingses the get.
		/// </summary>
		public DBTableSystemSettings SettingsGet()
		{
			// Loads the settings from the file store on every call, so the display properties
			// below re-read the file each time they are read.
			return _repository.FileDataStore.Get();
		}
		/// <summary>
		/// Calcaluate sunrise / sunset for "today"
		/// </summary>
		/// <param name="response">The response.</param>
		public void CalcalateSunriseSet(SunRiseSetResponse response)
		{
			// activation time is after midnight on activation day
			_repository.SunRiseSetRequest.SetActivationDayAndSetDay();
			// Fills the response from the repository's current sun request, which the previous
			// line has just set to the activation day.
			_repository.SunriseSunsetCal(response);
		}

		/// <summary>
		/// Calcaluate sunrise / sunset for today or the next day.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <param name="getNextDay">if set to <c>true</c> [get next day].</param>
		public void CalcalateSunriseSet(SunRiseSetResponse response, bool getNextDay)
		{
			// activation time is after midnight on activation day
			_repository.SunRiseSetRequest.SetActivationDayAndSetDay();
			// The request is first reset to today and only then moved forward, so the calculation
			// is always for the day after today, whatever day an earlier caller left it on.
			if (getNextDay)
			{
				_repository.SunRiseSetRequest.SetDateToTomorrow();
			}
			_repository.SunriseSunsetCal(response);
			// Setting the day back after the calculation keeps tomorrow's date from leaking into
			// later callers that use the shared request without resetting it.
			_repository.SunRiseSetRequest.SetActivationDayAndSetDay();  // reset to today - as the was was on next day we want should be unaffected by this process.

		}

		/// <summary>
		/// Settingses the save.
		/// </summary>
		/// <param name="settings">The settings.</param>
		public void SettingsSave(DBTableSystemSettings settings)
		{
			// Writes the whole settings record; callers are expected to have loaded it with
			// SettingsGet and changed only what they need.
			_repository.FileDataStore.Save(settings);
		}


		/// <summary>
		/// Adds/deletes the switch.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		/// <exception cref="System.Exception">SwitchManager : NeuronID has not been suplied.</exception>
		public void AddDeleteSwitch(SwitchMaintenanceRequest request, SwitchMaintenanceResponse response)
		{
			// A blank ID throws before any file or server work, so nothing is half-done on bad
			// input.
			if (string.IsNullOrWhiteSpace(request.ID))
			{
				throw new Exception(ExceptionMessage.NeuronIDRequired);
			}
			// IDs are upper-cased so file lookups and server calls always use one form; for
			// example "0a1b" and "0A1B" refer to the same file.
			request.ID = request.ID.ToUpper();
			// Delete is a soft delete: the file is kept, marked deleted with time and status, and
			// saved before the server delete, so if the server call throws the exception
			// propagates with the file already marked.
			if (request.DeleteSwitch)
			{
				// requesting to delete this switch.
				DBTableEasySwitch fileOnDisk = _repository.FileDataSwitch.Get(request.ID);
				fileOnDisk.IsDeleted = true;
				fileOnDisk.DeletedOn = DateTime.Now;
				fileOnDisk.StatusValue = "Not Available";
				_repository.FileDataSwitch.Save(fileOnDisk);
				_repository.OpenLnsServer.Delete(request.ID);
			}
			else
			{
				// requesting to add this switch.
				DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();
				// The new file starts from factory defaults and is saved as "Installing" before
				// the server call; if the server add fails, the error goes into the response
				// instead of being thrown and the file stays at "Installing".
				DBTableEasySwitch fileOnDisk = new DBTableEasySwitch();
				factory.FactoryDefault(fileOnDisk);
				fileOnDisk.NeuronID = request.ID;
				fileOnDisk.IsDeleted = false;
				fileOnDisk.StatusValue = "Installing";
				_repository.FileDataSwitch.Save(fileOnDisk);
				try
				{
					_log.Debug("calling: _repository.SmartServer.Add({0})", request.ID);
					_repository.OpenLnsServer.Add(request.ID);
					// The status moves to "Active" and is saved a second time only after the
					// server add has returned without throwing.
					fileOnDisk.StatusValue = "Active";
					_repository.FileDataSwitch.Save(fileOnDisk);
				}
				catch (Exception e)
				{
					_log.Error(e);
					response.AddError(e.Message);
				}

			}

		}


		/// <summary>
		/// Syncs the server switches to local cache.
		/// </summary>
		/// <param name="response">The response.</param>
		public void SyncServerSwitchesToLocalCache(BaseResponse response)
		{
			// Passes the response through so the repository can report its sync errors on it.
			_repository.SyncSwitchDataOnDiskToServer(response);
		}

		/// <summary>
		/// Gets all easy switches.
		/// </summary>
		public IEnumerable<DTODataTableRow_EasySwitch> GetAllEasySwitches()
		{
			_log.Info("Start GetAllEasySwitches");
			DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();
			// Emptying the group-derived runs first means ReCalculateGroupsDuration below refills
			// them from the current schedules only.
			_nextRuns.Clear();

			// One entry per task display name, each the earliest run at or after the current time.
			var nextScheduleOnList = getNextOnList(DateTime.Now);
			// Recalculation runs before the switch files are read below, so the rows are mapped
			// from group files that already hold their new durations.
			ReCalculateGroupsDuration(nextScheduleOnList);

			var existingSwitches = _repository.FileDataSwitch.GetEasySwitches();
			var dataRows = factory.Map_To_DtoDataTableRowEasySwitches(_repository.SunRiseSetRequest, existingSwitches);
			foreach (DTODataTableRow_EasySwitch easySwitch in dataRows)
			{
				// Matches on neuron ID and on the port number as a string, so port 0 matches a
				// task whose PortId is "0"; the first match in list order is used.
				var nextScheduleSchTask = nextScheduleOnList.Where(
					w => w.ScheduleTaskData.NeuronId == easySwitch.NeuronID &&
					w.ScheduleTaskData.PortId == easySwitch.PortId.ToString()).FirstOrDefault();

				if (nextScheduleSchTask != null)
				{
					easySwitch.NextScheduleOn = nextScheduleSchTask.ScheduledDateTime;
					// The display shows the full date with the run time in brackets, the same "{0}
					// ({1})" form used for group-derived runs below.
					easySwitch.NextScheduleOnDisplay = string.Format("{0} ({1})", nextScheduleSchTask.FullDateTime, nextScheduleSchTask.RunTimeDisplay);
				}
				// A group-derived start replaces the scheduled one only when there is none or it
				// is earlier; for example a schedule at 06:00 and a group member due at 05:30
				// leave 05:30 showing.
				var spRun = _nextRuns.NextSchedule(easySwitch.NeuronID, easySwitch.PortId.ToString());
				if (spRun != null)
				{
					if (easySwitch.NextScheduleOn == null || easySwitch.NextScheduleOn > spRun.nextStartTime)
					{
						easySwitch.NextScheduleOn = spRun.nextStartTime;
						easySwitch.NextScheduleOnDisplay = string.Format("{0} ({1})", spRun.FullDateTime(), spRun.RunTimeDisplay());
					}
				}
			}

			// Second pass: each device can have a row per port, and this builds one combined
			// description shared by all of its rows.
			if (dataRows != null && dataRows.Count > 0)
			{
				//load ES Description when have multiple ports
				List<string> neuronIDs = new List<string>();
				// Collects each distinct neuron ID once, in the order the rows first show it.
				foreach (DTODataTableRow_EasySwitch es in dataRows)
				{
					if (neuronIDs.FindIndex(s => s.Equals(es.NeuronID)) < 0)
					{
						neuronIDs.Add(es.NeuronID);
					}
				}
				foreach (string strID in neuronIDs)
				{
					List<DTODataTableRow_EasySwitch> esPortRows = dataRows.Where(w => w.NeuronID.Equals(strID)).ToList();
					if (esPortRows != null && esPortRows.Count > 0)
					{
						string desESDescription = "";
						string desPortDescription = "";
						// Takes the first non-null device description and joins every non-null
						// port description; for example "Front" with ports "Lawn" and "Beds" gives
						// "Front (Lawn; Beds)", and with no port descriptions just "Front".
						foreach (DTODataTableRow_EasySwitch esP in esPortRows)
						{
							if (desESDescription.Equals("") && esP.ESDescription != null)
							{
								desESDescription = esP.ESDescription;
							}
							if (esP.PortDescription != null)
							{
								if (desPortDescription.Equals(""))
								{
									desPortDescription = " (";
								}
								else
								{
									desPortDescription += "; ";
								}
								desPortDescription += esP.PortDescription;
							}
						}
						if (!desPortDescription.Equals(""))
						{
							desESDescription = desESDescription + desPortDescription + ")";
						}
						// Every port row of the device gets the same combined text.
						foreach (DTODataTableRow_EasySwitch esP in esPortRows)
						{
							esP.ESFullDescription = desESDescription;
						}
					}
				}
			}
			// The rows come back with next-run times and combined descriptions filled in, and the
			// group files have been rewritten as a side effect.
			return dataRows;

		}

		/// <summary>
		/// Activates the io.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void ActivateEasySwitch(TurnSwitchRequest request, TurnSwitchResponse response)
		{
			_log.Info("Start - Activate EasySwitch process.");
			// Identifiers are copied back first so the client can match the reply to its table row
			// even if no runtime data is added.
			response.SwitchPortId = request.SwitchPortId;
			response.TurnSwitchOn = request.TurnSwitchOn;
			response.RowId = request.RowId;
			_log.Info("Request = SwitchPortId: {0}, TurnSwitchOn: {1} (RowID: {2})", request.SwitchPortId, request.TurnSwitchOn, request.RowId);

			// The shared sun request is set to today before activating, since sun-event durations
			// are worked out from it.
			_repository.SunRiseSetRequest.SetActivationDayAndSetDay();
			SwitchIdentification swPortId = new SwitchIdentification();
			swPortId.SetNeuronPortId(request.GetSwitchId, request.GetPortId);

			SwitchManager manager = new SwitchManager(_repository);
			// Activation runs first and then the resulting action is looked up; when none is found
			// the response keeps only the echoed request values.
			manager.Activate(swPortId, request.TurnSwitchOn);
			var act = manager.SwitchActionFind(swPortId);
			if (act != null)
			{
				act.turnSwitchResponse.UpdateRunTimeDataOnly(response);
			}
			
			_log.Info("Finished - Activate EasySwitch process.");
		}

		/// <summary>
		/// Updates the switch data.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void UpdateSwitchData(SwitchDataRequest request, SwitchDataResponse response)
		{
			var factory = new DBTableEasySwitchFactory();
			// Read-modify-write: the request is mapped onto the existing file, so fields the
			// request does not carry keep their stored values.
			var fileOnDisk = _repository.FileDataSwitch.Get(request.SwitchData.NeuronID);
			factory.Map_To_DBTableEasySwitch(fileOnDisk, request.SwitchData);
			_repository.FileDataSwitch.Save(fileOnDisk);
			// The next-on list and recalculation come after the save, so group durations are
			// worked out from the updated file.
			var nextScheduleOnList = getNextOnList(DateTime.Now);
			ReCalculateGroupsDuration(nextScheduleOnList);

			response.RowId = request.RowId;
			// Port 0 maps to port A and any other value maps to port B.
			if (request.SwitchData.PortId == 0)
			{
				response.SwitchData = factory.Map_To_DTODataTableRow_EasySwitch(fileOnDisk, PortSelectionList.A);
			}
			else
			{
				response.SwitchData = factory.Map_To_DTODataTableRow_EasySwitch(fileOnDisk, PortSelectionList.B);
			}
			// Every next-on entry for this device and port is applied in turn, so when several
			// tasks match, the last one in list order is what the response shows.
			if (nextScheduleOnList != null && nextScheduleOnList.Count > 0)
			{
				foreach (DTOScheduleDay next in nextScheduleOnList)
				{
					if (next.ScheduleTaskData.NeuronId.Equals(response.SwitchData.NeuronID))
					{
						if (next.ScheduleTaskData.PortId.Equals(response.SwitchData.PortId.ToString()))
						{
							response.SwitchData.NextScheduleOn = next.ScheduledDateTime;
							// A task with no Duration text shows the phrase for a zero TimeSpan.
							string durationCal = DateTimeHelper.GetPlainEnglishTimePhrase(new TimeSpan());
							if (!string.IsNullOrWhiteSpace(next.ScheduleTaskData.Duration))
							{
								durationCal = DateTimeHelper.GetPlainEnglishTimePhrase(DateTimeHelper.ConvertToTimeSpan(next.ScheduleTaskData.Duration));
							}
							response.SwitchData.NextScheduleOnDisplay = string.Format("{0} ({1})", next.FullDateTime, durationCal);
						}
					}
				}
			}
			response.SwitchData.GroupIsEditable = true;
			// Tells the client whether this port is a member of a group that is not running.
			response.IsInGroup = isInGroups(request.SwitchData.NeuronID, request.SwitchData.PortId.ToString());
		}

        /// <summary>
        /// Determines whether [is in groups] [the specified neuron identifier].
        /// </summary>
        /// <param name="neuronId">The neuron identifier.</param>
        /// <param name="portId">The port identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is in groups] [the specified neuron identifier]; otherwise, <c>false</c>.
        /// </returns>
        private bool isInGroups(string neuronId, string portId)
        {
			// Scans every non-deleted switch with groups whose port A is not active by its
			// turn-off time, the same filter ReCalculateGroupsDuration uses, and returns true at
			// the first member with this exact neuron ID and port string.
			var tableEasySwitches = _repository.FileDataSwitch.GetEasySwitches();
			foreach (var swtch in tableEasySwitches)
			{
				if (!swtch.IsDeleted)
				{
					if (swtch.Group.HasGroups && !ConversionHelpers.IsSwitchActive(swtch.PortA.Applied.RunTimeTurnOff))
					{
						foreach (var item in swtch.Group.Groups)
						{
							if (item.NeuronID == neuronId && item.PortId == portId) {
								return true;
							}
						}
					}
				}
			}
			return false;
        }

		/// <summary>
		/// Re-calculates the groups duration.
		/// </summary>
		public void ReCalculateGroupsDuration(List<DTOScheduleDay> nextScheduleOnList)
		{
			// Recalculates the total duration of every idle group and, where a group's start comes
			// from a schedule, the start of each member.
			_log.Info("EAWebsiteApplication.ReCalculateGroupsDuration");

			var tableEasySwitches = _repository.FileDataSwitch.GetEasySwitches();

			// Only lists of more than two are reordered; OrderBy is stable, so active switches
			// come first and each part keeps its file order.
			if (tableEasySwitches.Count > 2)
			{   // make sure switches turned on occur first !!!
				tableEasySwitches = tableEasySwitches.OrderBy(o => o.IsEitherPortActive ? 1 : 2).ToList();
			}

			// Callers that just changed schedules or groups pass null, so a fresh next-on list is
			// built from the current time.
			if (nextScheduleOnList == null) {
				nextScheduleOnList = getNextOnList(DateTime.Now);
			}

			foreach (var swtch in tableEasySwitches)
			{
				if (!swtch.IsDeleted)
				{
					// Groups whose port A is currently active are skipped, so a running group's
					// stored duration is left as it is.
					if (swtch.Group.HasGroups && !ConversionHelpers.IsSwitchActive(swtch.PortA.Applied.RunTimeTurnOff))
					{
						try
						{
                            SwitchIdentification swPortId = new SwitchIdentification();
                            // The group is addressed on port 0, because its settings live on port
                            // A.
                            swPortId.SetNeuronPortId(swtch.NeuronID, 0);

							// The file just read is passed in; an error in one group is logged at
							// Info level and the loop goes on with the next group.
							UpdateGroupDuration(swPortId, swtch, null, false, nextScheduleOnList);
						}
						catch (Exception e)
						{
							_log.Info("EAWebsiteApplication.ReCalculateGroupsDuration Error " + e.Message);
						}
					}
				}
			}

		}


		/// <summary>
		/// Updates the duration and actual start / end times.
		/// </summary>
		/// <param name="groupId">The group identifier sequence.</param>
        /// <param name="groupSwitch">The switch on disk / server.</param>
		/// <param name="startRunningTime">The start running time, initial datetime.</param>
        /// <param name="startFromScheduleTask">Start from fixed schedule time.</param>
        /// <param name="nextScheduleOnList">The next schedule on list.</param>
        private void UpdateGroupDuration(
            SwitchIdentification groupId,
            DBTableEasySwitch groupSwitch, 
            DateTime? startRunningTime, 
            bool startFromScheduleTask,
            List<DTOScheduleDay> nextScheduleOnList)
		{
			_log.Info("EAWebsiteApplication.UpdateGroupDuration Switch {0}", groupId.NeuronId);
			// Recursive calls pass null, so a nested group is loaded from disk by its neuron ID.
			if (groupSwitch == null)
			{
				groupSwitch = _repository.FileDataSwitch.Get(groupId.NeuronId); // in seq
			}
			DBTableGroup group = groupSwitch.Group;    // group on file - specail attributes not required. 
			
			// Groups that act together as a single group skip all of the work below and their file
			// is not saved.
			GroupFunctionalityType function = ConversionHelpers.ParseEnum<GroupFunctionalityType>(group.Functionality);

			if (function != GroupFunctionalityType.ActTogetherAsSingleGroup) // not required.
			{
                // Members are processed in their Sequence order, which sets the start times in a
                // series.
                List<DBTableGroupItem> portList = group.Groups.OrderBy(o => o.Sequence).ToList();
                List<DBTableEasySwitch> switches = new List<DBTableEasySwitch>();
                foreach (var port in portList)
                {
                    var swtch = _repository.FileDataSwitch.Get(port.NeuronID);  // read disk again in sequence - so did not take variabales in here.
                    switches.Add(swtch);
                }

                bool isSchedule = true; 
                bool startFromScheduleTimeMatchFound = false;
                // Start time rules: an explicit startRunningTime (from a parent group) wins and
                // inherits the parent's match flag; otherwise the first next-on entry for this
                // group on port "0" is used; otherwise it is now and no next runs are recorded.
                DateTime currTime = DateTime.Now;
                if (startRunningTime != null) {
                    currTime = startRunningTime.Value;
                    startFromScheduleTimeMatchFound = startFromScheduleTask;
                }
				else if (isSchedule && nextScheduleOnList != null && nextScheduleOnList.Count > 0)
                {
                    foreach (var next in nextScheduleOnList)
                    {
                        if (next.ScheduleTaskData != null && next.ScheduleTaskData.NeuronId == groupSwitch.NeuronID)
                        {
                            if (next.ScheduleTaskData.PortId == "0")
                            {
                                currTime = next.ScheduledDateTime;
                                startFromScheduleTimeMatchFound = true;
                                break;
                            }
                        }
                    }
                }

				var easySwitchFactory = new DBTableEasySwitchFactory();

                // Seconds; a series adds up run times and offsets, while other groups keep the
                // longest single run time.
                long maxDurationLength = 0;

                // Only SeriesOfSequentialSteps runs members one after another; other types start
                // every member at the same currTime.
                bool isLinear = function == GroupFunctionalityType.SeriesOfSequentialSteps;
                int seriesCount = 0;
                string lastMsg = "";
                foreach (var port in portList)
                {
                    _log.Info("EAWebsiteApplication.UpdateGroupDuration switch {0} - item {1}", groupId.NeuronId, port.NeuronID);

                    // Offsets apply from the second member on. For example, member 1 runs 600 s
                    // from 06:00 so currTime is 06:10; member 2 with Before and 120 starts at
                    // 06:08 and the total so far drops to 480 s.
                    if (isLinear && seriesCount > 0)
                    { // time adj is >1
                        GroupSeriesStartType seriesStart = (GroupSeriesStartType)port.SeriesStartType;

						if (seriesStart == GroupSeriesStartType.Before)
						{   // shift duration back seriesStartSeconds
							currTime = currTime.AddSeconds(-port.SeriesStartSeconds);
							maxDurationLength -= port.SeriesStartSeconds;
						}
                        else if(seriesStart == GroupSeriesStartType.After)
						{   // shift duration forward seriesStartSeconds
							currTime = currTime.AddSeconds(port.SeriesStartSeconds);
							maxDurationLength += port.SeriesStartSeconds;
						}
                    }

                    // A nested group is recalculated from this member's start time; its file is
                    // saved by the recursion before the read below, so this member then picks up
                    // the nested group's new duration.
                    if (port.IsGroupItem)
                    {
                        UpdateGroupDuration(
                            new SwitchIdentification(port.NeuronID, int.Parse(port.PortId)), 
                            null, currTime, startFromScheduleTimeMatchFound, nextScheduleOnList);
                    }

                    // Read again after the possible recursive save so the nested group's updated
                    // duration is seen.
                    var swtch = _repository.FileDataSwitch.Get(port.NeuronID);  // read disk again in sequence - so did not take variabales in here.

					if (swtch != null && !swtch.IsDeleted)
					{
						// The port ID string is parsed to a number and cast to the port enum; a
						// non-numeric value throws and ends this group's calculation.
						EasySwitchPort swtchPort = easySwitchFactory.GetPort(swtch, (PortSelectionList)int.Parse(port.PortId));
						if (swtchPort != null)
						{
							// New duration setting  - for seq.
							// 1. Follow Me Series of Exlusive/Non Exclusives.
							//	   Overrides device settings - use the value here. 
							//		(UseDefaultDuration == false)  
							// 2. Linear series of Exlusive/Non Exclusives.
							//	  Overrides device settings - use the value here.
							//		(UseDefaultDuration == false)  
							// 3. Linear could be restricted to Simulatanious Exclusive

                            EasySwitchPortApplied swtchPortCalValues = new EasySwitchPortApplied();

							// With UseDefaultDuration the member's own duration and sun settings
							// are copied unchanged, and the text shown is its DefaultDuration.
							if (port.UseDefaultDuration)
							{   // use default
								swtchPortCalValues.DurationSetting = swtchPort.DurationSetting;
								swtchPortCalValues.SunEventSetting = swtchPort.SunEventSetting;
								swtchPortCalValues.SunEventDurationAction = swtchPort.SunEventDurationAction;
								swtchPortCalValues.SunEventDuration = swtchPort.SunEventDuration;
								swtchPortCalValues.DurationSetEndTime = swtchPort.DurationSetEndTime;
								swtchPortCalValues.Duration = swtchPort.Duration;
								lastMsg = port.DefaultDuration;
							}
							else if (port.Duration_Type == DurationType.Duration.ToString())
							{   // use override
								swtchPortCalValues.DurationSetting = DurationType.Duration;
								double duration = 0;
								try
								{
									duration = DateTimeHelper.ConvertToTimeSpan(port.Duration).TotalSeconds;
									lastMsg = "Set Duration: " + port.Duration;
								}
								catch (Exception e)
								{
									duration = 0;
									_log.Error("EAWebsiteApplication.UpdateGroupDuration : {0}", e.Message);
								}
								swtchPortCalValues.Duration = duration;
							}
							else if (port.Duration_Type == DurationType.TurnOffAt.ToString())
							{   // use time
								swtchPortCalValues.DurationSetting = DurationType.TurnOffAt;
								DateTime duration;
								try
								{
									// The hour-minute text becomes a tick count string and then an
									// end time relative to currTime, so the end is worked out from
									// this member's start; on error the end time is now.
									string durationStr = DateTimeHelper.ConvertToTimeSpanHourMinuets(port.Duration_TurnOffAt).Ticks.ToString();
									duration = DateTimeHelper.ConvertEndAtThisTime(durationStr, currTime);
									lastMsg = "Turn off at: " + port.Duration_TurnOffAt;
								}
								catch (Exception e)
								{
									duration = DateTime.Now;
									_log.Error("EAWebsiteApplication.UpdateGroupDuration : {0}", e.Message);
								}
								swtchPortCalValues.DurationSetEndTime = duration;
							}
							else if (port.Duration_Type == DurationType.SunEvent.ToString())
							{   // use sunevent 
								try
								{
									swtchPortCalValues.DurationSetting = DurationType.SunEvent;
									// Sun-event names parse without regard to case; a failure is
									// logged and leaves the remaining sun settings at their
									// defaults.
									swtchPortCalValues.SunEventSetting = (SunEventType)Enum.Parse(typeof(SunEventType), port.SunEvent_Type, true);
									swtchPortCalValues.SunEventDurationAction = (SunEventDurationType)Enum.Parse(typeof(SunEventDurationType), port.SunEvent_DurationType, true);
									swtchPortCalValues.SunEventDuration = DateTimeHelper.ConvertToTimeSpanHourMinuets(port.SunEvent_Duration).TotalSeconds;
									lastMsg = "Sun cal: " + port.SunEvent_Duration + " " + port.SunEvent_DurationType + " " + port.SunEvent_Type;
								}
								catch (Exception e)
								{
									_log.Error("EAWebsiteApplication.UpdateGroupDuration : {0}", e.Message);
								}
							}
							// Stored on the group item, which is saved with the group because
							// portList is written back to the file below.
							port.CurrentDurationCal = lastMsg;


							// A clone is changed so the shared sun request keeps its day; the
							// clone is moved to this member's start for the duration calculation.
							var sRequest = _repository.SunRiseSetRequest.Clone();
							sRequest.ActivationDayTime = currTime;
							sRequest.SetDate(currTime);

							easySwitchFactory.UpdateDuration(swtchPortCalValues, sRequest);
							// RunTime is treated as seconds from here on, both for the total and
							// for moving currTime.
							long runningTime = Convert.ToInt64(swtchPortCalValues.RunTime);

							// A series adds the run time and moves currTime to the member's end;
							// other groups only keep the longest run time and leave currTime where
							// it is.
							if (isLinear)
							{   // dont adjsut currtime here
								maxDurationLength += runningTime;
								seriesCount++;
								currTime = currTime.AddSeconds(runningTime);
							}
							else if (runningTime > maxDurationLength)
							{   // track max duration run time for seq - dont adjsut currtime here
								maxDurationLength = runningTime;
							}

                            // Member starts are recorded only for schedule-driven groups, with the
                            // group as trigger, so GetAllEasySwitches can show when a member will
                            // next switch on.
                            if (startFromScheduleTimeMatchFound)
                            {
                                EasySwitchNextRun nextRun = new EasySwitchNextRun();
                                nextRun.neuronId = port.NeuronID;
                                nextRun.portId = port.PortId;
                                nextRun.triggerNeuronId = groupId.NeuronId;
                                nextRun.triggerPortId = groupId.PortId.ToString();
                                nextRun.nextStartTime = swtchPortCalValues.DurationActualStartDateTime;
                                nextRun.duration = runningTime;

                                _nextRuns.Add(nextRun);
                            }
						}
                    }
                }

                // Example: members of 600, 900 and 300 s give 1800 s in a series and 900 s
                // otherwise; the total is formatted and stored on port A as a plain Duration.
                string groupDurationTimeSpan = DateTimeHelper.ConvertToSmartServerTime(TimeSpan.FromSeconds(maxDurationLength));
                groupSwitch.PortA.Duration = groupDurationTimeSpan;     // x-day x-hours x-minutes format.
                groupSwitch.PortA.Duration_Type = DurationType.Duration.ToString();
                // Writing the list back saves each member's CurrentDurationCal text along with the
                // new group duration.
                groupSwitch.Group.Groups = portList;
                _repository.FileDataSwitch.Save(groupSwitch);
            }


        }


		/// <summary>
		/// Refreshes the data points.
		/// </summary>
		/// <param name="request">The request.</param>
		public DTODataTableRow_EasySwitch RefreshDataPoints(AjaxRefreshSwitchDataRequest request)
		{
			// Returns the row the repository builds from the switch's output data points.
			return _repository.GetEasySwitchOutPutDataPoints(request);
		}

		/// <summary>
		/// Gets the local storage file data.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void GetLocalStorageFileData(LocalStorageRequest request, LocalStorageResponse response)
		{
			// this method is normally done on package load - slow down when viewing
			if (request.ReturnAllFiles)
			{
				// When all files are returned, the existing list is replaced; otherwise the single
				// file is added to the list the response already holds.
				response.LocalStorageFiles = _repository.FileDataSwitch.GetEasySwitches();
			}
			else
			{
				response.LocalStorageFiles.Add(_repository.FileDataSwitch.Get(request.NeurnonID));
			}
		}

		/// <summary>
		/// Updates the name of the detail change.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void UpdateEasySwitch(SwitchDataUpdateRequest request, SwitchDataUpdateResponse response)
		{

			// Tracks whether anything on the file changed so it is saved once at the end instead
			// of after every field.
			bool fileOnDiskHasChanged = false;
			var switchOnDisk = _repository.FileDataSwitch.Get(request.NeuronId);
			response.TheRequest = request;
			// The combined ID tells the client which row this reply belongs to.
			response.NeuronIdPortId = FormatingHelper.BuildNeuronIdPortId(request.NeuronId, request.PortId.ToString());

			// Dimming is written to the server first and then copied to both the configured and
			// the applied values on file; only port 0 and port 1 are changed, but the flag is set
			// for any port.
			if (request.DimmingChanged)
			{
				EasySwitchPortApplied port = new EasySwitchPortApplied();
				port.RequestAction = SwitchRequestActionType.UpdateDimming;
				port.NeuronID = request.NeuronId;
				port.Port = request.PortId == 0 ? PortSelectionList.A : PortSelectionList.B;
				port.Dimming = request.Dimming;
				_repository.OpenLnsServer.Write(port);
				if (request.PortId == 0)
				{
					switchOnDisk.PortA.Dimming = port.Dimming.ToString();
					switchOnDisk.PortA.Applied.Dimming = switchOnDisk.PortA.Dimming;
				}
				if (request.PortId == 1)
				{
					switchOnDisk.PortB.Dimming = port.Dimming.ToString();
					switchOnDisk.PortB.Applied.Dimming = switchOnDisk.PortB.Dimming;
				}
				fileOnDiskHasChanged = true;
			}

			if (request.DimmingTypeChanged)
			{
				EasySwitchPortApplied port = new EasySwitchPortApplied();
				port.RequestAction = SwitchRequestActionType.UpdateDimmingType;
				port.NeuronID = request.NeuronId;
				port.Port = request.PortId == 0 ? PortSelectionList.A : PortSelectionList.B;
				// The dimming type text is parsed to its enum before writing, so the file stores
				// the enum's name.
				port.DimmingPosition = ConversionHelpers.ParseEnum<DimmingType>(request.DimmingType);
				_repository.OpenLnsServer.Write(port);
				if (request.PortId == 0)
				{
					switchOnDisk.PortA.Dimming_Type = port.DimmingPosition.ToString();
					switchOnDisk.PortA.Applied.Dimming_Type = switchOnDisk.PortA.Dimming_Type;
				}
				if (request.PortId == 1)
				{
					switchOnDisk.PortB.Dimming_Type = port.DimmingPosition.ToString();
					switchOnDisk.PortB.Applied.Dimming_Type = switchOnDisk.PortB.Dimming_Type;
				}
				fileOnDiskHasChanged = true;
			}

			if (request.DeviceDescriptionChanged)
			{
				switchOnDisk.Description = request.DeviceDescription;
				fileOnDiskHasChanged = true;
			}
			if (request.PortDescriptionChanged)
			{
				if (request.PortId == 0)
				{
					switchOnDisk.PortA.Description = request.PortDescription;
				}
				else if (request.PortId == 1)
				{
					switchOnDisk.PortB.Description = request.PortDescription;
				}
				fileOnDiskHasChanged = true;
			}
			if (request.PortZoneChanged)
			{
				if (request.PortId == 0)
				{
					switchOnDisk.PortA.Zone = request.PortZone;
				}
				else if (request.PortId == 1)
				{
					switchOnDisk.PortB.Zone = request.PortZone;
				}
				fileOnDiskHasChanged = true;
			}
			if (request.DeleteChanged)
			{
				switchOnDisk.IsDeleted = request.Delete;
				fileOnDiskHasChanged = true;
			}
			// Current readings are read from the server only for the response and do not mark the
			// file as changed.
			if (request.GetCurrentUpdate)
			{
				EasySwitchPortApplied portReply = _repository.OpenLnsServer.ReadOutDataPoints(request.NeuronId, request.PortId);
				response.PortCurrent = portReply.Current;
				response.BaseCurrent = portReply.CurrentBase;
			}
			if (request.DurationAdjChanged)
			{
				_log.Info("UpdateEasySwitch - Start");
				_log.Info("Request = SwitchPortId: {0}_{1}", request.NeuronId, request.PortId);

				// Pending edits are saved before SwitchManager, which is given the repository,
				// works on this switch; clearing the flag stops the final save from writing this
				// copy back after the adjustment.
				if (fileOnDiskHasChanged)
				{   // need to save this prior to postion change.
					_repository.FileDataSwitch.Save(switchOnDisk);
					fileOnDiskHasChanged = false;
				}

				SwitchIdentification swPortId = new SwitchIdentification(request.NeuronId, request.PortId);
				TimeAdjustmentType adjuster = TimeAdjustmentType.EA_TimeAdj_Nil;
				// Only the exact lowercase words "add" and "subtract" select an adjustment; any
				// other value leaves it at Nil.
				if (request.DurationAdjAdder == "add")
				{
					adjuster = TimeAdjustmentType.EA_TimeAdj_Add;
				}
				else if (request.DurationAdjAdder == "subtract")
				{
					adjuster = TimeAdjustmentType.EA_TimeAdj_Subtract;
				}
				TimeSpan timeAdj = DateTimeHelper.ConvertToTimeSpan(request.DurationAdjTime);

				// The shared sun request is reset to today because the adjustment may depend on
				// sun-event times.
				_repository.SunRiseSetRequest.SetActivationDayAndSetDay();
				SwitchManager swManger = new SwitchManager(_repository);
				swManger.AdjustRuntime(swPortId, adjuster, timeAdj, ref response);
			}
			// Removing the switch deletes its file outright, so edits still pending on this copy
			// are discarded.
			if (request.RemoveSwitch)
			{
				_repository.FileDataSwitch.Delete(request.NeuronId);
			}
			else
			{
				if (fileOnDiskHasChanged)
				{
					_repository.FileDataSwitch.Save(switchOnDisk);
				}
			}

		}

		/// <summary>
		/// Changes to demo mode.
		/// </summary>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void ChangeToDemoMode(bool value)
		{
			// Enabling saves InDemoMode before the repository switches to mock repositories;
			// disabling switches back first and saves afterwards.
			if (value)
			{
				DBTableSystemSettings settings = _repository.FileDataStore.Get();
				settings.InDemoMode = true;
				_repository.FileDataStore.Save(settings);
			}
			_repository.ChangeToMockRepositories(value);
			if (!value)
			{ // Only turn off when going to real system
				DBTableSystemSettings settings = _repository.FileDataStore.Get();
				settings.InDemoMode = false;
				_repository.FileDataStore.Save(settings);
			}
		}

		public bool InDemoMode
		{
			get
			{
				// Reports the repository's live mode, not the flag stored in the settings file.
				return _repository.UsingMockRepositories;
			}
		}

		public bool DisplayMimicPanel
		{
			get
			{
				// Each read loads the settings file again.
				return SettingsGet().DisplayMimicPanel;
			}
		}

		public bool DisplayCreateRemovePanel
		{
			get
			{
				return SettingsGet().DisplayCreateRemovePanel;
			}
		}

		/// <summary>
		/// Pumps the diverter.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <exception cref="EasySwitchException">Response is null [PumpDiverter]</exception>
		public void PumpDiverter(PumpDiverterResponse response)
		{
			// A null response throws before anything is read.
			if (response == null)
			{
				throw new EasySwitchException(ExceptionMessage.EX_0010);
			}

			// Each list starts with a "Not required" option whose value is "-1".
			response.Pumps.Add(new SelectOptionItem("Not required", "-1"));
			response.Diverters.Add(new SelectOptionItem("Not required", "-1"));
			response.Purges.Add(new SelectOptionItem("Not required", "-1"));

			// GetAllEasySwitches also recalculates and saves every group's duration as a side
			// effect.
			var switches = GetAllEasySwitches();
			foreach (var swtch in switches)
			{
				int useage = swtch.PortUseValue;
				if (useage == (int)PortUseType.Pump)
				{   // pump
					response.Pumps.Add(new SelectOptionItem(swtch));
				}
				if (useage == (int)PortUseType.Diverter)
				{   // diverter
					response.Diverters.Add(new SelectOptionItem(swtch));
				}
				if (useage == (int)PortUseType.Purge)
				{   // purge
					response.Purges.Add(new SelectOptionItem(swtch));
				}
			}
		}


		/// <summary>
		/// Neurons the selection list.
		/// </summary>
		public List<DTOKeyValueItem> NeuronSelectionList()
		{
			// Only active switches are offered; each can add up to two entries, one per port, and
			// ports that do not qualify are skipped.
			List<DTOKeyValueItemPortSelection> response = new List<DTOKeyValueItemPortSelection>();
			var easySwitches = _repository.FileDataSwitch.GetActiveEasySwitches();
			foreach (var swtch in easySwitches)
			{
				var resultA = NeuronSelectionListPort(swtch.NeuronID, 0, swtch.PortA);
				if (resultA != null)
				{
					response.Add(resultA);
				}
				var resultB = NeuronSelectionListPort(swtch.NeuronID, 1, swtch.PortB);
				if (resultB != null)
				{
					response.Add(resultB);
				}
			}
			// Sorted by Value, the display text, then returned as the base item type.
			return response.OrderBy(o => o.Value).ToList<DTOKeyValueItem>();
		}


		/// <summary>
		/// Neurons the selection list port.
		/// </summary>
		/// <param name="neuronId">The neuron identifier.</param>
		/// <param name="portId">The port identifier.</param>
		/// <param name="easyPortOnDisk">The easy port on disk.</param>
		public DTOKeyValueItemPortSelection NeuronSelectionListPort(string neuronId, int portId, DBTableEasyPort easyPortOnDisk)
		{
			int hasUse = 0;
			// A UseValue that is not a number gives null, as do uses not listed below.
			if (Int32.TryParse(easyPortOnDisk.UseValue, out hasUse))
			{
				PortUseType usage = (PortUseType)hasUse;
				if (usage == PortUseType.Irrigation ||
					usage == PortUseType.Lighting ||
					usage == PortUseType.Pump ||
					usage == PortUseType.Group ||
					usage == PortUseType.Purge)
				{

					bool isGroupPort = usage == PortUseType.Group;
					// A group is only offered on port 0; a group use on port B gives null.
					if (isGroupPort && portId > 0)
					{
						// possible corruption issue - data on axon switch file.
						return null;
					}

					var result = EasySwitchHelper.BuildSelectionKeyDescription(neuronId, portId, easyPortOnDisk.Description, isGroupPort);
					DTOKeyValueItemPortSelection portData = new DTOKeyValueItemPortSelection(result.Key, result.Value)
					{
						PortDimming = easyPortOnDisk.Dimming,
						PortDimmingType = Convert.ToString((int)ConversionHelpers.ParseEnum<DimmingType>(easyPortOnDisk.Dimming_Type)),
						PortDuration = easyPortOnDisk.Duration,
                        CyclingIsOn = ConversionHelpers.ParseEnum<SwitchState>(easyPortOnDisk.Cycle) == SwitchState.EA_Activity_On,
                        CyclingOn = easyPortOnDisk.Cycle_ON,
						CyclingOff = easyPortOnDisk.Cycle_OFF,
						DurationType = easyPortOnDisk.Duration_Type
                    };
					// A null base time is passed, so the turn-off time is worked out by the helper
					// on its own.
					DateTime turnOffAtTime = DateTimeHelper.ConvertEndAtThisTime(easyPortOnDisk.Duration_TurnOffAt, null);
					portData.TurnOffAt = DateTimeHelper.GetDateTimeDisplay(turnOffAtTime);

					portData.SunEventDuration = easyPortOnDisk.SunEvent_Duration;
					portData.SunEventDurationType = easyPortOnDisk.SunEvent_DurationType;
					portData.SunEventType = easyPortOnDisk.SunEvent_Type;

					// The applied run times are tick counts; their difference gives the last run's
					// length, and the turn-on time is shown converted from UTC to local.
					DateTime turnedOn = new DateTime(Convert.ToInt64(easyPortOnDisk.Applied.RunTimeTurnOn));
					DateTime turnedOff = new DateTime(Convert.ToInt64(easyPortOnDisk.Applied.RunTimeTurnOff));
					string durationCal = DateTimeHelper.GetPlainEnglishTimePhrase(turnedOff.Subtract(turnedOn));
					string run = DateTimeHelper.GetDateDisplayUtcToLocal(turnedOn);
					portData.LastOnRunFor = FormatingHelper.LastOnRunForFormat(run, durationCal);
					return portData;
				}

			}
			return null;
		}


		/// <summary>
		/// Saves the schedule.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		/// <param name="replacesScheduleTaskId">The schedule that an update replaces, deleted only once the update is valid.</param>
		public void ScheduleSave(ScheduleNewRequest request, ScheduleNewResponse response, string replacesScheduleTaskId = null)
		{

			// In demo mode the response reports Saved without storing anything unless the request
			// overrides demo mode.
			if (this.InDemoMode && !request.OverrideDemoMode)
			{
				response.Saved = true;
				_log.Warn("When in demo-mode, schedule will not be saved to the windows task manager.");
				return;
			}

			var factory = new DBTableScheduleTaskFactory();
			DBTableScheduleTask scheduleTask = factory.Map(request.dtoScheduleNew);
			// Only the exact text "update" marks an update, which the validator is told about.
			bool isUpdate = request.dtoScheduleNew.SaveAction == "update";

            string startTime = "";
            string endTime = "";
            if (scheduleTask.ScheduleTaskData != null)
            {
                DBTableScheduleTaskData taskData = scheduleTask.ScheduleTaskData;
                // Sun-started tasks get their start time from a clone reset to today, so the
                // shared request is left unchanged.
                if (taskData.StartCalculation == (int)ScheduleStartType.SunEvent)
                {   // using sun to start this task.
                    SunRiseSetRequest clonedSunRiseSetRequest = _repository.SunRiseSetRequest.Clone();
                    clonedSunRiseSetRequest.SetActivationDayAndSetDay();
                    SunEventType sunEvent = (SunEventType)taskData.StartSunEvent;
                    SunEventDurationType eventDurationType = (SunEventDurationType)taskData.StartSunEventAction;
                    TimeSpan duration = DateTimeHelper.ConvertToTimeSpanHourMinuets(taskData.StartSunEventDuration);

                    DBTableEasySwitchFactory easySwitchFactory = new DBTableEasySwitchFactory();
                    easySwitchFactory.CalculateSolarRunTime(clonedSunRiseSetRequest, sunEvent, eventDurationType, duration);
                    DateTime startOnDate = taskData.StartOn;
                    // A StartOn before the year 2000 counts as unset and takes the whole computed
                    // date and time; otherwise its date is kept and only the time of day is
                    // replaced, for example the 3rd at 00:00 with a computed 06:42 becomes the 3rd
                    // at 06:42.
                    if (startOnDate < DateTime.Parse("01/01/2000"))
                    {
                        taskData.StartOn = clonedSunRiseSetRequest.ActualEndDateTime;
                    }
                    else
                    {
                        taskData.StartOn = startOnDate.Date + clonedSunRiseSetRequest.ActualEndDateTime.TimeOfDay;
                    }
                }
                // These values are only used in the log line below.
                startTime = taskData.StartOn.ToShortTimeString();
                endTime = taskData.TurnOffAt;
            }
            _log.Info("EAWebsiteApplication - ScheduleSave: isUpdate {0}, StartOn {1}, TurnOffAt {2}", isUpdate, startTime, endTime);
            ValidateSchedule validSchedule = new ValidateSchedule(scheduleTask.ScheduleTaskData);
			validSchedule.isUpdate = isUpdate;
			// Broken rules are joined into one error, Saved is false and nothing is stored or
			// deleted.
			validSchedule.Validate();
			if (validSchedule.RulesBroken.HasBrokenRules)
			{
                string validationErrors = validSchedule.RulesBroken.StringOfRules();
                response.Errors.Add(validationErrors);
                _log.Error(validationErrors);
				response.Saved = false;
				return;
			}

			// The replaced task is deleted only after validation has passed, just before the new
			// one is saved.
			if (replacesScheduleTaskId != null)
			{
				_repository.ScheduleStore.Delete(replacesScheduleTaskId);
			}
			_repository.ScheduleStore.Save(scheduleTask, response);

			// recalculate the group durations.
			ReCalculateGroupsDuration(null);
		}


		/// <summary>
		/// Updates the task.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void UpdateSchedule(ScheduleNewRequest request, ScheduleNewResponse response)
		{
			if (this.InDemoMode && !request.OverrideDemoMode)
			{
				response.Saved = true;
				_log.Warn("When in demo-mode, schedule will not be saved to the windows task manager.");
				return;
			}
			// The task being replaced must exist; otherwise an error is returned and nothing is
			// saved or deleted.
			var schedule = _repository.ScheduleStore.Get(request.ScheduleTaskId);    // the schedule before the update - isSchedule exist
			if (schedule == null)
			{
				response.AddError("Schedule was not found.");
				response.Saved = false;
				return;
			}

			// ScheduleSave validates the new task and only then deletes the old one by this ID.
			ScheduleSave(request, response, request.ScheduleTaskId);
		}


		/// <summary>
		/// Schedules the port selection list.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void SchedulePortSelectionList(PortSelectionRequest request, PortSelectionResponse response)
		{
			// The shared sun request is set to today because the display mapping uses it for
			// sun-based times.
			_repository.SunRiseSetRequest.SetActivationDayAndSetDay();
			_log.Debug("Extracting schedules from 'schedule task manager'.");
			if (request.ShowAll)
			{
				var scheduleTasks = _repository.ScheduleStore.GetAll();
                var easySwitches = _repository.FileDataSwitch.GetEasySwitches();
                var factory = new DBTableScheduleTaskFactory();
                factory.Map(response, _repository.SunRiseSetRequest, ScheduleDisplayOccurence.Combined, scheduleTasks, easySwitches);

                // A positive day count trims the list to entries up to midnight at the start of
                // that day; for example 7 days on the 10th keeps entries up to the 17th at 00:00.
                int showNextOnsNumberOfDays = _repository.FileDataStore.Get().Schedule_AllPorts_Days;
                if (showNextOnsNumberOfDays > 0)
                {
                    var maxForwardDays = DateTime.Today.AddDays(showNextOnsNumberOfDays);
                    response.ScheduleDayList = response.ScheduleDayList.Where(w => w.ScheduledDateTime <= maxForwardDays).ToList();
                }
			}
			else if (!string.IsNullOrWhiteSpace(request.OptionValue))
            { 
				// The option value carries a neuron ID and port, which select that port's tasks
				// and that switch's file.
				string[] neuronportId = EasySwitchHelper.ExtractNeronIdPortId(request.OptionValue);
				var scheduleTasks = _repository.ScheduleStore.Find(neuronportId[0], neuronportId[1]);
				List<DBTableEasySwitch> easySwitches = new List<DBTableEasySwitch>();
				easySwitches.Add(_repository.FileDataSwitch.Get(neuronportId[0]));
				var factory = new DBTableScheduleTaskFactory();
                factory.Map(response, _repository.SunRiseSetRequest, request.ScheduleToDisplay, scheduleTasks, easySwitches);
			}
		}

        /// <summary>
        /// Schedules the port action.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        public void SchedulePortAction(PortSelectionActionRequest request, PortSelectionActionResponse response)
		{
			if (request.Action == PortSelectionActionType.NoAction)
			{
				return;
			}
			_repository.SunRiseSetRequest.SetActivationDayAndSetDay();
			// Both SaveSingle and Update go through saveSingle; the separate checks match at most
			// one action.
			if (request.Action == PortSelectionActionType.SaveSingle)
			{
				saveSingle(request, response);
			}

			if (request.Action == PortSelectionActionType.Update)
			{
                saveSingle(request, response);
            }

            if (request.Action == PortSelectionActionType.DeleteSingle)
			{   
                deleteSingle(request, response);
            }
            if (request.Action == PortSelectionActionType.DeleteFuture)
			{
                deleteFuture(request, response);
			}

            if (request.Action == PortSelectionActionType.DeletePortAll)
			{
                deleteAllPortSchedules(request, response);
			}
		}


        /// <summary>
        /// Saves the single.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        /// <exception cref="System.Exception">Schedule task was not found.</exception>
        private void saveSingle(PortSelectionActionRequest request, PortSelectionActionResponse response)
        { 
			// Unlike deleteSingle, a missing task throws here.
			var scheduleTask = _repository.ScheduleStore.Get(request.ScheduleTaskId);
			if (scheduleTask == null)
            {
                throw new Exception(string.Format("Schedule task was not found.  ScheduleName = {0}", request.ScheduleTaskId));
            }

            // The occurrence on the selected date is removed first, which may trim or split the
            // stored task; the copy read above keeps the original dates.
            deleteSingle(request, response);

            scheduleTask.UpdateSettingsOnly(request.SaveData);
            // A new task ID makes the edited copy a separate task, saved alongside what is left of
            // the original.
            scheduleTask.ResetScheduleTaskId();
            _repository.ScheduleStore.Save(scheduleTask, response);          
        }


        /// <summary>
        /// Deletes the withsingle whens withprevious typr.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        private void deleteSingle(PortSelectionActionRequest request, PortSelectionActionResponse response)
		{
			_log.Debug("Deleting scheduleID: {0}", request.ScheduleTaskId);
			var scheduleTask = _repository.ScheduleStore.Get(request.ScheduleTaskId);

			// A missing task is reported on the response without throwing.
			if (scheduleTask == null)  {
				response.AddError("Schedule was not found.");
				response.Saved = false;
				return;
			}
			// A one-time task has only one occurrence, so the whole task is deleted.
			if (scheduleTask.ScheduleTaskData.OneTime)
			{
				// easy one to handle
				_log.Debug("OneTime delete");
				_repository.ScheduleStore.Delete(request.ScheduleTaskId);
				return;
			}
			_log.Debug("Multiple entries delete - find and split as reequired.");

			var taskData = scheduleTask.ScheduleTaskData;
			var selectedDate = request.SelectedDate.Date;
			List<DBTableScheduleTask> scheduleTasks = new List<DBTableScheduleTask>();
			scheduleTasks.Add(scheduleTask);

            // The task's occurrences are expanded to find the last one before the selected date
            // and the first one after it.
            var previousDates = new DBTableScheduleTaskFactory().Map(_repository.SunRiseSetRequest, ScheduleDisplayOccurence.Combined, scheduleTasks, null);
            DTOScheduleDay previousOne = previousDates.Where(w => w.ScheduledDateTime.Date < selectedDate).OrderByDescending(o => o.ScheduledDateTime).FirstOrDefault();
            DTOScheduleDay followingOne = previousDates.Where(w => w.ScheduledDateTime.Date > selectedDate).FirstOrDefault();
            ScheduleEndType endTypeOld = (ScheduleEndType)scheduleTask.ScheduleTaskData.EndDateSelected;


            // Example for a daily task from the 1st to the 10th: deleting the 1st moves the start
            // to the 2nd, the 5th splits it into 1st–4th and 6th–10th, and the 10th ends it on the
            // 9th.
            if (taskData.StartOn.Date.CompareTo(selectedDate) == 0 && taskData.EndOnThisDate.Date.CompareTo(selectedDate) > 0 && followingOne != null)
			{
				// delete to start of next occurnance
				taskData.StartOn = followingOne.ScheduledDateTime;
				_repository.ScheduleStore.Save(scheduleTask, response);
			}
			else if (taskData.StartOn.Date.CompareTo(selectedDate) < 0 && taskData.EndOnThisDate.Date.CompareTo(selectedDate) > 0)
			{
				// split series - middle delete - need to split the task. trim earlier, create new for later
				DateTime endOnNow = scheduleTask.ScheduleTaskData.EndOnThisDate;
				// For tasks with no end date or ending after a number of occurrences, the later
				// part ends on the last generated occurrence instead of the stored end date.
				if (endTypeOld == ScheduleEndType.NoEndDate || endTypeOld == ScheduleEndType.EndAfterNumberOccurences)
				{
					endOnNow = previousDates[previousDates.Count - 1].ScheduledDateTime;
				}

                // The same object is saved twice: first trimmed to end at the previous occurrence,
                // then changed to start at the following one with a new ID, so the first save must
                // happen before these changes.
                scheduleTask.ScheduleTaskData.EndDateSelected = (int)ScheduleEndType.EndOnThisDate;
				scheduleTask.ScheduleTaskData.EndOnThisDate = previousOne.ScheduledDateTime;
				_repository.ScheduleStore.Save(scheduleTask, response);

				scheduleTask.ScheduleTaskData.StartOn = followingOne.ScheduledDateTime;
				scheduleTask.ScheduleTaskData.EndDateSelected = (int)endTypeOld;
				scheduleTask.ScheduleTaskData.EndOnThisDate = endOnNow;
				scheduleTask.ResetScheduleTaskId();
				_repository.ScheduleStore.Save(scheduleTask, response);

			}
			else if (taskData.StartOn.Date.CompareTo(selectedDate) < 0 && taskData.EndOnThisDate.Date.CompareTo(selectedDate) == 0)
			{
				// delete to end of last occurance
				taskData.EndDateSelected = (int)ScheduleEndType.EndOnThisDate;
				taskData.EndOnThisDate = previousOne.ScheduledDateTime;
				_repository.ScheduleStore.Save(scheduleTask, response);
			}
			else
			{
				// odd requst - only occurence - require different action (delete all)
				_repository.ScheduleStore.Delete(request.ScheduleTaskId);
			}

		}


		/// <summary>
		/// Deletes the withfuture when withselected date as current typr.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		private void deleteFuture(PortSelectionActionRequest request, PortSelectionActionResponse response)
		{
			var selectedDate = request.SelectedDate.Date;
			var scheduleTask = _repository.ScheduleStore.Get(request.ScheduleTaskId);
			var taskData = scheduleTask.ScheduleTaskData;

			// Negative, zero or positive results compare the task's start and end dates with the
			// selected date.
			int startSelectedDateCompare = taskData.StartOn.Date.CompareTo(selectedDate);
			int endSelectedDateCompare = taskData.EndOnThisDate.Date.CompareTo(selectedDate);

			// A task running from on or before the selected date to after it is cut to end on the
			// selected date, with its time of day.
			if (startSelectedDateCompare <= 0 && endSelectedDateCompare > 0)
			{
				taskData.EndOnThisDate = request.SelectedDate;
				taskData.EndDateSelected = (int)ScheduleEndType.EndOnThisDate;
				_repository.ScheduleStore.Save(scheduleTask, response);
				return;
			}
			if (startSelectedDateCompare < 0 && endSelectedDateCompare == 0)
			{
				taskData.EndOnThisDate = request.SelectedDate;
				taskData.EndDateSelected = (int)ScheduleEndType.EndOnThisDate;
				_repository.ScheduleStore.Save(scheduleTask, response);
				return;
			}

			// A task starting and ending after the selected date is deleted by its task name;
			// other combinations leave the task unchanged.
			if (startSelectedDateCompare > 0 && endSelectedDateCompare > 0)
			{
				_repository.ScheduleStore.Delete(scheduleTask.TaskName());
			}
		}

		/// <summary>
		/// Schedules the remove.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		private void deleteAllPortSchedules(PortSelectionActionRequest request, PortSelectionActionResponse response)
		{
			// Here the task ID field carries a combined neuron and port value, and every schedule
			// for that port is deleted.
			string[] neuronportId = EasySwitchHelper.ExtractNeronIdPortId(request.ScheduleTaskId);
			_repository.ScheduleStore.Delete(neuronportId[0], neuronportId[1]);
			response.ActionCompleted = true;
		}


		/// <summary>
		/// Schedules the port selection list by date.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void SchedulePortSelectionByDate(PortSelectionByDateRequest request, PortSelectionByDateResponse response)
		{
			// Sets the shared sun request to today because the mapping below uses it.
			_repository.SunRiseSetRequest.SetActivationDayAndSetDay();
			var scheduleTasks = _repository.ScheduleStore.GetAll();
			// With no tasks, or no mapped entries, the response is left as it was.
			if (scheduleTasks.Count < 1)
			{
				return;
			}

            var easySwitches = _repository.FileDataSwitch.GetEasySwitches();
            var factory = new DBTableScheduleTaskFactory();
            var responseFormated = factory.Map(_repository.SunRiseSetRequest, ScheduleDisplayOccurence.Combined, scheduleTasks, easySwitches);
            if (responseFormated.Count < 1)
            {
                return;
            }

			DateTime selectedDay = request.SelectedDay.Date;
			// Without UseExactTime only the date is used, so the whole selected day counts.
			if (request.UseExactTime)
			{
				selectedDay = request.SelectedDay;
			}

            // Next-ons keep the first entry per TaskId, in the order Map returns them, at or after
            // selectedDay; otherwise every entry on that date is returned.
            if (request.ListNextOnsOnly)
            {
                response.ScheduleDayList = responseFormated.Where(w => w.ScheduledDateTime >= selectedDay)
                    .GroupBy(g => g.TaskId).Select(s => s.First()).ToList();
            }
            else
            {
                response.ScheduleDayList = responseFormated.Where(w => w.ScheduledDateTime.Date == selectedDay).ToList();
            }



        }

        /// <summary>
        /// Next runs from this exact moment; grouping by display name keeps the earliest per name,
        /// so tasks sharing a display name give a single entry.
        /// </summary>
        private List<DTOScheduleDay> getNextOnList(DateTime checkFromDate) {
            PortSelectionByDateRequest req = new PortSelectionByDateRequest();
            req.SelectedDay = checkFromDate;
            req.ListNextOnsOnly = true;
            req.UseExactTime = true;  // select from current time.
            PortSelectionByDateResponse tsResponse = new PortSelectionByDateResponse();
            SchedulePortSelectionByDate(req, tsResponse);
            return tsResponse.ScheduleDayList
                .GroupBy(x=>x.TaskNameDisplay, (key, g)=>g.OrderBy(e=>e.ScheduledDateTime).First())
                .ToList();
        }



		/// <summary>
		/// Saves the grid settings.
		/// </summary>
		/// <param name="jsonData">The json data.</param>
		public void SaveGridSettings(object jsonData)
		{
			// Only a string containing "order" is saved; a null or non-string value throws inside
			// the try, is logged and nothing is saved.
			bool saveGridSettings = false; // assume we don't save when it is empty.
			try
			{
				if (((String)jsonData).Contains("order"))
				{
					saveGridSettings = true;
				}
			}
			catch (Exception e)
			{
				_log.Error("Error: SaveGridSettings " + e.Message);
			}
			if (saveGridSettings)
			{
				DBTableGridSettings dataRequest = new DBTableGridSettings();
				dataRequest.DataTablesState = jsonData;
				_repository.FileDataStore.SaveGridSettings(dataRequest);
			}
		}

		/// <summary>
		/// Backs up the grid settings.
		/// </summary>
		public void BackupGridSettings()
		{
			_repository.FileDataStore.BackupGridSettings();
		}

		/// <summary>
		/// Loads the grid settings.
		/// </summary>
		public Object LoadGridSettings()
		{
			// At most two reads; a one-second wait follows each failed read, including the last,
			// and "" is returned when both fail.
			bool gridSettingsFound = false;
			var retries = 0;
			DBTableGridSettings gridSettings = new DBTableGridSettings();
			do
			{
				retries++;
				try
				{
					gridSettings = _repository.FileDataStore.GetGridSettings();
					if (gridSettings != null && gridSettings.DataTablesState != null && ((String)(gridSettings.DataTablesState)).Contains("order"))
					{
						gridSettingsFound = true;
					}
				}
				catch (Exception e)
				{
					_log.Error("Error: LoadGridSettings " + e.Message);
				}
				if (!gridSettingsFound)
				{
					Thread.Sleep(1000); // wait for disk
				}
			} while (!gridSettingsFound && retries < 2); // retry once

			// if still not found - return an empty state.
			if (gridSettingsFound)
			{
				return gridSettings.DataTablesState;
			}
			else
			{
				return "";
			}
		}


		/// <summary>
		/// Updates the run time display.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <param name="runTimeTurnOn">The run time turn on.</param>
		/// <param name="runTimeTurnOff">The run time turn off.</param>
		private void updateRunTimeDisplay(TurnSwitchResponse response, string runTimeTurnOn, string runTimeTurnOff)
		{
			// The run times are tick counts; both are shown converted from UTC to local, and their
			// difference gives the run length.
			response.LastTurnedOn = new DateTime(Convert.ToInt64(runTimeTurnOn));
			response.LastRunOn = new DateTime(Convert.ToInt64(runTimeTurnOff));
			response.LastTurnedOnDisplay = DateTimeHelper.GetDateDisplayUtcToLocal(response.LastTurnedOn);
			response.LastRunOnDisplay = DateTimeHelper.GetDateDisplayUtcToLocal(response.LastRunOn);

			response.ActualDuration = DateTimeHelper.GetPlainEnglishTimePhrase(response.LastRunOn.Subtract(response.LastTurnedOn));
			response.LastOnRunForDisplay = FormatingHelper.LastOnRunForFormat(response.LastTurnedOnDisplay, response.ActualDuration);
		}


		/// <summary>
		/// Emergencies the shut down all switches.
		/// </summary>
		public void EmergencyShutDownAllSwitches()
		{
			// Delegates the emergency shut-off of every switch to the repository.
			_repository.EmergencyShutOff();
		}


        /// <summary>
        /// Activities the log file.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        public void ActivityLogFile(ActivityLogRequest request, ActivityLogResponse response)
        {
            // The repository fills the response with the activity log the request asks for.
            _repository.LogFiles.GetActivtyLog(request, response);
        }

		/// <summary>
		/// Groups the availble switches.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		/// <exception cref="System.ArgumentNullException">response;missing argument 'response' is a mandatory requirement.</exception>
		/// <exception cref="System.NullReferenceException">The group/sequence file could not be found.</exception>
        public void GroupList(GroupListRequest request, GroupListResponse response)
		{
			bool isEasySwitch = true;

			if (response == null)
			{
				throw new ArgumentNullException("response", "missing argument 'response' is a mandatory requirement.");
			}

			if (request == null)
			{
				throw new ArgumentNullException("request", "missing argument 'request' is a mandatory requirement.");
			}
			int port = 0;
			List<DBTableEasySwitch> fileSwitches = new List<DBTableEasySwitch>();
			// A blank GroupId lists every group and uses the same rows for member lookup;
			// otherwise only that group is listed, a missing file throws, and all switches are
			// mapped for lookup.
			if (string.IsNullOrWhiteSpace(request.GroupId))
			{
				isEasySwitch = false;
				fileSwitches = _repository.FileDataSwitch.GetEasySwitches();
			}
			else
			{
				isEasySwitch = true;
				var swtch = _repository.FileDataSwitch.Get(request.GroupId);
				if (swtch == null)
				{
					throw new NullReferenceException(string.Format("Could not find the group/sequence file '{0}' in the system directory.", request.GroupId));
				}
				fileSwitches.Add(swtch);
				response.GroupId = request.GroupId;
				response.RowId = request.RowId;
			}

			var factory = new DBTableEasySwitchFactory();
			var groupSwitchList = factory.Map_To_DtoDataTableRowEasySwitches(_repository.SunRiseSetRequest, fileSwitches);
			List<DTODataTableRow_EasySwitch> portList;
			if (isEasySwitch)
			{
				var otherSwitchList = _repository.FileDataSwitch.GetEasySwitches();
				portList = factory.Map_To_DtoDataTableRowEasySwitches(_repository.SunRiseSetRequest, otherSwitchList);
			}
			else
			{
				portList = groupSwitchList;
			}

            // fix for group containers blank to run
			foreach (var swtch in groupSwitchList)
			{
				// Groups are written to both ports (see GroupSave), so only port 0 rows are taken
				// to avoid listing each group twice.
				if (swtch.PortUseValue == (int)PortUseType.Group && swtch.PortId == port)
				{
					DTOGroupItem item = new DTOGroupItem();
					try
					{
						item.Action = CrudType.Update;
						item.Functionality = ConversionHelpers.ParseEnum<GroupFunctionalityType>(swtch.GroupFunctionality);
						item.Restriction = ConversionHelpers.ParseEnum<GroupRestrictionType>(swtch.GroupRestriction);
						item.GroupId = swtch.NeuronID;
						item.GroupName = swtch.PortDescription;
						// Each member takes its device's current duration text as its default; a
						// member whose device is gone is logged but kept in the list.
						item.PortList = _repository.ValidateGroupListSequence(swtch.PortSelectionList);
						foreach (var portItem in item.PortList)
						{
							var device = portList.Where(w => w.NeuronID.Equals(portItem.NeuronID) && w.PortId.Equals(int.Parse(portItem.PortId))).FirstOrDefault();
							if (device == null)
							{
								_log.Error("Error: EAWebsiteApplication.GroupList : Group " + item.GroupId + " is missing switch " + portItem.NeuronID + " port " + portItem.PortId);
							}
							else
							{
								portItem.DefaultDuration = device.CurrentDurationCal;
							}

							if (portItem.UseDefaultDuration)
							{
								portItem.CurrentDurationCal = portItem.DefaultDuration;
							}
						}
						response.GroupList.Add(item);
					}
					catch (Exception e)
					{
						// An error before the group is added means that group is left out; the
						// rest are still listed.
						_log.Error("Error: EAWebsiteApplication.GroupList " + e.Message);
					}
				}

			}
			// Groups are returned sorted by name.
			response.GroupList = response.GroupList.OrderBy(o => o.GroupName).ToList();
		}

		/// <summary>
		/// Groups the save.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
        public void GroupSave(GroupNewRequest request, GroupNewResponse response)
		{
			PortUseType usage = PortUseType.Group;
			var groupItem = request.Item;
			var fileData = new DBTableEasySwitch();
			fileData.Description = string.Format("{0} - {1}", groupItem.FunctionalityBriefDisplay, groupItem.RestrictionDisplay);
			fileData.StatusValue = "Active";
			// A new GUID becomes the group's neuron ID; port A and port B then get the same use,
			// description and status.
			fileData.NeuronID = GuidHelper.GuidString(); // Must do this prior to the next line - where we generate run time based upon open lns boot.
			DBTableEasyPort portAport = fileData.PortA;
			portAport.Use = usage.ToString();
			portAport.UseValue = Convert.ToString((int)usage);
			portAport.Description = groupItem.GroupName;
			portAport.Status = "active";
			DBTableEasyPort portBport = fileData.PortB;
			portBport.Use = portAport.Use;
			portBport.UseValue = portAport.UseValue;
			portBport.Description = portAport.Description;
			portBport.Status = portAport.Status;
			fileData.Group.Functionality = groupItem.Functionality.ToString();
			fileData.Group.Restriction = groupItem.Restriction.ToString();
			// The member list is checked by the repository before it is stored.
			fileData.Group.Groups = _repository.ValidateGroupListSequence(groupItem.PortList);
			if (fileData.Group.HasGroups)
			{
				// fix for duration older issue.
				foreach (var item in fileData.Group.Groups)
				{
					// A sun-event override without a sun-event type falls back to the default
					// duration, since UpdateGroupDuration cannot parse an empty type.
					if (!item.UseDefaultDuration && item.Duration_Type == "SunEvent" && string.IsNullOrEmpty(item.SunEvent_Type))
					{
						item.UseDefaultDuration = true;
					}
				}

			}
			// Saved before recalculating so the new group is included.
			_repository.FileDataSwitch.Save(fileData);

			// reaclulculate the group durations - will seriev not calculate new group - exit.
			ReCalculateGroupsDuration(null);

			response.ActionCompleted = true;
			// Returns the generated ID so the client can address the new group.
			response.GroupId = fileData.NeuronID;
		}

		/// <summary>
		/// Groups the port selection list.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		/// <exception cref="System.ArgumentNullException">A mandatory argument is missing.</exception>
        public void GroupPortSelectionList(GroupPortSelectionRequest request, GroupPortSelectionResponse response)
        {
            // Either argument null throws before any file is read.
            if (response == null)
            {
                throw new ArgumentNullException("response", "missing argument 'response' is a mandatory requirement.");
            }

            if (request == null)
            {
                throw new ArgumentNullException("request", "missing argument 'request' is a mandatory requirement.");
            }

            int port = 0;
            var fileSwitches = _repository.FileDataSwitch.GetEasySwitches();
            var factory = new DBTableEasySwitchFactory();
            var dataRows = factory.Map_To_DtoDataTableRowEasySwitches(_repository.SunRiseSetRequest, fileSwitches);
            foreach (var swtch in dataRows)
            {
                if (!swtch.IsDeleted)
                {
                    PortUseType usage = (PortUseType)swtch.PortUseValue;
                    GroupFunctionalityType functionality = GroupFunctionalityType.NotSet;
                    // Groups on port 0 may become members unless they are series
                    // (SeriesOfSequentialSteps); irrigation and lighting ports always qualify.
                    bool canBeInGroup = usage == PortUseType.Group && swtch.PortId == port;
                    bool isGroupThatHasGroups = false;
                    if (canBeInGroup)
                    {
                        try
                        {
                            if (Enum.TryParse(swtch.GroupFunctionality, out functionality) && functionality == GroupFunctionalityType.SeriesOfSequentialSteps)
                            {
                                isGroupThatHasGroups = true;
                            }
                        } 
                        catch (Exception e)
                        {
                            _log.Error("Error in GroupPortSelectionList NeuronID: {0}, Error: {1}", swtch.NeuronID, e.Message);
                        }
                    }
                    // We should be able to create a group series in a catalogue group series
                    if ((usage == PortUseType.Irrigation || usage == PortUseType.Lighting || (canBeInGroup && !isGroupThatHasGroups)))
                    {   // dont allow goups within groups.  - previousGroupId setting removes the current group from the list
                        DBTableGroupItem portItem = new DBTableGroupItem();
                        portItem.NeuronID = swtch.NeuronID;
                        portItem.PortId = swtch.PortId.ToString();
                        portItem.ESDescription = swtch.ESDescription;
                        portItem.PortName = swtch.PortName;
                        portItem.PortUse = swtch.PortUse;
                        portItem.PortUseValue = swtch.PortUseValue;
                        // Group members are flagged so UpdateGroupDuration recalculates them as
                        // nested groups.
                        portItem.IsGroupItem = canBeInGroup;
                        portItem.PortZone = swtch.PortZone;
                        // Without a port description the text falls back to "ID / port name".
                        if (String.IsNullOrEmpty(swtch.PortDescription))
                        {
                            portItem.PortDescription = swtch.NeuronID + " / " + swtch.PortName;
                        }
                        else
                        {
                            portItem.PortDescription = swtch.PortDescription;
                        }
						// New members start on their default duration, shown as both default and
						// current text.
						portItem.UseDefaultDuration = true;
						portItem.DefaultDuration = swtch.CurrentDurationCal;
						portItem.CurrentDurationCal = swtch.CurrentDurationCal;
						response.PortSelectionList.Add(portItem);
                    }
                }
            }

			this.groupSeriesOrderColumn(request, response);
		}

		/// <summary>
		/// Groups the delete.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
        public void GroupDelete(GroupNewRequest request, GroupNewResponse response)
		{
			// Only the group's file is deleted; schedules are left as they are and no
			// recalculation runs.
			_repository.FileDataSwitch.Delete(request.Item.GroupId);
			response.ActionCompleted = true;
		}

		/// <summary>
		/// Groups the update.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
        public void GroupUpdate(GroupNewRequest request, GroupNewResponse response)
		{
			var groupItem = request.Item;

			// The member list is replaced; Functionality and Restriction on file are not changed
			// here.
			var fileData = _repository.FileDataSwitch.Get(groupItem.GroupId);
			fileData.Group.Groups = _repository.ValidateGroupListSequence(groupItem.PortList);
			foreach (var item in fileData.Group.Groups)
			{
				// Members created in the browser or with no ID get a new GUID and lose their
				// client-side flag.
				if (item.ClientSideUniqueID || string.IsNullOrWhiteSpace(item.UniqueID))
				{
					item.ClientSideUniqueID = false;
					item.UniqueID = GuidHelper.GuidString();
				}
				// fix for duration older issue.
				if (!item.UseDefaultDuration && item.Duration_Type == "SunEvent" && string.IsNullOrEmpty(item.SunEvent_Type))
				{
					item.UseDefaultDuration = true;
				}
			}

			// Both ports take the new name; the description is only set when blank.
			fileData.PortA.Description = groupItem.GroupName;
			fileData.PortB.Description = groupItem.GroupName;
			if (string.IsNullOrWhiteSpace(fileData.Description)) {
				fileData.Description = string.Format("{0} - {1}", groupItem.FunctionalityBriefDisplay, groupItem.RestrictionDisplay);
			}
			// Saved before recalculating so the new member list is used.
			_repository.FileDataSwitch.Save(fileData);

			// reaclulculate the group durations - will seriev not calculate new group - exit.
			ReCalculateGroupsDuration(null);

			response.ActionCompleted = true;
		}


		/// <summary>
		/// Bands the time list.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void BandtimeList(BandtimeRequest request, BandtimeResponse response)
		{
			var factory = new DBTableBandTimeFactory();
			var fileSettings = _repository.FileDataStore.Get();
			// Maps the band times from settings into the response list.
			factory.Map(fileSettings, response.BandtimeList);
			if (response.HasBandtimeList)
			{
				DTOBandTime nextBandTime = null;
				// Finds the item with the earliest NextStarts, skipping items without one.
				foreach (var item in response.BandtimeList)
				{
					if (item.NextStarts == null)
					{
						continue;
					}
					if (nextBandTime != null)
					{
						if (nextBandTime.NextStarts > item.NextStarts)
						{
							nextBandTime = item;
						}
					}
					else
					{
						nextBandTime = item;
					}
				}
				if (nextBandTime != null)
				{
                    // If that earliest start is already past it is the active band time, otherwise
                    // the next one; for example with now 10:00, a start at 09:00 is active and one
                    // at 11:00 is next.
                    if (nextBandTime.NextStarts != null && nextBandTime.NextStarts < DateTime.Now)
                    {
                        response.ActiveBandtime = nextBandTime;
                    }
                    else
                    {
                        response.NextBandtime = nextBandTime;
                    }
                }
            }
		}

		/// <summary>
		/// Bands the time action.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void BandtimeAction(BandtimeActionRequest request, BandtimeActionResponse response)
		{
			var factory = new DBTableBandTimeFactory();
			var fileSettings = _repository.FileDataStore.Get();
			// Delete removes by key and any other action maps the item into settings; settings are
			// saved in both cases.
			if (request.Item.Crud == CrudType.Delete)
			{
				factory.Remove(fileSettings, request.Item.Key);
			}
			else
			{
				factory.Map(fileSettings, request.Item);
			}
			_repository.FileDataStore.Save(fileSettings);
			response.ActionCompleted = true;
		}


		/// <summary>
		/// Removes all schedules.
		/// </summary>
		public void RemoveAllSchedules()
		{
			// Removes every scheduled task from the schedule store.
			_repository.ScheduleStore.RemoveAllTask();
		}

		/// <summary>
		/// Removes the old schedules.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void RemoveOldSchedules(SchedulerRemoveOldTasksRequest request, SchedulerRemoveOldTasksResponse response)
		{
			// The store decides which tasks are inactive and reports on the response.
			_repository.ScheduleStore.RemoveInactiveTasks(request, response);
		}

		/// <summary>
		/// Apps the update information.
		/// </summary>
		/// <param name="response">The response.</param>
		public void AppUpdateInformation(AppUpdateResponse response)
		{
			// The repository fills the response with update details.
			_repository.AppUpdateInfo(response);
		}

		/// <summary>
		/// Apps the update check.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void AppUpdateCheck(AppUpdateCheckRequest request, AppUpdateResponse response)
		{
			// The repository checks for an update and fills the response.
			_repository.AppUpdatesCheck(request, response);
		}
		/// <summary>
		/// Apps the update z ip file name.
		/// </summary>
		public string AppUpdateZipFileName()
		{
			// Returns the update file name stored in settings.
			return _repository.FileDataStore.Get().AppUpdateNewFileName;
		}


		/// <summary>
		/// Updates the xif.
		/// </summary>
		public void UpdateXif()
		{
			// Factory-default OpenLNS settings are used, not stored ones.
			OpenLnsSettings settings = new OpenLnsSettings();
			settings.ResetFactoryDefaults();
			_repository.ServerUpgradeXIF(settings);
		}


		/// <summary>
		/// Devices the reload from files.
		/// </summary>
		public void DeviceReloadFromFiles()
		{
			OpenLnsSettings settings = new OpenLnsSettings();
			settings.ResetFactoryDefaults();
			// Re-adds all switches using factory-default OpenLNS settings.
			_repository.ReaddAllSwitches(settings);
		}

		/// <summary>
		/// Devices all list.
		/// </summary>
		public DeviceExistingResponse DeviceAllList()
		{
			DeviceExistingResponse response = new DeviceExistingResponse();
			// Lists every device the OpenLNS server reports.
			response.DeviceList = _repository.OpenLnsServer.DeviceListAll();
			return response;
		}

		/// <summary>
		/// Devices the install process.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void DeviceInstallProcess(DeviceInstallRequest request, DeviceInstallResponse response)
		{
            // The hub gets Starting first and, through the finally block, Completed last, even if
            // an item throws.
            _repository.SendMessageToClientHub(HubMethodType.DeviceInstallation, new DeviceCommonProcessResponse(DeviceStepStatusType.Starting));
            // One instance is reused for every item: its ID and status are overwritten per device
            // while errors added to it accumulate.
            DeviceRemovalResponse deviceResponse = new DeviceRemovalResponse();
            try
			{
				if (request.HasInstallList)
				{
					foreach (var item in request.InstallList)
					{
						// Items without an ID are skipped.
						if (string.IsNullOrWhiteSpace(item.NeuronID))
						{   // possible - not editing anything - will open panel when switches exists on OLNS
							continue;
						}

						// found by scan
						string NeuronID = item.NeuronID.ToUpper();
						deviceResponse.NeuronID = NeuronID;
						deviceResponse.ProcessStatus = DeviceStepStatusType.Starting;
						_repository.SendMessageToClientHub(HubMethodType.DeviceInstallation, deviceResponse);


						var factory = new DBTableEasySwitchFactory();
						DBTableEasySwitch fileData = new DBTableEasySwitch();
						factory.FactoryDefault(fileData);  // use factory to make sure all record properties have been created.
						fileData.NeuronID = NeuronID;
						fileData.IsDeleted = false;
						fileData.StatusValue = "Installing";

						try
						{
							// The file is saved only after the server install succeeds; on failure
							// no file is written and the error is sent to the client.
							_repository.ServerInstallDevice(item);
							fileData.StatusValue = "Active"; //from Lon Mark Picker
							fileData.PortA.Status = "active";
							fileData.PortB.Status = "active";
							_repository.FileDataSwitch.Save(fileData);
							fileData.PortA.Status = "active";
							fileData.PortB.Status = "active";
							_repository.FileDataSwitch.Save(fileData);
						}
						catch (Exception e)
						{
							_log.Error("Error found when installing device from OpenLNS Server. NeuronID: {0}, Error: {1}", item.NeuronID, e.Message);
							deviceResponse.AddError("Error installing device, message: {0}", e.Message);
							deviceResponse.ProcessStatus = DeviceStepStatusType.Completed;
							_repository.SendMessageToClientHub(HubMethodType.DeviceInstallation, deviceResponse);
						}
					}
				}
			}
			finally
			{
				_repository.SendMessageToClientHub(HubMethodType.DeviceInstallation, new DeviceCommonProcessResponse(DeviceStepStatusType.Completed));
            }
		}


		/// <summary>
		/// Devices the remove process.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		public void DeviceRemoveProcess(DeviceRemoveRequest request, DeviceRemoveResponse response)
		{
			_repository.SendMessageToClientHub(HubMethodType.DeviceRemoval, new DeviceCommonProcessResponse(DeviceStepStatusType.Starting));
            // Collects every error and is sent to the client in the finally block as the overall
            // result.
            DeviceCommonProcessResponse dRes = new DeviceCommonProcessResponse(DeviceStepStatusType.Completed);
            try
            {
                // Only a Delete request with IDs removes anything; either way the response gets
                // the refreshed switch list.
                if (request.Crud == CrudType.Delete && request.HasRemovalNeuronIdList)
                {
                    var fileSwitches = _repository.FileDataSwitch.GetEasySwitches();
                    foreach (var item in request.RemovalNeuronIdList)
                    {
                        DeviceRemovalResponse deviceResponse = new DeviceRemovalResponse();
                        deviceResponse.NeuronID = item.NeuronID;
                        deviceResponse.ProcessStatus = DeviceStepStatusType.Starting;
                        _repository.SendMessageToClientHub(HubMethodType.DeviceRemoval, deviceResponse);
       
                        string validateMsg = "";
                        // A device still used by a group, a pump or diverter, or a schedule is not
                        // removed.
                        if (!DeviceRemoveValidate(item.NeuronID, ref validateMsg))
                        {
                            _log.Error("DeviceRemoveProcess validation: {0}", validateMsg);
                            deviceResponse.AddError(validateMsg);
                            dRes.AddError(validateMsg);
                        }
                        else
                        {                    
                            // The server delete and the file delete are tried separately, so a
                            // server failure still lets the file be deleted.
                            try
                            {
                                deviceResponse.ProcessStatus = DeviceStepStatusType.Removing;
                                _repository.SendMessageToClientHub(HubMethodType.DeviceRemoval, deviceResponse);
                                _repository.OpenLnsServer.Delete(item.NeuronID);
                            }
                            catch (Exception e)
                            {
                                _log.Error("Error found when deleting device from OpenLNS Server. NeuronID: {0}, Error: {1}", item.NeuronID, e.Message);
                                deviceResponse.AddError("Device with NeuronID: {0}, not found on OpenLNS Server.", item.NeuronID);
                                dRes.AddError("Device with NeuronID: {0}, not found on OpenLNS Server.", item.NeuronID);
                            }
                            try
                            {
                                _repository.FileDataSwitch.Delete(item.NeuronID);
                            }
                            catch (Exception e)
                            {
                                _log.Error("Error found when deleting file for SwitchID: {0}, Error: {1}", item.NeuronID, e.Message);
                                deviceResponse.AddError("Device file not found for NeuronID: {0}", deviceResponse.NeuronID);
                                dRes.AddError("Device file not found for NeuronID: {0}", deviceResponse.NeuronID);
                            }
                        }
                        deviceResponse.ProcessStatus = DeviceStepStatusType.Completed;
                        _repository.SendMessageToClientHub(HubMethodType.DeviceRemoval, deviceResponse);
                    }
                }

                // Refreshing the list also recalculates the groups' durations.
                response.AllSwitches = this.GetAllEasySwitches();
            }
            finally
            {
                _repository.SendMessageToClientHub(HubMethodType.DeviceRemoval, dRes);
            }
		}


		/// <summary>
		/// Devices the remove validate.
		/// </summary>
		/// <param name="neuronID">The neuron identifier.</param>
		/// <param name="validationMsg">The validation MSG.</param>
		private bool DeviceRemoveValidate(string neuronID, ref string validationMsg)
		{
			// Checks group membership, pump and diverter use, and schedules; only one message is
			// returned, with groups taking priority and schedules checked only when the first two
			// pass.
			bool validNeuron = true;
			bool foundNeuronIDInSchedule = false;
			string availStrDesc;
			string groupMemberStr = "";
			string pumpDivertStr = "";
			var switches = _repository.FileDataSwitch.GetEasySwitches();
			IEnumerable<DBTableGroupItem> status;
			foreach (DBTableEasySwitch swtch in switches)
			{
				if (swtch.IsDeleted)
				{
					continue;
				}

				if (swtch.Group != null && swtch.Group.HasGroups)
				{
					// Membership is matched ignoring case; the group is named by port A's
					// description or else its ID.
					status = from groupItem in swtch.Group.Groups
							 where groupItem.NeuronID.Equals(neuronID, StringComparison.OrdinalIgnoreCase)
							 select groupItem;
					if (status != null && status.Count() > 0)
					{
						availStrDesc = swtch.PortA.Description;
						if (string.IsNullOrEmpty(availStrDesc))
						{
							availStrDesc = swtch.NeuronID;
						}
						if (groupMemberStr == "")
						{
							groupMemberStr = availStrDesc;
						}
						else
						{
							groupMemberStr = groupMemberStr + ";" + availStrDesc;
						}
					}

				}
				if (swtch.PortA != null)
				{
					// A port references the device when its diverter or pump ID starts with this
					// neuron ID; names fall back from port description to device description to
					// ID.
					if ((swtch.PortA.HasADiverter && (swtch.PortA.DiverterID.IndexOf(neuronID) == 0)) || (swtch.PortA.HasAPump && (swtch.PortA.PumpID.IndexOf(neuronID) == 0)))
					{
						availStrDesc = swtch.PortA.Description;
						if (string.IsNullOrEmpty(availStrDesc))
						{
							availStrDesc = swtch.Description;
						}
						if (string.IsNullOrEmpty(availStrDesc))
						{
							availStrDesc = swtch.NeuronID;
						}
						if (pumpDivertStr == "")
						{
							pumpDivertStr = availStrDesc;
						}
						else
						{
							pumpDivertStr = pumpDivertStr + ";" + availStrDesc;
						}
					}
				}

				if (swtch.PortB!=null)
				{   
					if ((swtch.PortB.HasADiverter && (swtch.PortB.DiverterID.IndexOf(neuronID) == 0)) || (swtch.PortB.HasAPump && (swtch.PortB.PumpID.IndexOf(neuronID) == 0)))
					{
						availStrDesc = swtch.PortB.Description;
						if (string.IsNullOrEmpty(availStrDesc))
						{
							availStrDesc = swtch.Description;
						}
						if (string.IsNullOrEmpty(availStrDesc))
						{
							availStrDesc = swtch.NeuronID;
						}
						if (pumpDivertStr == "")
						{
							pumpDivertStr = availStrDesc;
						}
						else
						{
							pumpDivertStr = pumpDivertStr + ";" + availStrDesc;
						}
					}
				}
			}
			// Names are joined with ";", for example "Front;Back".
			if (groupMemberStr != "")
			{
				validationMsg = string.Format("Cannot delete the device with Neuron ID {0}. It is a member of these groups/series: {1}", neuronID, groupMemberStr);
				validNeuron = false;
			}
			else if (pumpDivertStr != "")
			{
				validationMsg = string.Format("Cannot delete the device with Neuron ID {0}. It is a Pump/Master/Diverter valve of these devices: {1}", neuronID, pumpDivertStr);
				validNeuron = false;
			}
			if (validNeuron)
			{
				// find all schedules using this id as it will break the schedule.
				var scheduleTasks = _repository.ScheduleStore.GetAll();
				foreach (var scheduleTask in scheduleTasks)
				{
					if (scheduleTask.ScheduleTaskData == null)
					{
						continue;
					}
					// Schedules are matched on the exact neuron ID.
					if (scheduleTask.ScheduleTaskData.NeuronId == neuronID)
					{
						foundNeuronIDInSchedule = true;
						break;
					}
				}
				if (foundNeuronIDInSchedule)
				{
					validationMsg = string.Format("Cannot delete the device with Neuron ID {0}. Please remove it from scheduling first.", neuronID);
					validNeuron = false;
				}

			}
			return validNeuron;
		}


		/// <summary>
		/// Firmwares available.
		/// </summary>
		public FirmwareAvailableResponse FirmwareAvailable()
		{
			FirmwareAvailableResponse response = new FirmwareAvailableResponse();
			try
			{
				// Searches the template location from factory-default settings; on error it is
				// logged and the response is returned without a list.
				OpenLnsSettings settings = new OpenLnsSettings();
				settings.ResetFactoryDefaults();
				FirmwareDataFactory factory = new FirmwareDataFactory();
				factory.ChangeDirectory(settings.LonWorksTemplateLocation);
				factory.Search();
				response.FirmwareList = factory.FirmwareList;
			}
			catch (Exception e)
			{
				_log.Error(e.Message);
			}
			return response;
		}

        /// <summary>
        /// Devices the discovery process.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        public void DeviceDiscoveryProcess(DeviceDiscoveryRequest request, DeviceDiscoveryResponse response)
        {
            try
            {
                // Discovery errors are logged and added to the response instead of thrown.
                _repository.DiscoverDevices();
			}
			catch(Exception e)
			{
                _log.Error(e.Message);
                response.AddError(e.Message);
			}
        }


		/// <summary>
		/// Groups the series order column.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		private void groupSeriesOrderColumn(GroupPortSelectionRequest request, GroupPortSelectionResponse response)
		{
			// The column is matched ignoring case; "desc" sorts descending, any other value
			// ascending, and an unknown column leaves the order as built.
			if (request.Column.Equals("neuronid", StringComparison.OrdinalIgnoreCase))
			{
				if (request.OrderBy.Equals("desc", StringComparison.OrdinalIgnoreCase))
				{   // desc
					response.PortSelectionList = response.PortSelectionList.OrderByDescending(o => o.NeuronID).ToList();
				}
				else
				{   //asc
					response.PortSelectionList = response.PortSelectionList.OrderBy(o => o.NeuronID).ToList();
				}
				return;
			}
			if (request.Column.Equals("esdescription", StringComparison.OrdinalIgnoreCase))
			{
				if (request.OrderBy.Equals("desc", StringComparison.OrdinalIgnoreCase))
				{   // desc
					response.PortSelectionList = response.PortSelectionList.OrderByDescending(o => o.ESDescription).ToList();
				}
				else
				{   //asc
					response.PortSelectionList = response.PortSelectionList.OrderBy(o => o.ESDescription).ToList();
				}
				return;
			}
			if (request.Column.Equals("portdescription", StringComparison.OrdinalIgnoreCase))
			{
				if (request.OrderBy.Equals("desc", StringComparison.OrdinalIgnoreCase))
				{   // desc
					response.PortSelectionList = response.PortSelectionList.OrderByDescending(o => o.PortDescription).ToList();
				}
				else
				{   //asc
					response.PortSelectionList = response.PortSelectionList.OrderBy(o => o.PortDescription).ToList();
				}
				return;
			}
			if (request.Column.Equals("portname", StringComparison.OrdinalIgnoreCase))
			{
				if (request.OrderBy.Equals("desc", StringComparison.OrdinalIgnoreCase))
				{   // desc
					response.PortSelectionList = response.PortSelectionList.OrderByDescending(o => o.PortName).ToList();
				}
				else
				{   //asc
					response.PortSelectionList = response.PortSelectionList.OrderBy(o => o.PortName).ToList();
				}
				return;
			}
			if (request.Column.Equals("portuse", StringComparison.OrdinalIgnoreCase))
			{
				if (request.OrderBy.Equals("desc", StringComparison.OrdinalIgnoreCase))
				{   // desc
					response.PortSelectionList = response.PortSelectionList.OrderByDescending(o => o.PortUse).ToList();
				}
				else
				{   //asc
					response.PortSelectionList = response.PortSelectionList.OrderBy(o => o.PortUse).ToList();
				}
				return;
			}
		}

		/// <summary>
		/// Schedules the check all next ons.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
        public void ScheduleCheckAllNextOns(ScheduleCheckOnsRequest request, ScheduleCheckOnsResponse response)
        {
            // A new service over the shared repository runs the next-on check for all schedules.
            var scheduleService = new ScheduleService(_repository);
            scheduleService.CheckNextOnAllSchedules();
        }
        
        public void ScheduleTaskList(ScheduledTaskRequest request, ScheduledTaskResponse response)
        {
            // A new service fills the response with the scheduled task list.
            var scheduleService = new ScheduleService(_repository);
            scheduleService.GetTaskScheduleList(response);
        }

        #endregion [Methods]
    }
}
