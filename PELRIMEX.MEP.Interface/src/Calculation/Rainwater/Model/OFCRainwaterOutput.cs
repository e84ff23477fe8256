using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    /// <summary>
    /// Classe para cálculo de vazões
    /// </summary>
    public class OFCRainwaterOutput
    {
        /// <summary>
        /// Retorna uma cópia do objeto
        /// </summary>
        /// <returns>Cópia </returns>
        public static OFCRainwaterOutput Clone(OFCRainwaterOutput objOutput)
        {
            // A null source gives null, so callers can clone an unset output without a check
            // first.
            if (objOutput == null)
            {
                return null;
            }

            // The clone shares the same OFCRainwaterCalc as the source, so both read the same
            // Intensity.
            var objOutputClone = new OFCRainwaterOutput(objOutput.RainwaterCalc);
            objOutputClone.Name = objOutput.Name;
            // The surface is copied through its reflection-based Clone, so the clone's dimensions
            // can change without affecting the source.
            objOutputClone.Surface = objOutput.Surface == null ? null : (OFCOutputSurface) objOutput.Surface.Clone();
            objOutputClone.RunoffCoefficient = OFCRunoffCoefficient.Clone(objOutput.RunoffCoefficient);
            objOutputClone.Gutter = OFCGutter.Clone(objOutput.Gutter);
            // The conductor is cloned against the new output, not the source, so it points at its
            // new owner.
            objOutputClone.Conductor = OFCConductor.Clone(objOutput.Conductor, objOutputClone);

            return objOutputClone;
        }

        /// <summary>
        /// This is set once in the constructor and never replaced. Every output stays tied to the
        /// calculation that created it.
        /// </summary>
        private readonly OFCRainwaterCalc _oRainwaterCalc;
        private string _sName;
        private OFCOutputSurface _oSurface;
        private OFCRunoffCoefficient _oCoefficientValue;
        private OFCGutter _oGutter;
        private OFCConductor _oConductor;

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="oRainwaterCalc"></param>
        public OFCRainwaterOutput(OFCRainwaterCalc oRainwaterCalc)
        {
            _oRainwaterCalc = oRainwaterCalc;
        }

        /// <summary>
        /// Obtem ou define a superfície utilizada
        /// </summary>
        public OFCOutputSurface Surface
        {
            get { return _oSurface; }
            set { _oSurface = value; }
        }

        /// <summary>
        /// Obtem ou define o nome dos parâmetros utilizados
        /// </summary>
        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        /// <summary>
        /// Obtem ou define o coeficiente utilizado
        /// </summary>
        public OFCRunoffCoefficient RunoffCoefficient
        {
            get { return _oCoefficientValue; }
            set { _oCoefficientValue = value; }
        }

        /// <summary>
        /// Obtem ou define os condutores utilizados
        /// </summary>
        public OFCConductor Conductor
        {
            // The conductor is created on first read. Once the getter has run it never returns
            // null.
            get
            {
                if (_oConductor == null)
                {
                    _oConductor = new OFCConductor(this);
                }

                return _oConductor;
            }
            set { _oConductor = value; }
        }

        /// <summary>
        /// Obtém ou define as calhas utilizadas
        /// </summary>
        public OFCGutter Gutter
        {
            // The gutter is created on first read like the conductor, so Throughput always finds a
            // gutter.
            get
            {
                if (_oGutter == null)
                {
                    _oGutter = new OFCGutter();
                }

                return _oGutter;
            }
            set { _oGutter = value; }
        }

        /// <summary>
        /// Retorna o OFCRainwaterCalc que criou esta classe
        /// </summary>
        public OFCRainwaterCalc RainwaterCalc
        {
            get { return _oRainwaterCalc; }
        }

        /// <summary>
        /// Obtem a vazão gerado por este cálculo
        /// </summary>
        public double Throughput
        {
            // Flow = C * A * gutter factor * I / 60. With an intensity in mm/h and an area in m2
            // the product is in L/h, and dividing by 60 gives L/min. For example, 0.9 * 100 * 1.0
            // * 150 / 60 = 225.
            get { return RunoffCoefficient.Value*Surface.Area*Gutter.MultiplicativeCoefficient*RainwaterCalc.Intensity/60.0; }
        }
    }
}
