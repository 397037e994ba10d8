// Stand-in for NetFwTypeLib, the type library of the Windows firewall (a COM server these
// machines lack): interop declarations of the interfaces and enums that 009's
// WindowsFirewallHelper names, with just the members it calls. Its ids are this declaration's
// own; nothing implements it here, so the helper's ProgID look-up fails and it logs the error.
using System.Collections;
using System.Runtime.InteropServices;

[assembly: Guid("D546AC8D-004F-4DBE-B4CE-814682E755EE")]
[assembly: ImportedFromTypeLib("NetFwTypeLib")]

namespace NetFwTypeLib
{
    /// <summary>
    /// The IP protocol of an open port; the values are the IP protocol numbers.
    /// </summary>
    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_TCP = 6,
        NET_FW_IP_PROTOCOL_UDP = 17
    }

    /// <summary>
    /// Which remote addresses an open port accepts.
    /// </summary>
    public enum NET_FW_SCOPE_
    {
        NET_FW_SCOPE_ALL = 0
    }

    /// <summary>
    /// The firewall manager, the entry point that the HNetCfg.FwMgr ProgID creates.
    /// </summary>
    [ComImport, Guid("65B782A7-AAE6-46F6-95F2-C9D0F1E62EF4"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INetFwMgr
    {
        /// <summary>
        /// The local policy of this machine.
        /// </summary>
        [DispId(1)]
        INetFwPolicy LocalPolicy { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// A firewall policy, holding the profile in force.
    /// </summary>
    [ComImport, Guid("84F5575F-0328-4FD2-AFE8-F36F2E915F46"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INetFwPolicy
    {
        /// <summary>
        /// The profile in force now.
        /// </summary>
        [DispId(1)]
        INetFwProfile CurrentProfile { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// A firewall profile: its open ports and authorized programs.
    /// </summary>
    [ComImport, Guid("3B9D0CA4-44B7-44BF-9800-9D85F2D3CB5B"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INetFwProfile
    {
        /// <summary>
        /// The ports open for every program.
        /// </summary>
        [DispId(1)]
        INetFwOpenPorts GloballyOpenPorts { [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// The programs allowed through the firewall.
        /// </summary>
        [DispId(2)]
        INetFwAuthorizedApplications AuthorizedApplications { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// One open port.
    /// </summary>
    [ComImport, Guid("AE42CB73-E6CF-4470-87BC-411AAED881A4"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INetFwOpenPort
    {
        /// <summary>
        /// The rule's name.
        /// </summary>
        [DispId(1)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The port number.
        /// </summary>
        [DispId(2)]
        int Port { get; set; }

        /// <summary>
        /// The port's protocol.
        /// </summary>
        [DispId(3)]
        NET_FW_IP_PROTOCOL_ Protocol { get; set; }

        /// <summary>
        /// Which remote addresses may connect.
        /// </summary>
        [DispId(4)]
        NET_FW_SCOPE_ Scope { get; set; }

        /// <summary>
        /// Whether the rule is in force.
        /// </summary>
        [DispId(5)]
        bool Enabled { get; set; }
    }

    /// <summary>
    /// The collection of open ports, enumerable.
    /// </summary>
    [ComImport, Guid("8F875686-029D-4852-A34B-7ACF5EC155CA"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INetFwOpenPorts
    {
        /// <summary>
        /// Opens a port; a port with the same number and protocol is replaced.
        /// </summary>
        [DispId(1)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] INetFwOpenPort port);

        /// <summary>
        /// Closes the port of this number and protocol.
        /// </summary>
        [DispId(2)]
        void Remove([In] int portNumber, [In] NET_FW_IP_PROTOCOL_ ipProtocol);

        /// <summary>
        /// Enumerates the open ports.
        /// </summary>
        [DispId(-4)]
        IEnumerator GetEnumerator();
    }

    /// <summary>
    /// One program allowed through the firewall.
    /// </summary>
    [ComImport, Guid("74F73830-96E6-4BD3-8FF7-3AC145CDBC8B"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INetFwAuthorizedApplication
    {
        /// <summary>
        /// The rule's name.
        /// </summary>
        [DispId(1)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The program's full path.
        /// </summary>
        [DispId(2)]
        string ProcessImageFileName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Whether the rule is in force.
        /// </summary>
        [DispId(3)]
        bool Enabled { get; set; }
    }

    /// <summary>
    /// The collection of authorized programs, enumerable.
    /// </summary>
    [ComImport, Guid("5CC8AB5C-A6E3-484B-ACF6-62C08EF22224"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INetFwAuthorizedApplications
    {
        /// <summary>
        /// Allows a program.
        /// </summary>
        [DispId(1)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] INetFwAuthorizedApplication app);

        /// <summary>
        /// Removes the program of this full path.
        /// </summary>
        [DispId(2)]
        void Remove([In, MarshalAs(UnmanagedType.BStr)] string imageFileName);

        /// <summary>
        /// Enumerates the authorized programs.
        /// </summary>
        [DispId(-4)]
        IEnumerator GetEnumerator();
    }
}
