/// <summary>
/// The module's ARX application, as the CAD program hands it to the load and unload messages: an
/// application object whose base comes first.
/// </summary>
internal struct CDrateNoApp
{
    internal AcRxArxApp _objBase;
}
