/// <summary>
/// One of the product's licensed modules: its licence seed, its name and whether it is active.
/// </summary>
internal class PELRIMEXApplicationModule
{
    private int _iSeed;
    private string _sName;
    private bool _bActive;

    public PELRIMEXApplicationModule(int iSeed, string sName, bool bActive)
    {
        _iSeed = iSeed;
        _sName = sName;
        _bActive = bActive;
    }

    public int Seed
    {
        get { return _iSeed; }
    }

    public string Name
    {
        get { return _sName; }
    }

    public bool Active
    {
        get { return _bActive; }
    }
}
