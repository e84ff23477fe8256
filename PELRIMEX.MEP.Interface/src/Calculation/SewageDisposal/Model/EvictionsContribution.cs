/*
 * Abstract base that fixes a contribution model at construction and leaves the C and Lf values for
 * subclasses to compute.
 */
namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public abstract class EvictionsContribution
    {
        private EvictionsContributionModel  _eModel;

        public EvictionsContribution(EvictionsContributionModel eModel)
        {
            this._eModel = eModel;
        }

        public EvictionsContributionModel Model
        {
            get { return this._eModel; }
        }

        public abstract double C { get; }
        public abstract double Lf { get; }
    }
}
