using System.Collections.Generic;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    public static class OFCOutputSurfaceFactory
    {
        /// <summary>
        /// Cria os tipos de superfície, caso seja criada uma nova classe, deverá 
        /// de definir aqui a nova superfície como disponível.
        /// </summary>
        /// <returns>Dicionário contendo os tipos de superfícies</returns>
        public static Dictionary<string, OFCOutputSurface> CreateOutputSurface()
        {
            // The dictionary is keyed by each surface's localized Name, so the keys change with
            // the resource culture.
            Dictionary<string, OFCOutputSurface> lPossibleSurfaces = new Dictionary<string, OFCOutputSurface>();

            // A fresh instance is created on every call, so callers never share surfaces between
            // calculations.
            OFCOutputSurface os = new FlatHorizontalSurface();
            // Dictionary.Add throws if two surfaces resolve to the same resource name, so every
            // name must be unique.
            lPossibleSurfaces.Add(os.Name, os);

            os = new FlatVerticalSingleSurface();
            lPossibleSurfaces.Add(os.Name, os);

            os = new SlantingSurface();
            lPossibleSurfaces.Add(os.Name, os);

            os = new OpposedVerticalFlatSimpleSurface();
            lPossibleSurfaces.Add(os.Name, os);

            os = new OpposedVerticalFlatDoubleSurface();
            lPossibleSurfaces.Add(os.Name, os);

            os = new VerticalAdjacentPerpendicularFlatSurfaces();
            lPossibleSurfaces.Add(os.Name, os);

            os = new SlantingTriangularSurface();
            lPossibleSurfaces.Add(os.Name, os);

            os = new SlantingTrapezoidSurface();
            lPossibleSurfaces.Add(os.Name, os);

            return lPossibleSurfaces;
        }
    }
}
