using System;

namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// Node of the branch and bound tree. Filling the tree solves the node's two branches, keeps the
    /// best whole-number solution found and goes down only into branches that can still beat it.
    /// </summary>
    public class NodoBranchAndBound : Nodo
    {
        #region Definição de Construtores
        public NodoBranchAndBound(Nodo oNodoPai, ConteudoNodoBranchAndBound oConteudo)
            : base(oNodoPai)
        {
            Conteudo = oConteudo;
        }
        #endregion

        #region Definição dos Métodos

        /// <summary>
        /// arrValoresInteiro and dValorLimite hold the best solution so far and its value.
        /// bContinuar turns false once a solution reaches the value of this node's relaxation,
        /// which no other branch can exceed.
        /// </summary>
        public void preencherArvore(ArvoreBinaria oArvore, ref int[] arrValoresInteiro, ref double dValorLimite, ref bool bContinuar)
        {
            ConteudoNodoBranchAndBound oConteudo = (ConteudoNodoBranchAndBound)Conteudo;

            for (int iRamo = 0; iRamo < 2 && bContinuar; iRamo++)
            {
                ConteudoNodoBranchAndBound oRamo = iRamo == 0 ? oConteudo.ramoInferior() : oConteudo.ramoSuperior();

                // A branch without a solution, or that cannot beat the best one, is cut off.
                if (oRamo == null || oRamo.Valor <= dValorLimite)
                {
                    continue;
                }

                if (oRamo.indiceFracionario() == -1)
                {
                    arrValoresInteiro = oRamo.valoresInteiros();
                    dValorLimite = oRamo.Valor;
                    if (Math.Abs(dValorLimite - oConteudo.Valor) < 1e-9)
                    {
                        bContinuar = false;
                    }
                    continue;
                }

                NodoBranchAndBound oNodoFilho = new NodoBranchAndBound(this, oRamo);
                oArvore.inserir(oNodoFilho);
                oNodoFilho.preencherArvore(oArvore, ref arrValoresInteiro, ref dValorLimite, ref bContinuar);
            }
        }

        #endregion
    }
}
