using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// Lays out the seats of one row from the quantity of each model: the larger seats in the
    /// centre or at the ends of the row.
    /// </summary>
    public class OrdenaAssentos
    {
        #region Definição de Membros

        private List<ModeloAssento> _lstModeloAssento;
        private CalculadoraAuditorio.TipoOrdenacao _eOrdenacao;
        private int[] _arrQuantidades;

        #endregion

        #region Definição de Construtores
        public OrdenaAssentos(List<ModeloAssento> lstModeloAssento, CalculadoraAuditorio.TipoOrdenacao eOrdenacao, int[] arrQuantidades)
        {
            _lstModeloAssento = lstModeloAssento;
            _eOrdenacao = eOrdenacao;
            _arrQuantidades = arrQuantidades;
        }
        #endregion

        #region Definição dos Métodos

        /// <summary>
        /// One entry per seat. The seats are taken from the first one to go at the ends, and placed
        /// alternately at the left and right end, working in towards the centre.
        /// </summary>
        public List<ModeloAssento> ordenar()
        {
            List<ModeloAssento> lstAssentos = new List<ModeloAssento>();
            for (int i = 0; i < _arrQuantidades.Length && i < _lstModeloAssento.Count; i++)
            {
                for (int j = 0; j < _arrQuantidades[i]; j++)
                {
                    lstAssentos.Add(_lstModeloAssento[i]);
                }
            }

            // The larger seats go to the centre when the smaller ones are placed first at the ends.
            bool bMaioresCentro = _eOrdenacao == CalculadoraAuditorio.TipoOrdenacao.MAIORES_CENTRO
                || _eOrdenacao == CalculadoraAuditorio.TipoOrdenacao.MENORES_PONTA;
            List<ModeloAssento> lstOrdem = bMaioresCentro
                ? lstAssentos.OrderBy(oAssento => oAssento.Largura).ToList()
                : lstAssentos.OrderByDescending(oAssento => oAssento.Largura).ToList();

            ModeloAssento[] arrFila = new ModeloAssento[lstOrdem.Count];
            int iEsquerda = 0;
            int iDireita = arrFila.Length - 1;
            for (int i = 0; i < lstOrdem.Count; i++)
            {
                if (i % 2 == 0)
                {
                    arrFila[iEsquerda++] = lstOrdem[i];
                }
                else
                {
                    arrFila[iDireita--] = lstOrdem[i];
                }
            }

            return arrFila.ToList();
        }

        #endregion
    }
}
