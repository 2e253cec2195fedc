/*
 * Declares a COM interface, imported by its GUID and called through dispatch IDs, for an extension
 * record that has a type string, an integer Critical flag and a list of name/value parameters.
 * Parameters are added in pairs with AddParam. They are then read back by index with GetParamName
 * and GetParamValue, bounded by GetParamCount. Every string crosses the COM boundary as a BSTR,
 * and the methods are implemented by the COM object, not in managed code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace winpcxLib
{
    [Guid("7DED21D9-EB21-48E4-8498-97E8B08E8711")]
    [ComImport]
    public interface IExtension
    {
        /// <summary>
        /// The getter and setter share dispatch ID 1, as COM properties do; the same holds for
        /// Critical with ID 2.
        /// </summary>
        [DispId(1)]
        string Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(2)]
        int Critical
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [param: In]
            set;
        }

        /// <summary>
        /// Takes one name and one value; the int it returns comes from the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        int AddParam([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetParamName(int nIndex);
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetParamValue(int nIndex);
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetParamCount();
    }
}
