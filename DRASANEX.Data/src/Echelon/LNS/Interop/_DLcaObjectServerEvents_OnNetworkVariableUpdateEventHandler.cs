/*
 * Delegate signature for a network-variable update event: a monitor tag, the new value as a
 * VARIANT, and update info as an IDispatch object.
 */
using System.Runtime.InteropServices;

namespace Echelon.LNS.Interop
{
    [TypeIdentifier("104b7f03-06ee-11cf-9ae0-0020afd34749", "Echelon.LNS.Interop._DLcaObjectServerEvents_OnNetworkVariableUpdateEventHandler")]
    public delegate void _DLcaObjectServerEvents_OnNetworkVariableUpdateEventHandler([In] int MonitorTag, [In] [MarshalAs(UnmanagedType.Struct)] object Value, [In] [MarshalAs(UnmanagedType.IDispatch)] object DataUpdateInfo);
}
