using System;
using System.Collections.Generic;

namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// One subproblem of the branch and bound: the simplex with the upper cuts made so far, the
    /// lower bounds of the variables (a missing entry is zero), the solution of its relaxation and
    /// the cut it branches on next (the variable at or below the lower cut, or at or above the upper).
    /// </summary>
    public class ConteudoNodoBranchAndBound : IConteudoNodo
    {
        #region Definição de Membros

        private const Double CONST_D_TOLERANCIA = 1e-9;

        private PrimalSimplex _oSimplex;
        private Int32 _iCorteSuperior;
        private Int32 _iCorteInferior;
        private Int32[] _arrRestricoesObjetivo;
        private Int32 _iIndiceVariavel;
        private Double _dValor;
        private Double[] _arrResultados;

        #region Encapsuladores
        /// <summary>
        /// Objective value of the relaxation, an upper limit for every integer solution below it.
        /// </summary>
        public
        Double Valor
        {
            get { return _dValor; }
        }
        #endregion
        #endregion

        #region Definição de Construtores
        /// <summary>
        /// The relaxation's solution is the one the simplex already holds.
        /// </summary>
        public ConteudoNodoBranchAndBound(PrimalSimplex oSimplex, Int32 iCorteSuperior, Int32 iCorteInferior, Int32[] arrRestricoesObjetivo)
        {
            _oSimplex = oSimplex;
            _iCorteSuperior = iCorteSuperior;
            _iCorteInferior = iCorteInferior;
            _arrRestricoesObjetivo = new Int32[oSimplex.FuncaoObjetivo.Elementos.Count];
            Array.Copy(arrRestricoesObjetivo, _arrRestricoesObjetivo, Math.Min(arrRestricoesObjetivo.Length, _arrRestricoesObjetivo.Length));
            _dValor = oSimplex.ValorLimite;
            _arrResultados = oSimplex.Resultados;
        }
        #endregion

        #region Definição dos Métodos

        /// <summary>
        /// Nodes are kept ordered by the value of their relaxation: lower to the left.
        /// </summary>
        public ComparacaoConteudoNodo comparar(IConteudoNodo iConteudo)
        {
            ConteudoNodoBranchAndBound oConteudo = iConteudo as ConteudoNodoBranchAndBound;
            if (oConteudo == null)
            {
                return ComparacaoConteudoNodo.SEM_CONTEXTO;
            }
            if (oConteudo == this)
            {
                return ComparacaoConteudoNodo.IGUAL;
            }
            return oConteudo.Valor <= _dValor ? ComparacaoConteudoNodo.ESQUERDA : ComparacaoConteudoNodo.DIREITA;
        }

        /// <summary>
        /// Index of the first variable whose value is not a whole number, or -1.
        /// </summary>
        public Int32 indiceFracionario()
        {
            for (Int32 i = 0; i < _arrResultados.Length; i++)
            {
                if (Math.Abs(_arrResultados[i] - Math.Round(_arrResultados[i])) > CONST_D_TOLERANCIA)
                {
                    return i;
                }
            }
            return -1;
        }

        public Int32[] valoresInteiros()
        {
            Int32[] arrValores = new Int32[_arrResultados.Length];
            for (Int32 i = 0; i < _arrResultados.Length; i++)
            {
                arrValores[i] = (Int32)Math.Round(_arrResultados[i]);
            }
            return arrValores;
        }

        /// <summary>
        /// The subproblem with the variable at or below the lower cut, or null when it has no solution.
        /// </summary>
        public ConteudoNodoBranchAndBound ramoInferior()
        {
            PrimalSimplex oProblema = new PrimalSimplex(_oSimplex);
            Funcao oCorte = new Funcao(_oSimplex.FuncaoObjetivo.Elementos.Count);
            oCorte.Elementos[_iIndiceVariavel] = 1;
            oProblema.adicionarRestricao(oCorte, _iCorteInferior, Restricao.TiposRestricao.MENOR_OU_IGUAL);

            return resolver(oProblema, _arrRestricoesObjetivo);
        }

        /// <summary>
        /// The subproblem with the variable at or above the upper cut, or null when it has no solution.
        /// </summary>
        public ConteudoNodoBranchAndBound ramoSuperior()
        {
            Int32[] arrLimites = (Int32[])_arrRestricoesObjetivo.Clone();
            arrLimites[_iIndiceVariavel] = Math.Max(arrLimites[_iIndiceVariavel], _iCorteSuperior);

            return resolver(new PrimalSimplex(_oSimplex), arrLimites);
        }

        /// <summary>
        /// Solves the relaxation with every variable at or above its lower bound. The simplex has no
        /// artificial variables, so a bound x &gt;= L is solved as x = L + y, y &gt;= 0: each
        /// restriction's limit drops by its coefficient times L.
        /// </summary>
        private static ConteudoNodoBranchAndBound resolver(PrimalSimplex oProblema, Int32[] arrLimites)
        {
            List<Double> lstObjetivo = oProblema.FuncaoObjetivo.Elementos;
            PrimalSimplex oDeslocado = new PrimalSimplex(new Funcao(oProblema.FuncaoObjetivo), true, false);
            oDeslocado.TempoMaximoMilisegundos = oProblema.TempoMaximoMilisegundos;
            foreach (Restricao oRestricao in oProblema.Restricoes)
            {
                Restricao oNova = new Restricao(oRestricao);
                for (Int32 k = 0; k < arrLimites.Length; k++)
                {
                    oNova.ValorLimite -= oNova.Funcao.Elementos[k] * arrLimites[k];
                }
                oDeslocado.adicionarRestricao(oNova);
            }

            if (!oDeslocado.calcular())
            {
                return null;
            }

            Double[] arrResultados = new Double[lstObjetivo.Count];
            for (Int32 k = 0; k < arrResultados.Length; k++)
            {
                arrResultados[k] = oDeslocado.Resultados[k] + arrLimites[k];
            }

            // Without a first phase the simplex can stop on a point outside a shifted restriction.
            foreach (Restricao oRestricao in oProblema.Restricoes)
            {
                Double dSoma = 0;
                for (Int32 k = 0; k < arrResultados.Length; k++)
                {
                    dSoma += oRestricao.Funcao.Elementos[k] * arrResultados[k];
                }
                if (dSoma > oRestricao.ValorLimite + CONST_D_TOLERANCIA)
                {
                    return null;
                }
            }

            ConteudoNodoBranchAndBound oConteudo = new ConteudoNodoBranchAndBound(oProblema, 0, 0, arrLimites);
            oConteudo._arrResultados = arrResultados;
            oConteudo._dValor = 0;
            for (Int32 k = 0; k < arrResultados.Length; k++)
            {
                oConteudo._dValor += lstObjetivo[k] * arrResultados[k];
            }

            Int32 iFracionario = oConteudo.indiceFracionario();
            if (iFracionario != -1)
            {
                oConteudo._iIndiceVariavel = iFracionario;
                oConteudo._iCorteInferior = (Int32)Math.Floor(arrResultados[iFracionario]);
                oConteudo._iCorteSuperior = oConteudo._iCorteInferior + 1;
            }
            return oConteudo;
        }

        #endregion
    }
}
