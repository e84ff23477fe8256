// Stand-in for the CAD program's ribbon API: the ribbon, its tabs, panels and items. The stand-in
// host shows no ribbon; what the add-in builds stays in memory. An item's images are System.Drawing
// images where the CAD program takes WPF image sources: WPF does not load under Mono.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Input;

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

        /// <summary>
        /// The first tab with the id, null when there is none.
        /// </summary>
        public RibbonTab FindTab(string id)
        {
            foreach (RibbonTab objTab in _colTabs)
            {
                if (objTab.Id == id)
                {
                    return objTab;
                }
            }
            return null;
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

    public enum RibbonItemSize
    {
        Standard = 0,
        Large = 1
    }

    public class RibbonItem
    {
        public string Text { get; set; }
        public string Description { get; set; }
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
        public RibbonItemSize Size { get; set; }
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
    /// A ribbon button: a click runs its command handler with the button as the parameter.
    /// </summary>
    public class RibbonButton : RibbonItem
    {
        public ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
    }
}
