/*
 * Declares a COM network variable that exposes its name twice, as Name and as the default member
 * _Name, plus a call that returns a data point as an IDispatch object. Calls are bound by dispatch
 * ID. The Guid together with [TypeIdentifier] makes it type-equivalent to other declarations of
 * the same interface.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Echelon.LNS.Interop
{
    [ComImport]
    [DefaultMember("_Name")]
    [Guid("C6375480-2F14-11CF-B5F7-101015C10000")]
    [TypeIdentifier]
    public interface ILcaNetworkVariable
    {
        [DispId(10)]
        string Name
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(10)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(10)]
            set;
        }

        [DispId(0)]
        string _Name
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0)]
            set;
        }

        /// <summary>
        /// The result comes back as a plain IDispatch object, so callers must cast or late-bind it.
        /// The meaning of Options is not defined here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(65)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetDataPoint([In] int Options);
    }
}
