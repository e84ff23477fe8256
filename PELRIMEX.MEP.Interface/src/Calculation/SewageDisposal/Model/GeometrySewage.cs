/*
 * Defines the shared state and validation rules for septic tank geometries: the owning
 * calculation, the opening objects and the vertical allowances (MeasureA, MeasureB, IntakeTube).
 * Concrete geometries implement the abstract dimension members using the calculation held here.
 * The first and other openings are created lazily as circular openings on first read. The validity
 * checks compare measures and opening values against fixed thresholds. OpeningHeight and
 * OpeningWidth are abstract, so their checks depend on the subclass formulas.
 */
namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public abstract class GeometrySewage
    {
        /// <summary>
        /// May be null when a subclass's parameterless constructor was used. The subclass getters
        /// read it, so it must be set through SetObjCalc first.
        /// </summary>
        protected SewageDisposalCalc _objCalc;
        protected GeometryType _eGeoType;
        protected double _dIntakeTube;
        protected SepticTankOpening _oFirstOpening;
        protected SepticTankOpening _oOtherOpening;
        protected int _iNumberOfOpening;
        protected double _dMeasureA;
        protected double _dMeasureB;

        public GeometrySewage(GeometryType eGeoType, SewageDisposalCalc objCalc)
        {

            _objCalc = objCalc;
            _eGeoType = eGeoType;
        }
        /// <summary>
        /// Attaches a calculation after construction. This is the only public way to replace it,
        /// because ObjCalc is read-only and protected.
        /// </summary>
        public void SetObjCalc(SewageDisposalCalc objCalc) { _objCalc = objCalc; }
        protected SewageDisposalCalc ObjCalc 
        { 
            get { return _objCalc; } 
        }
        public GeometryType GeoType
        {
            get { return _eGeoType; }
        }
        public SepticTankOpening FirstOpening
        {
            // Creates a circular opening for this geometry type on first read, so the getter
            // returns a non-null value unless null is set again.
            get { 
                if (_oFirstOpening == null)
                        _oFirstOpening = new CircularSepticTankOpening(GeoType, true);
                return _oFirstOpening; 
            }
            set { _oFirstOpening = value; }
        }
        public SepticTankOpening OtherOpening
        {
            get {
                // Lazily created in the same way as FirstOpening, with the same constructor
                // arguments.
                if (_oOtherOpening == null)
                    _oOtherOpening = new CircularSepticTankOpening(GeoType, true);
                
                return _oOtherOpening; 
            }
            set { _oOtherOpening = value; }
        }
        public double IntakeTube
        {
            get { return _dIntakeTube; }
            set { _dIntakeTube = value; }
        }
        public double MeasureA
        {
            get { return _dMeasureA; }
            set { _dMeasureA = value; }
        }
        public double MeasureB
        {
            get { return _dMeasureB; }
            set { _dMeasureB = value; }
        }
        public bool MeasureAIsValid
        {
            // Inclusive threshold: a measure of exactly 0.05, the subclasses' default, is valid.
            get { return _dMeasureA >= 0.05; }
        }
        public bool MeasureBIsValid
        {
            get { return _dMeasureB >= 0.05; }
        }
        public int NumberOfOpening
        {
            get { return _iNumberOfOpening; }
            set { _iNumberOfOpening = value; }
        }
        public bool NumberOfOpeningIsValid
        {
            get { return NumberOfOpening > 0; }
        }
        public bool OpeningHeightIsValid
        {
            // Strict threshold: exactly 0.03 is invalid. The value comes from the subclass
            // OpeningHeight formula.
            get { return OpeningHeight > 0.03; }
        }
        public bool OpeningWidthIsValid
        {
            get { return OpeningWidth > 0.03; }
        }
        public bool IsFirstOpeningDistanceValid
        {
            // Strictly greater than 0.5. Reading it creates the first opening if none exists.
            get { return FirstOpening.Distance > 0.5; }
        }
        public bool IsOtherOpeningDistanceValid
        {
            get { return OtherOpening.Distance > 0.5; }
        }
        /// <summary>
        /// Implemented by the cylindrical and prismatic geometries from their own dimensions and
        /// the calculation.
        /// </summary>
        public abstract double Area { get; }
        public abstract bool IsFirstOpeningDimenstionValid { get; }
        public abstract bool IsOtherOpeningDimenstionValid { get; }
        public abstract bool EnalbeOtherOpening { get; }
        public abstract int NumberOfChambers { get; set; }
        public abstract double MinimalVerticalDistanceOfOpeningBetweenChambers { get; }
        public abstract double OpeningHeight { get; }
        public abstract double OpeningWidth { get; }
        public abstract double TotalHeight { get; }
        public abstract bool DepthIsValid { get; }
        public abstract double WorkingHeight { get; set; }
    }    
}
