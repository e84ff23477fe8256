namespace PELRIMEX.Interface.UI.ViewModel
{
    /// <summary>
    /// What a filter dialog is opened for.
    /// </summary>
    public enum DialogMode
    {
        EditFilter
    }
}
