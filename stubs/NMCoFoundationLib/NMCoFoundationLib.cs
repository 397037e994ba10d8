// Stand-in for the interop assembly of the NMCoFoundationLib COM type library (the media
// framework's string lists and metadata property containers), which this machine lacks.
// Interop declarations only, with the members that BackItUp and the Uploader call; no COM
// server stands behind them here.
using System.Runtime.InteropServices;

namespace NMCoFoundationLib
{
    /// <summary>
    /// The kinds of metadata that GetObjectMetaData reads, combined as flags.
    /// </summary>
    public enum tagNMCFObjectMetaDataType
    {
        NMCF_MODM_GENERAL = 0x8,
        NMCF_MODM_FILETYPE = 0x80
    }

    /// <summary>
    /// Walks a list of strings.
    /// </summary>
    [ComImport, Guid("407A00F2-ADE1-4F09-A049-2D23B620CC9F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMCFStringEnumerator
    {
        bool MoveNext();

        string GetCurrent();
    }

    /// <summary>
    /// A read-only list of strings.
    /// </summary>
    [ComImport, Guid("8013C9CF-3A6C-4DAC-8700-523F91146B58"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMCFConstStringList
    {
        int GetCount();

        string GetItem(int index);

        INMCFStringEnumerator GetEnumerator();
    }

    /// <summary>
    /// A value of a property container.
    /// </summary>
    [ComImport, Guid("0212FDC1-C8F8-4D77-BD93-1EA419DF8BDE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMCFPropertyValue
    {
    }

    /// <summary>
    /// A string value of a property container.
    /// </summary>
    [ComImport, Guid("270C19DE-3C11-4801-A694-BD792B24CA43"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMCFPropertyValueString : INMCFPropertyValue
    {
        string Get();
    }

    /// <summary>
    /// Named property values.
    /// </summary>
    [ComImport, Guid("D75641FB-4CB2-43E5-AF47-0572E893951F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMCFPropertyContainer
    {
        INMCFPropertyValue GetProperty(string name);

        INMCFConstStringList GetPropertyList();
    }

    /// <summary>
    /// The metadata of a media object.
    /// </summary>
    [ComImport, Guid("23A9C8AD-BF29-45C4-9245-4F40871D15F9"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMCFMediaObjectMetaData
    {
        INMCFPropertyContainer GetGeneralMetaData();
    }
}
