/*
 * Wraps a COM profile object created from the Guid as CLSID, whose extern members forward to the
 * native object. Scalar properties move as VARIANTs selected by NB_PROFILE_PROPERTY_TYPE.
 * Collections move as raw IUnknown objects selected by NB_PROFILE_COLLECTION_TYPE, so callers cast
 * what GetCollection returns to an interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace NBEngineLib
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("05165E4A-3E88-4542-B772-8FCB903520F5")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport()]
	public class NBProfileClass : INBProfile, NBProfile
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In] NB_PROFILE_PROPERTY_TYPE eType);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetProperty([In] NB_PROFILE_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection([In] NB_PROFILE_COLLECTION_TYPE eType);

		/// <summary>
		/// pCollection is passed as its IUnknown pointer, so it must be a COM object or a managed
		/// object the runtime can expose to COM.
		/// </summary>
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetCollection([In] NB_PROFILE_COLLECTION_TYPE eType, [In][MarshalAs(UnmanagedType.IUnknown)] object pCollection);
	}
}
