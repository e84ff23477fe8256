// Stand-in for the CAD program's ribbon API: the ribbon, its tabs, panels and items. The stand-in
// host shows no ribbon; what the add-in builds stays in memory.
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        private static readonly RibbonControl _objRibbon = new RibbonControl();

        public static RibbonControl Ribbon
        {
            get { return _objRibbon; }
        }
    }

    public class RibbonControl
    {
        private readonly Collection<RibbonTab> _colTabs = new Collection<RibbonTab>();

        public Collection<RibbonTab> Tabs
        {
            get { return _colTabs; }
        }
    }

    public class RibbonTab
    {
        private readonly Collection<RibbonPanel> _colPanels = new Collection<RibbonPanel>();

        public string Id { get; set; }
        public string Title { get; set; }
        public bool IsActive { get; set; }

        public Collection<RibbonPanel> Panels
        {
            get { return _colPanels; }
        }
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        private readonly Collection<RibbonItem> _colItems = new Collection<RibbonItem>();

        public string Title { get; set; }

        public Collection<RibbonItem> Items
        {
            get { return _colItems; }
        }
    }

    public class RibbonItem
    {
    }

    public class RibbonRowPanel : RibbonItem
    {
        private readonly Collection<RibbonItem> _colItems = new Collection<RibbonItem>();

        public Collection<RibbonItem> Items
        {
            get { return _colItems; }
        }
    }

    public class RibbonRowBreak : RibbonItem
    {
    }

    /// <summary>
    /// A ribbon button whose parameter is its command macro.
    /// </summary>
    public class RibbonButton : RibbonItem
    {
        public object CommandParameter { get; set; }
    }
}
