/*
 * Holds the object server passed to it and defines handlers for its connection change, attachment,
 * change and network variable update events. Each handler only writes every argument it receives
 * as a separate debug line, in parameter order, and changes no state.
 */
using DRASANEX.CrossCutter.Logging;
using Echelon.LNS.Interop;

namespace DRASANEX.Data.OpenLNS
{
    public class OpenLnsEvents
    {
        LogService log;
        LcaObjectServer _lcaObjectServer;

        public OpenLnsEvents(LcaObjectServer lcaObjectServer)
        {
            _lcaObjectServer = lcaObjectServer;
            // The logger is created from the runtime type, so these debug lines carry this class
            // as their source.
            log = new LogService(this.GetType());
        }

        /// <summary>
        /// Writes nine debug lines, one per argument, all prefixed OnNodeConnChangeEvent so they
        /// can be grouped when read back.
        /// </summary>
        private void _lcaObjectServer_OnNodeConnChangeEvent(int NetworkHandle, int SystemHandle, short ConnectionTypes, int TargetDeviceHandle, short Version, short ConnectionChangeType, short TargetNvMtIndex, int HubDeviceHandle, short HubNvMtIndex)
        {
            log.Debug("OnNodeConnChangeEvent - NetworkHandle: {0}", NetworkHandle);
            log.Debug("OnNodeConnChangeEvent - SystemHandle: {0}", SystemHandle);
            log.Debug("OnNodeConnChangeEvent - ConnectionTypes: {0}", ConnectionTypes);
            log.Debug("OnNodeConnChangeEvent - TargetDeviceHandle: {0}", TargetDeviceHandle);
            log.Debug("OnNodeConnChangeEvent - Version: {0}", Version);
            log.Debug("OnNodeConnChangeEvent - ConnectionChangeType: {0}", ConnectionChangeType);
            log.Debug("OnNodeConnChangeEvent - TargetNvMtIndex: {0}", TargetNvMtIndex);
            log.Debug("OnNodeConnChangeEvent - HubDeviceHandle: {0}", HubDeviceHandle);
            log.Debug("OnNodeConnChangeEvent - HubNvMtIndex: {0}", HubNvMtIndex);
        }

        /// <summary>
        /// Logs the six arguments as given, including both flags as True or False.
        /// </summary>
        private void LcaObjectServer_OnAttachment(int NetworkHandle, int SystemHandle, short ObjectType, bool IsAttached, bool StateFailure, int ObjectHandle)
        {
            log.Debug("OnAttachment - NetworkHandle: {0}", NetworkHandle);
            log.Debug("OnAttachment - SystemHandle: {0}", SystemHandle);
            log.Debug("OnAttachment - ObjectType: {0}", ObjectType);
            log.Debug("OnAttachment - IsAttached: {0}", IsAttached);
            log.Debug("OnAttachment - StateFailure: {0}", StateFailure);
            log.Debug("OnAttachment - ObjectHandle: {0}", ObjectHandle);
        }

        /// <summary>
        /// ObjectType and ChangeType are logged as raw numbers, without being mapped to names.
        /// </summary>
        private void LcaObjectServer_OnChangeEvent(int NetworkHandle, int SystemHandle, short ObjectType, short ChangeType, int ObjectHandle)
        {
            log.Debug("OnChangeEvent - NetworkHandle: {0}", NetworkHandle);
            log.Debug("OnChangeEvent - SystemHandle: {0}", SystemHandle);
            log.Debug("OnChangeEvent - ObjectType: {0}", ObjectType);
            log.Debug("OnChangeEvent - ChangeType: {0}", ChangeType);
            log.Debug("OnChangeEvent - ObjectHandle: {0}", ObjectHandle);
        }

        /// <summary>
        /// Value and DataUpdateInfo may be null, so in that case each is logged as the text IsNull
        /// rather than being passed to the formatter.
        /// </summary>
        private void LcaObjectServer_OnNetworkVariableUpdate(int MonitorTag, object Value, object DataUpdateInfo)
        {
            log.Debug("OnNetworkVariableUpdate - MonitorTag: {0}", MonitorTag);
            log.Debug("OnNetworkVariableUpdate - Value: {0}", Value == null ? "IsNull" : Value);
            log.Debug("OnNetworkVariableUpdate - DataUpdateInfo: {0}", DataUpdateInfo == null ? "IsNull" : DataUpdateInfo);
        }
    }
}
