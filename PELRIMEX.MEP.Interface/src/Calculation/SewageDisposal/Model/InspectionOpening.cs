/*
 * Abstract base that keeps the geometry type passed at construction in a private field.
 */
namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public abstract class InspectionOpening
    {
        private  GeometryType     _eGeometryType;

        public InspectionOpening(GeometryType eGeometryType)
        {
            this._eGeometryType = eGeometryType;
        }
    }
}
