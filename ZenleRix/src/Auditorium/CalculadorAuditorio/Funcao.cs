using System;
using System.Collections.Generic;

namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// A linear function: one coefficient per variable, in the order the variables were declared.
    /// </summary>
    public class Funcao
    {
        #region Definição de Membros

        private List<Double> _lstElementos;

        #region Encapsuladores
        public
        List<Double> Elementos
        {
            get { return _lstElementos; }
            set { _lstElementos = value; }
        }
        #endregion
        #endregion

        #region Definição de Construtores

        public Funcao()
        {
            _lstElementos = new List<Double>();
        }

        /// <summary>
        /// A function of iNumeroElementos variables, all with coefficient zero.
        /// </summary>
        public Funcao(Int32 iNumeroElementos)
        {
            _lstElementos = new List<Double>(new Double[iNumeroElementos]);
        }

        /// <summary>
        /// Construtor por cópia
        /// </summary>
        public Funcao(Funcao oFuncao)
        {
            _lstElementos = new List<Double>(oFuncao.Elementos);
        }

        #endregion

        #region Definição dos Métodos

        /// <summary>
        /// Adds a variable with the given coefficient and returns its index.
        /// </summary>
        public Int32 inserirElemento(Double dElemento)
        {
            _lstElementos.Add(dElemento);
            return _lstElementos.Count - 1;
        }

        /// <summary>
        /// Multiplies every coefficient by -1.
        /// </summary>
        public void inverter()
        {
            for (Int32 i = 0; i < _lstElementos.Count; i++)
            {
                _lstElementos[i] = -1 * _lstElementos[i];
            }
        }

        #endregion
    }
}
