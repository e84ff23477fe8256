// Define a Conditional Flag
#define _OFCElectricalKit_cs

using System.Collections.Generic;


namespace ZenleRix.MEP.Electrical.Model
{
#if _OFCElectricalKit_cs

    public class OFCElectricalKit
    {
        #region Fields

        private IList<OFCElectricalComponent> _lstComponents;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Construtor principal
        /// </summary>
        public OFCElectricalKit(IList<OFCElectricalComponent> Comps)
        {
            InitializeAttributes(Comps);
        }

        #endregion Constructors

        #region private methods

        /// <summary>
        /// Rotina que incializa o Model
        /// </summary>
        private void InitializeAttributes(IList<OFCElectricalComponent> Comps)
        {
           _lstComponents = new List<OFCElectricalComponent>(Comps);
        }
        #endregion private methods


        #region public  methods


        #endregion public methods


        #region Properties

        /// <summary>
        /// Components
        /// </summary>
        public IList<OFCElectricalComponent> Components
        {
            get { return _lstComponents; }
            set { _lstComponents = value; }
        }

        #endregion
}

#endif     // #if _OFCElectricalKit_cs

}
