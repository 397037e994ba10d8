/*
 * Declares an internal enum of negative int codes for kinds of media object id, with no zero
 * member.
 */
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.SmmContracts
{
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    internal enum MediaObjectIdType : int
    {
        Face = -1,
        Person = -2,
        Group = -3,
        EllemexConnectFileId = -7,
    }
}
