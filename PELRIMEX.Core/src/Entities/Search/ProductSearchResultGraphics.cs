/*
 * Holds up to four graphic results for one product search result, one per format property; any
 * property not assigned stays null.
 */
namespace PELRIMEX.Core.Entities.Search
{
    public class ProductSearchResultGraphics
    {
        public IGraphicResult DWG2D
        {
            get;
            set;
        }

        public IGraphicResult DWG3D
        {
            get;
            set;
        }

        public IGraphicResult RFA
        {
            get;
            set;
        }

        public IGraphicResult RVT
        {
            get;
            set;
        }
    }
}
