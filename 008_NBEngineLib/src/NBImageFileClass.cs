/*
 * Wraps a COM coclass whose extern InternalCall members run in the native object created from the
 * Guid as CLSID. A BSTR job file path goes in, and an int result comes back. MarshalAs Interface
 * returns the root as a typed INBDirectory wrapper rather than a raw IUnknown.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace NBEngineLib
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("32A22EC5-3349-4AF0-BA38-6EC505B3C2EF")]
	[ComImport()]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class NBImageFileClass : INBImageFile, NBImageFile
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int Initialize([MarshalAs(UnmanagedType.BStr)][In] string bstrJobFilePath);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Uninitialize();

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern INBDirectory GetRoot();
	}
}
