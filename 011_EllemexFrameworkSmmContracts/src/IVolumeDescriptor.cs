/*
 * Declares COM-visible volume descriptions that can be serialized to a string, queried by property
 * name, and compared, with CompareTo returning a MatchingScore.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("7E7F841D-0DD2-40F7-8D5F-D08DA2C08BEE")]
    public enum MatchingScore
    {
        /// <summary>
        /// Positive scores lean toward a match and negative ones toward a mismatch, with zero in
        /// between. Undefined, at -999, lies below every other value.
        /// </summary>
        PerfectMatch = 3,
        ProbableMatch = 2,
        MightMatch = 1,
        None = 0,
        ProbableMismatch = -2,
        SureMismatch = -3,
        Undefined = -999
    }

    [Guid("DE61E5CF-5637-4BD1-B36B-8D057ADB979D")]
    [ComVisible(true)]
    public interface IVolumeDescriptor
    {
        string VolumeLabel { get; }
        string VolumeId { get; }
        string Serialize();
        MatchingScore CompareTo(IVolumeDescriptor other);
        string GetPropertyValue(string name);
    }
}
