/*
 * Declares a COM data point with a read-write formatted value, an auto-write flag and a Write
 * method, all called through dispatch IDs. The Guid together with [TypeIdentifier] makes it
 * type-equivalent to other declarations of the same interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Echelon.LNS.Interop
{
    [ComImport]
    [Guid("32910D81-9796-11D3-99AB-0080C80D2758")]
    [TypeIdentifier]
    public interface ILcaDataPoint
    {
        [DispId(2)]
        object FormattedValue
        {
            // Struct marshalling passes the value as a VARIANT, so the object can carry any
            // COM-compatible type.
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(2)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(2)]
            set;
        }

        [DispId(5)]
        bool AutoWrite
        {
            // The flag crosses as a 16-bit VARIANT_BOOL rather than a 32-bit BOOL.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(5)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.VariantBool)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(5)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(7)]
        void Write();
    }
}
