/*
 * Says whether the rainwater view model is adding a new item or editing one.
 */
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel
{
    public enum RainwaterRunMode { ADD, EDIT };
}
