namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// A seat model as the calculator sees it: only its width along the row.
    /// </summary>
    public class ModeloAssento
    {
        #region Definição de Membros

        private double _dLargura;

        #region Encapsuladores
        public
        double Largura
        {
            get { return _dLargura; }
            set { _dLargura = value; }
        }
        #endregion
        #endregion

        #region Definição de Construtores
        public ModeloAssento(double dLargura)
        {
            _dLargura = dLargura;
        }
        #endregion
    }
}
