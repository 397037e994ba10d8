/*
 * Declares a dual COM interface for native upgrade and splash-screen calls. It can show an upgrade
 * view, test for and advertise expiry for an application ID, and show and hide a splash screen.
 * Every method except HasExpired returns nothing, so for those the only failure signal is an
 * exception from a failing HRESULT.
 */
namespace NBEngineLib
{
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.GuidAttribute("25147A5E-9366-4766-AD8F-CC07998E23F6")]
    public interface IUpgrade
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        void ShowUpgrade();
        /// <summary>
        /// appID crosses as a 32-bit integer, and the bool result is a VARIANT_BOOL retval.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        bool HasExpired([global::System.Runtime.InteropServices.InAttribute()] int appID);
        /// <summary>
        /// Takes the same appID as HasExpired, so one ID can be tested there and then passed here.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        void ShowExpiredAdvertiseDialog([global::System.Runtime.InteropServices.InAttribute()] int appID);
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        void ShowSplashScreen();
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        void HideSplashScreen();
    }

}
