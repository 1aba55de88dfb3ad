/*
 * Delegate signature for a node connection-change event, carrying network and system handles,
 * target and hub device handles with their index values, and short codes for the connection types,
 * version and change type.
 */
using System.Runtime.InteropServices;

namespace Echelon.LNS.Interop
{
    [TypeIdentifier("104b7f03-06ee-11cf-9ae0-0020afd34749", "Echelon.LNS.Interop._DLcaObjectServerEvents_OnNodeConnChangeEventEventHandler")]
    public delegate void _DLcaObjectServerEvents_OnNodeConnChangeEventEventHandler([In] int NetworkHandle, [In] int SystemHandle, [In] short ConnectionTypes, [In] int TargetDeviceHandle, [In] short Version, [In] short ConnectionChangeType, [In] short TargetNvMtIndex, [In] int HubDeviceHandle, [In] short HubNvMtIndex);
}
