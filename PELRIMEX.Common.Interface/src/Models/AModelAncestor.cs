/*
 * Abstract base that gives model classes property-change notification through
 * NotifyPropertyChangedBase.
 */
namespace PELRIMEX.Common.Interface.Models
{
    public abstract class AModelAncestor : NotifyPropertyChangedBase
    {
        #region Constructors
        protected AModelAncestor()
        {
        }
        #endregion
    }
}
