using System.Runtime.InteropServices;

/// <summary>
/// The module's editor reactor, 24 native bytes: its virtual table, then whether it attaches and
/// detaches itself.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct OFCEditorReactor
{
    internal void* _pVTable;
    internal bool _bAutoInitAndRelease;
}
