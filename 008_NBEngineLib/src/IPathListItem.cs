/*
 * Declares a dual COM interface for a path-list item that exposes properties under one enum key
 * type and collections under another. Properties travel as VARIANTs. Collections travel as
 * IUnknown pointers, so a caller gets an untyped object and must cast it to the collection
 * interface it expects.
 */
namespace NBEngineLib
{
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.GuidAttribute("E4EF3EF0-D008-4617-910F-A3053FAB0104")]
    public interface IPathListItem
    {
        /// <summary>
        /// The VARIANT result arrives boxed, and its managed type depends on the key.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        object GetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_PATHLIST_ITEM_PROPERTY eType);
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        void SetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_PATHLIST_ITEM_PROPERTY eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// The returned object wraps an IUnknown pointer. The cast to a specific interface is what
        /// runs QueryInterface, and it throws InvalidCastException if the native object does not
        /// support that interface.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        object GetCollection([global::System.Runtime.InteropServices.InAttribute()] NB_PATHLIST_ITEM_COLLECTION eType);
        /// <summary>
        /// The marshaller passes pCollection as an IUnknown pointer, so a managed object must be
        /// COM-visible to cross.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        void SetCollection([global::System.Runtime.InteropServices.InAttribute()] NB_PATHLIST_ITEM_COLLECTION eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pCollection);
    }
}
