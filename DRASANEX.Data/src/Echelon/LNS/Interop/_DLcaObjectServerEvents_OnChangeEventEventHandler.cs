/*
 * Delegate signature for the object server's change event, carrying network, system and object
 * handles plus short object-type and change-type codes.
 */
using System.Runtime.InteropServices;

namespace Echelon.LNS.Interop
{
    [TypeIdentifier("104b7f03-06ee-11cf-9ae0-0020afd34749", "Echelon.LNS.Interop._DLcaObjectServerEvents_OnChangeEventEventHandler")]
    public delegate void _DLcaObjectServerEvents_OnChangeEventEventHandler([In] int NetworkHandle, [In] int SystemHandle, [In] short ObjectType, [In] short ChangeType, [In] int ObjectHandle);
}
