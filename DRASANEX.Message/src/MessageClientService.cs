using System;
using DRASANEX.Domain;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.Events;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using SimplSockets;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.CrossCutter;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Message
{
    /// <summary>
    /// Client service that uses a socket to send message and receive data from
    /// the server
    /// </summary>
    public class MessageClientService : IMessageClient
    {
        private LogService _log;
        // use socket for sending/receiving messages
        private MessageClient _client;
        /// <summary>
        /// Event tha rises when the client receives a message from the host
        /// </summary>
        public event EventHandler<MessageResponseArgs> MessageReceived;    

        /// <summary>
        /// Default constructor, set initial properties
        /// </summary>
        public MessageClientService()
        {
            _log = new LogService(GetType());
            _client = new MessageClient(EAAppSettings.ServiceAddress, EAAppSettings.ServicePort, EAAppSettings.CommunicationTimeoutClient);
            _client.MessageReceived += _client_MessageReceived;
        }

        /// <summary>
        /// Constructor do create tha client using a client request object, probably taken from the 
        /// apps.config file
        /// </summary>
        /// <param name="request">Has the IP address and port number for the socket client</param>
        public MessageClientService(MessageClientRequest request)
        {
            _log = new LogService(GetType());
            _client = new MessageClient(request.IpAddress, request.Port, request.HostReconnectIntervalMilliseconds);
            _client.MessageReceived += _client_MessageReceived;
        }

        /// <summary>
        /// Event gets fired in the client when the host sends information from the server.
        /// 
        /// </summary>
        /// <param name="sender">The object that sends the message</param>
        /// <param name="e">the message encapuslated in a MessageReceivedArgs class</param>
        private void _client_MessageReceived(object sender, MessageReceivedArgs e)
        {
            _log.Debug("event raised: _client_MessageReceived.");
            // create the object comming from the bytes
            // if NULL then send an empty response
            var objResponse = new MessageResponse();
            if (e.ReceivedMessage == null)
            {
                _log.Error("Message received from server was NULL object.");
                objResponse.Response.AddError("Message received from server was Null.");
            }
            else
            {
                // we can deseriailze the object
                try
                {
                    objResponse = e.ReceivedMessage.Message.Deserialize<MessageResponse>();
                    _log.Debug("Message received - deserialized object type: {0}", objResponse.GetType().Name);
                }
                catch (Exception ex)
                {
                    objResponse.Response.AddError(ex.Message);
                    _log.Error("Cound not convert object, error message: {0}", ex.Message);
                }
            }
            // send off any listeners
            MessageReceived?.Invoke(this, new MessageResponseArgs(objResponse));
        }


        /// <summary>
        /// client method to connect to the  server
        /// </summary>
        public void ConnectToServer()
        {
            _client.Connect();
        }

        /// <summary>
        /// client method to disconect fromt he server
        /// </summary>
        public void DisconnectFromServer()
        {
            _client.Disconnect();
        }

        /// <summary>
        /// log the message inside of scope with the message information
        /// </summary>
        /// <param name="logThis">message request to inspect for information</param>
        public void logMessage(MessageRequest logThis)
        {
            if (logThis == null)
            {
                return;
            }

            bool isClient = false;
            string requestType = "Empty (not set)";
            if (logThis.Request != null)
            {
                requestType = logThis.Request.GetType().ToString();
                if (logThis.Request is IMessageClient)
                {
                    isClient = true;
                }
            }

            _log.Info("Request (Sending) - App: {0}, Method: {1}, SendReply: {2}, Type: {3}, Broadcast: {4}", logThis.ApplicationType.ToString(), logThis.MethodToCall.ToString(), logThis.SendImmediateResponse.ToString(), requestType, isClient);


        }


        #region COMMAND LINES

        /// <summary>
        /// Get the server to send initial start up information
        /// </summary>
        /// <param name="request">details to for the command line request</param>
        /// <returns>see response object that has system and deployment information</returns>
        public BaseResponse CommandLine(CommandLineArgRequest request)
        {
            var reply = new MessageRequest(EAAppType.EAConsoleApplication, EAAppMethodType.NotSet);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return serializedBytes.Deserialize<MessageResponse>().Response;
        }

        #endregion
        #region EASY SWITCHES

        /// <summary>
        /// Get all the easy switches in LIVE/SERVER configuraiton for the front end to  load in preload
        /// </summary>
        /// <returns>a response of all the switches by neuron</returns>
        public SwitchDataGetResponse GetAllEasySwitches()
        {
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.GetAllEasySwitches);
            reply.Request = new SwitchDataGetRequest();
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (SwitchDataGetResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion


        #region APP COMMANDS

        /// <summary>
        /// Gets the sun set/rise times from the server
        /// </summary>
        /// <param name="request">location to perform the calculations</param>
        /// <returns>rise and set times calculated at local location</returns>
        public SunRiseCalResponse CalcalateSunriseSet(SunRiseCalRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.CalcalateSunriseSet);            
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (SunRiseCalResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }



        /// <summary>
        /// Requests the information about the new version and if one is available from the server
        /// that is responsible for checking for a new version
        /// </summary>
        /// <returns>Returns the information about the servers last version known</returns>
        public AppUpdateResponse AppUpdateInformation()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.AppUpdateInformation);
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (AppUpdateResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }


        /// <summary>
        /// Sends the client version and the get the servers version information.
        /// </summary>
        /// <param name="request">the client version</param>
        /// <returns>the servers information about the version</returns>
        public AppUpdateResponse AppUpdateCheck(AppUpdateCheckRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.AppUpdateCheck);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (AppUpdateResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        #endregion

        #region GROUP COMMANDS


        #region GROUP LIST

        /// <summary>
        /// Gets the group list (all of them) from the server
        /// </summary>
        /// <param name="request">Session from Login request - used by the server to validate session and make sure an inturder has nto takne the request</param>
        /// <returns>returns the entire group list from the server</returns>
        public GroupListResponse GroupList(GroupListRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.GroupList);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (GroupListResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }


        #endregion

        #region GROUP ACTION

        /// <summary>
        /// Sends all the information and the type of action to the server for correct execution
        /// </summary>
        /// <param name="request">all the information and the crud action type</param>
        /// <returns>a ewsponse, that could be in an error status, back to the call</returns>
        public GroupNewResponse GroupAction(GroupNewRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.NotSet);
            // based on action
            if (request.Item.Action == CrudType.Update)
            {
                reply.MethodToCall = EAAppMethodType.GroupUpdate;
            }
            else if (request.Item.Action == CrudType.Delete)
            {
                reply.MethodToCall = EAAppMethodType.GroupDelete;
            }
            else if (request.Item.Action == CrudType.Create)
            {
                reply.MethodToCall = EAAppMethodType.GroupSave;
            }
            else
            {   // we don't know what this type of request is!!
                var errorResp = new GroupNewResponse();
                errorResp.AddError("Unknown GroupAction type resent = {0}", request.Item.Action.ToString());
                return errorResp;
            }


            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (GroupNewResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        /// <summary>
        /// Requests the group port list with a selected grop id which is returned in the response object
        /// </summary>
        /// <param name="request">the group ID to select</param>
        /// <returns>response that has the full list of devices and points that could be seledted for the group, including the one for this group id request</returns>
        public GroupPortSelectionResponse GroupPortSelectionList(GroupPortSelectionRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.GroupPortSelectionList);
            // keep the same type
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (GroupPortSelectionResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion
        #endregion


        #region REFRESH DATA
        /// <summary>
        /// Request a toggle flip for an easy switch port
        /// NO RESPONSE
        /// </summary>
        /// <param name="request">specifications for the switch to toggle state</param>
        /// <returns>the data points have either changed or they have not - sequence is the request sequence - so client knows</returns>
        public TurnSwitchResponse ActivateEasySwitch(TurnSwitchRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.ActivateEasySwitch, false);
            reply.Request = request;
            logMessage(reply);
            this._client.SendMessage(reply.Serialize());
            // no reply from the server - its too slow!
            return new TurnSwitchResponse { SwitchPortId = request.SwitchPortId, TurnSwitchOn = request.TurnSwitchOn };
        }
        /// <summary>
        /// Request a status check of all the values position on the switches of the list sent 
        /// </summary>
        /// <param name="request">list of switches that when they change, in scope of the switch property, we want to update th epoint dta immediately</param>
        /// <returns>the response from the server with the refreshed switch data</returns>
        public AjaxRefreshSwitchDataResponse RefreshDataPoints(AjaxRefreshSwitchDataRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.RefreshSwitchData, true);
            reply.Request = request;
            logMessage(reply);

            var serializedBytes =
            _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (AjaxRefreshSwitchDataResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion

        #region UPDATE SWITCH

        /// <summary>
        /// All the system switches to do maintenance on - name, timeout, ring seperately, do the ACK of the update.
        /// </summary>
        /// <param name="request">the list of neurons, and switches in the easy Audio state  that needs updateing,.  There could be multiple requests for the same switch change.  Just send all the requests for easier logic.  For example a name change and a ring seperarely at the same request</param>
        /// <returns>no response for this:  as it is filler at this point and time</returns>
        public SwitchDataResponse UpdateSwitchData(SwitchDataRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.UpdateSwitchData);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (SwitchDataResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        /// <summary>
        /// we have updated the switch data and the http server wants to make the
        /// file aware of the changes.  This is a request to load the switches all in the right order.
        /// </summary>
        /// <returns>an error or nothing at all - you don't care</returns>
        public BaseResponse SyncServerSwitchesToLocalCache()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.SyncServerSwitchesToLocalCache);
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return serializedBytes.Deserialize<MessageResponse>().Response;
        }
        /// <summary>
        /// Update a socket data item - or create a new one on the server and whatever dependancy request is needed from this new switch Item
        /// </summary>
        /// <param name="request">Byte to update on the neuron + mac address, points - all of which have a timout control status</param>
        /// <returns>a response inside of scope s to the GUI operations</returns>
        public SwitchDataUpdateResponse UpdateEasySwitch(SwitchDataUpdateRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.UpdateEasySwitch);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (SwitchDataUpdateResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        #endregion

        #region GRID PUMP / SYSTEM SETUP DATA

        /// <summary>
        /// Pump / Diverter data from the server
        /// </summary>
        /// <returns>the two neurons that are att he first 2 addresses on the server</returns>
        public PumpDiverterResponse PumpDiverter()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.PumpDiverter);
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (PumpDiverterResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion


        #region GRID SETtINGS IN DATABASE

        /// <summary>
        /// save grid settings to database
        /// </summary>
        /// <param name="request">the grid settings array to save</param>
        public void SaveGridSettings(GridSettingRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.SaveGridSettings, false);
            reply.Request = request;
            logMessage(reply);
            // send message be careful of performance issues!
            // don't use serializedBytes here because there is no reply
            this._client.SendMessage(reply.Serialize());
        }

        /// <summary>
        /// Save grid settings to a separate table
        /// </summary>
        /// <param name="request">label describing the source and destination page is set in the request label object</param>
        public void BackupGridSettings(GridSettingRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.BackupGridSettings, false);
            reply.Request = request;
            logMessage(reply);
            // send message be careful of performance issues!
            // don't use serializedBytes here because there is no reply
            this._client.SendMessage(reply.Serialize());
        }

        /// <summary>
        /// load saved grid settings from database
        /// </summary>
        /// <returns>the list of grid settings</returns>
        public GridSettingResponse LoadGridSettings()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.LoadGridSettings);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            logMessage(reply);
            // de-serialize the bytes to a response object
            // de-serialize the bytes to a response object
            return (GridSettingResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion


        #region SYSETM - SHOUT DOWN -UTC-DATE-TIME

        /// <summary>
        /// Tell the server to shutdown all the deployed scheduled streams
        /// </summary>
        public void EmergencyShutDownAllSwitches()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.EmergencyShutDownAllSwitches);
            logMessage(reply);
            _client.SendReceiveMessage(reply.Serialize());
        }
        /// <summary>
        /// Tells the server remove all schedules, use with caution, this is a test utility
        /// </summary>
        public void RemoveAllSchedules()
        {
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.RemoveAllSchedules, false);
            logMessage(reply);
            this._client.SendMessage(reply.Serialize());
        }

        #endregion
        #region SYSTEM SETTINGS

        /// <summary>
        /// the app packages up the last and second last thlog files in a thread of the server for the client to download
        /// and send to the help desk.
        /// </summary>
        /// <param name="request">The type of query needed for the trace files</param>
        /// <returns>the information about the zip task on the server</returns>
        public ActivityLogResponse ActivityLogFile(ActivityLogRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.ActivityLogFile);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
            _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (ActivityLogResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        /// <summary>
        /// get the site location and other settings for the SYSTEM SETTINGS page
        /// </summary>
        /// <returns>the available and all the items</returns>
        public SystemSettingResponse SettingsGet()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.SystemSettingGet);
            logMessage(reply);
            var serializedBytes =
            _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (SystemSettingResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        /// <summary>
        /// Save the new site name, latitude and longitude
        /// </summary>
        /// <param name="request">new information like lat, lon and site name</param>
        public void SettingsSave(SystemSettingRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.SystemSettingSave, false);
            reply.Request = request;
            logMessage(reply);
            // send message be careful of performance issues!
            // don't use serializedBytes here because there is no reply
            this._client.SendMessage(reply.Serialize());
        }

        /// <summary>
        /// Adds or deletes a switch on the server
        /// </summary>
        /// <param name="request">the switch and the maintenance to perform</param>
        /// <returns>the result of the switch maintenance</returns>
        public SwitchMaintenanceResponse AddDeleteSwitch(SwitchMaintenanceRequest request)
        {
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.AddDeleteSwitch);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (SwitchMaintenanceResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        #endregion

        #region SYSTEM LOCAL STORAGE

        /// <summary>
        /// file saving on the sertver tha keeps the last 20 files of header information
        /// </summary>
        /// <param name="request">the single file identifyer</param>
        /// <returns>the list of files with header information (containing the file name)</returns>
        public LocalStorageResponse GetLocalStorageFileData(LocalStorageRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.GetLocalStorageFileData);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (LocalStorageResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion

        #region SCHEDULER HISTORY
        /// <summary>
        /// Removes the history from the task history, so that the table does not get too large!
        /// </summary>
        /// <param name="request">the end date of the scheduled tasks to delete before</param>
        /// <returns>the results for any sum calculations</returns>
        public SchedulerRemoveOldTasksResponse RemoveOldSchedules(SchedulerRemoveOldTasksRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.RemoveOldSchedules);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (SchedulerRemoveOldTasksResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion

        #region SCHEDULE / BANDTIMES
        #region BANTDIME LIST
        /// <summary>
        /// Requests the list of all bandtimes
        /// </summary>
        /// <param name="request">Session from Login request - used by the server to validate session and make sure an inturder has nto takne the request</param>
        /// <returns>returns the entire bandtimes list from the server</returns>
        public BandtimeResponse BandtimeList(BandtimeRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.BandtimeList);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (BandtimeResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion

        #region BANDTIME CRUD

        /// <summary>
        /// Allows for CRUD operations on this bandtime item from the bandtimes list
        /// </summary>
        /// <param name="request">All the request information containing the bandtime and the CRUD action type</param>
        /// <returns>an error of success from the DB operation</returns>
        public BandtimeActionResponse BandtimeAction(BandtimeActionRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.BandtimeAction);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (BandtimeActionResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion
        #region NEURON SELECTION
        /// <summary>
        /// Gets the Neurons from the software device table
        /// </summary>
        /// <returns>the list of IPAddress and names which are unique</returns>
        public SelectionListResponse NeuronSelectionList()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.NeuronSelectionList);
            logMessage(reply);
            var serializedBytes =
            _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (SelectionListResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion

        #region SCHEDULE OBJECT

        /// <summary>
        /// Saves, creates or updates a scheduled task.
        /// A new request is created of a differant type when a scheduled edit is needed. - on tne server the request is mutated.
        /// </summary>
        /// <param name="request">The main schedule object with details, or sub objects</param>
        /// <returns>the schedule screen looks for new ID's newly assigned, new sequence incrememnts, never returns errors to hthe gui as it will create server crahses, which are not graceful enough</returns>
        public ScheduleNewResponse ScheduleSave(ScheduleNewRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.ScheduleSave);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (ScheduleNewResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        #endregion

        #region SCHEDULE SWITCHES
        /// <summary>
        /// Gets the default states or current states of the switches are requestion with the schedule selection list
        /// This is also used while recreating schedules on the server
        /// </summary>
        /// <param name="request">this could be from GUI or recreating sequence schedule on server</param>
        /// <returns>the switches with all the information - flagged objects in the response for client list interaction in the browser</returns>
        public PortSelectionResponse SchedulePortSelectionList(PortSelectionRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.SchedulePortSelectionList);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
            _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (PortSelectionResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        /// <summary>
        /// update, save and create, all one method for switches
        /// </summary>
        /// <param name="request">Switch object with information, is not a sequence, and IF it is not a sequence the reply needs to be edited to
        /// present onlyt a single switch values into the GUI</param>
        /// <returns>updated schedule items</returns>
        public ScheduleNewResponse UpdateSchedule(ScheduleNewRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.UpdateSchedule);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (ScheduleNewResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        /// <summary>
        /// Update a switch in a schedule with some state, or turn a port off for the vairous request types.  Dependant on a couple of items
        /// overriden filed, and multiple selection which will send an array
        /// </summary>
        /// <param name="request">the port ID, the action to take, and a field name to invoke</param>
        /// <returns>the port selections for the browser or an error message, maybe if no port is found, no user found, etc</returns>
        public PortSelectionActionResponse SchedulePortAction(PortSelectionActionRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.SchedulePortAction);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (PortSelectionActionResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        /// <summary>
        /// Gets a Switch Selection list for the By Date Type, Contains the History Information,  Demo Mode, or not for testing
        /// </summary>
        /// <param name="request">does not have a userid control - its in the test page, but it does have the scheduled Task</param>
        /// <returns>the switch with all the test histroy information,  AN00,OFF,COUNT,TIMER, or N/A for replies for the test page in bottom</returns>
        public PortSelectionByDateResponse SchedulePortSelectionByDate(PortSelectionByDateRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.SchedulePortSelectionByDate);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (PortSelectionByDateResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        /// <summary>
        /// To prompt the user when they want to access the demo mode scheduling of easy audio software
        /// </summary>
        /// <param name="request">the UserID for State validation method</param>
        /// <returns>the flag for demo mode and the waiting count status</returns>
        public CheckDemoModeResponse DemoModeCheck(CheckDemoModeRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.CheckDemoMode);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (CheckDemoModeResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        #endregion

        #endregion
        #region SYSTEM DEVICE LIST & REMOVAL & INSTALLATION

        /// <summary>
        /// Sends a request to Update the firmware of the local device items to be autho deployed firmware
        /// it starts when recieved:  there is no response.
        /// </summary>
        public void DeviceFirmwareUpdate()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.DeviceFirmwareUpdate,false);
            logMessage(reply);
            this._client.SendMessage(reply.Serialize());
        }

        /// <summary>
        /// Re-Loads the switches from the database to the file
        /// and if in live mode, the group and schedule streams
        /// in the backgroudn as a th ethread task
        /// </summary>
        public void DeviceReloadFromFiles()
        {
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.DeviceReloadFromFiles,false);
            logMessage(reply);
            this._client.SendMessage(reply.Serialize());
        }

        /// <summary>
        /// Gets the devices from the Database
        /// </summary>
        /// <returns>software and hardware devices in the database</returns>
        public DeviceExistingResponse SystemDeviceList()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.DeviceSystemList);
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            // de-serialize the bytes to a response object
            return (DeviceExistingResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }
        /// <summary>
        /// Removes a device from the eaRNetwork
        /// </summary>
        /// <param name="request">the neuron ID of a device on the network - might not be found in the software devices file if it does not exit</param>
        public void DeviceRemoval(DeviceRemoveRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.DeviceRemoval,false);
            reply.Request = request;
            logMessage(reply);
            // send message be careful of performance issues!  ( I think this is fast enough )
            // don't use serializedBytes here because there is no reply
            this._client.SendMessage(reply.Serialize());
        }
        /// <summary>
        /// ACK that the front end wants to install found new and unique devices on the network
        /// </summary>
        public void DeviceStartDiscovery()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.DeviceDiscovery, false);
            logMessage(reply);
            this._client.SendMessage(reply.Serialize());
        }
        /// <summary>
        /// Gets the firmware that is available on the server and the given vendors
        /// </summary>
        /// <returns>list of firmware available to upgrade to</returns>
        public FirmwareAvailableResponse FirmwareAvailable()
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.FirmwareAvailable);
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            // de-serialize the bytes to a response object
            return (FirmwareAvailableResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }


        /// <summary>
        /// Request the server one time to determine anomolies for the UI scheduled tasks
        /// </summary>
        /// <param name="request">all the schedule id's so that:  single request in one on threads and proprties</param>
        /// <returns>the data from the server about the hardware objects - when did they check ont hat server - duplicates etc..</returns>
        public ScheduleCheckOnsResponse ScheduleCheckOns(ScheduleCheckOnsRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.ScheduleCheckAllOns);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (ScheduleCheckOnsResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }

        /// <summary>
        /// The scheduled task profile request, that can optionally return notifications
        /// </summary>
        /// <param name="request">which pages the URL is from to determine correct list to be sent</param>
        /// <returns>the list of either scheduled tasks due now, or notifications for the UI</returns>
        public ScheduledTaskResponse ScheduledTaskList(ScheduledTaskRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.ScheduleTaskList);
            reply.Request = request;
            logMessage(reply);
            var serializedBytes =
                _client.SendReceiveMessage(reply.Serialize());
            // de-serialize the bytes to a response object
            return (ScheduledTaskResponse)serializedBytes.Deserialize<MessageResponse>().Response;
        }



        /// <summary>
        /// Sends a request to install a device on the communication network
        /// 
        /// if there is an error it will be logged at that time
        /// </summary>
        /// <param name="request">the neuron ID's to install on the network</param>
        public void DeviceInstallation(DeviceInstallRequest request)
        {
            // we are going to the server to do these calculations
            var reply = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.DeviceInstallation, false);
            reply.Request = request;
            logMessage(reply);
            // send message be careful of performance issues!
            // don't use serializedBytes here because there is no reply
            this._client.SendMessage(reply.Serialize());
        }
        #endregion
    }
}
