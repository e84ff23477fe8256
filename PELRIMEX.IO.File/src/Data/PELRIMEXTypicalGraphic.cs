/*
 * Describes a graphic file attached to a typical, with file name, size, UTC date and type, and
 * reaches its library through the typical.
 */
namespace PELRIMEX.IO.File.Data
{
    public class PELRIMEXTypicalGraphic : Core.Entities.ITYPICAL_GRAPHIC, Core.Entities.IGRAPHIC_ANCESTOR
    {
        public string GetFullFilename()
        {
            return Filename;
        }
        public Core.Entities.ILIBRARY_TYPICAL Typical { get; set;}

        /// <summary>
        /// Null when no Typical is set.
        /// </summary>
        public Core.Entities.ILIBRARY Library
        {
            get
            { if (Typical == null) return null; return Typical.Library; }
        }
        public long FileSize { get; set; }
        public System.DateTime FileDateUTC { get; set; }
        public string Filename { get; set; }
        public string Type { get; set; }
    }
}
