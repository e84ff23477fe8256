/*
 * Describes a named project layer with visibility, frozen and locked flags and a line style. New
 * layers take their flags from static defaults shared by every layer in the process, and Clone
 * produces a separate layer object that still points at the same project.
 */
namespace PELRIMEX.IO.File.Data
{
    public class PELRIMEXProjectLayer
    {
        private PELRIMEXProject _objProject = null;

        private string _sName = null;
        private string _sDescription = null;
        private bool _bVisible = false;
        private bool _bFrozen = false;
        private bool _bLocked = false;

        /// <summary>
        /// Read only by the constructor, so changing a default affects layers created afterwards,
        /// not ones that already exist.
        /// </summary>
        private static bool _bDefaultVisible = true;
        private static bool _bDefaultFrozen = false;
        private static bool _bDefaultLocked = false;

        private Util.PELRIMEXLineStyle _objLineStyle = null;

        /// <summary>
        /// Returns null for null input. Name, description and all three flags are copied, the
        /// project reference is shared, and the line style is passed through
        /// PELRIMEXLineStyle.Clone rather than assigned directly.
        /// </summary>
        public static PELRIMEXProjectLayer Clone(PELRIMEXProjectLayer objLayer)
        {
            if (objLayer == null)
                return null;

            PELRIMEXProjectLayer objLayerClone = new PELRIMEXProjectLayer(objLayer.Name);
            
            objLayerClone._objProject = objLayer._objProject;
            
            objLayerClone._sName = objLayer._sName;
            objLayerClone._sDescription = objLayer._sDescription;
            
            objLayerClone._bVisible = objLayer._bVisible;
            objLayerClone._bFrozen = objLayer._bFrozen;
            objLayerClone._bLocked = objLayer._bLocked;

            objLayerClone._objLineStyle = Util.PELRIMEXLineStyle.Clone(objLayer._objLineStyle);

            return objLayerClone;
        }

        public PELRIMEXProject Project
        {
            get { return _objProject; }
            set
            {
                _objProject = value;
            }
        }

        public string Name
        {
            get { return _sName; }
        }
        public string Description
        {
            get { return _sDescription; }
            set
            {
                _sDescription = value;
            }
        }
        public bool Visible
        {
            get { return _bVisible; }
            set
            {
                _bVisible = value;
            }
        }
        public bool Frozen
        {
            get { return _bFrozen; }
            set
            {
                _bFrozen = value;
            }
        }
        public bool Locked
        {
            get { return _bLocked; }
            set
            {
                _bLocked = value;
            }
        }
        public Util.PELRIMEXLineStyle LineStyle
        {
            get { return _objLineStyle; }
            set
            {
                _objLineStyle = value;
            }
        }

        /// <summary>
        /// Static, so setting it from anywhere changes the starting value for every layer created
        /// later.
        /// </summary>
        public static bool DefaultVisible
        {
            get { return _bDefaultVisible; }
            set
            {
                _bDefaultVisible = value;
            }
        }
        public static bool DefaultFrozen
        {
            get { return _bDefaultFrozen; }
            set
            {
                _bDefaultFrozen = value;
            }
        }
        public static bool DefaultLocked
        {
            get { return _bDefaultLocked; }
            set
            {
                _bDefaultLocked = value;
            }
        }

        /// <summary>
        /// Overwrites the field initialisers with the current defaults; with the defaults untouched
        /// a new layer is visible, not frozen and not locked, and has no line style until one is
        /// set.
        /// </summary>
        public PELRIMEXProjectLayer(string sName)
        {
            _sName = sName;

            _bVisible = _bDefaultVisible;
            _bFrozen = _bDefaultFrozen;
            _bLocked = _bDefaultLocked;
        }
    }
}
