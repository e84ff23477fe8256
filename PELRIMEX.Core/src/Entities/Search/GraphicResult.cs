/*
 * Immutable pair of a file name and a size, both set once by the constructor; ListProductAdapter
 * builds one for each graphic file a product has.
 */
namespace PELRIMEX.Core.Entities.Search
{
    public class GraphicResult : IGraphicResult
    {
        private string _sFilename;
        private long _lFilesize;

        public GraphicResult(string sFilename, long lFilesize)
        {
            this._sFilename = sFilename;
            this._lFilesize = lFilesize;
        }

        public string Filename
        {
            get { return _sFilename; } 
        }

        public long Filesize
        {
            get { return _lFilesize; }
        }
    }
}
