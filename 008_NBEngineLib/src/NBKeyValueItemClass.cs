/*
 * Wraps a COM key-value item created from the Guid as CLSID, whose accessor pair moves values as
 * VARIANTs. GetProperty returns a boxed object that the caller casts, and the managed type of the
 * argument to SetProperty chooses the VARIANT type that is sent.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace NBEngineLib
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("CDCF86E2-E540-4BC5-9929-966BB451993A")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport()]
	public class NBKeyValueItemClass : INBKeyValueItem, NBKeyValueItem
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetProperty([In] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);
	}
}
