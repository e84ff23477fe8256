using PELRIMEX.Interface.Model.FSR;
using Xunit;

namespace PELRIMEX.Interface.Tests
{
    public class FSRTests
    {
        [Fact]
        public void ALinkedParameterIsMeasuredAgainInItsUnitThroughTheHookOfItsSelection()
        {
            // One linked id gives 1 x 0.3048 x 0.3048 x 50 = 4.645 m², which converts back to 50
            // ft².
            ParameterModel objLinked = new ParameterModel { SelectionType = FSRSelection.AREA, Unit = FSRUnits.SQUARE_FOOT, ProjectValue = "1" };
            // Without linked ids the update leaves the value at "2".
            ParameterModel objUnlinked = new ParameterModel { SelectionType = FSRSelection.AREA, ProjectValue = "2" };
            objLinked.LstUniqueIdLinked.Add(7);
            try
            {
                // The CAD side sums the linked polylines' areas (in square metres) and converts them.
                ParameterModel.OnGetAreaByLinkedObjects = (ParameterModel objParameter, bool bSelectObjects, out double dValue) =>
                {
                    dValue = objParameter.TransformUnit(objParameter.LstUniqueIdLinked.Count * 0.3048 * 0.3048 * 50);
                };
                // The dimension hook gives -1, so an AREA parameter measured through it would not
                // read 50.
                ParameterModel.OnGetDimensionByLinkedObjects = (ParameterModel objParameter, bool bSelectObjects, out double dValue) => { dValue = -1; };

                objLinked.UpdateValuesIfIsLinked();
                objUnlinked.UpdateValuesIfIsLinked();

                Assert.Equal("50", objLinked.ProjectValue);
                Assert.Equal("50 ft²", objLinked.ProjectValueWithUnit);
                Assert.Equal("2", objUnlinked.ProjectValue);
            }
            finally
            {
                // The hooks are static; clearing them keeps them from leaking into other tests.
                ParameterModel.OnGetAreaByLinkedObjects = null;
                ParameterModel.OnGetDimensionByLinkedObjects = null;
            }
        }
    }
}
