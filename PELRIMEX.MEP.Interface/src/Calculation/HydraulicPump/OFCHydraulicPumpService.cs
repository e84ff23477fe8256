
/*
 * Holds a static callback, initially unset, through which subscribers supply a document name by
 * reference.
 */
namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump
{
    public class OFCHydraulicPumpService
    {
        public delegate void CurrentDocName(ref string sDocName);

        public static CurrentDocName OnCurrentDocName;

        public OFCHydraulicPumpService()
        {
        }
    }
}
