/*
 * Finds how many seats of each model fit in a row and returns them as an ordered list. calcular
 * solves a PrimalSimplex over the model widths, with optional constraints that keep each model's
 * count at least the next one's. It then truncates the solution to integers and fills the leftover
 * length greedily. Finally it hands the counts to OrdenaAssentos. EspacoOcupado, Quantidades and
 * ModelosOrdenados are only set once calcular has run, and numAssentos and espacamentoAssentos
 * read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    public class CalculadoraAuditorio
    {
        #region Definição de Enumerações
        public enum TipoOrdenacao { MAIORES_CENTRO = 0, MAIORES_PONTA, MENORES_CENTRO, MENORES_PONTA };
        #endregion

        #region Definição de Membros
        /// <summary>
        /// Position i in this list matches simplex variable i and Quantidades[i]. The list order is
        /// therefore also the priority order used by diminuirRestos and by the priority
        /// constraints.
        /// </summary>
        List<ModeloAssento> _lstModeloAssento;

        private double _dComprimentoLinha;
        private TipoOrdenacao _eOrdenacao;

        //Resultados
        private double _dEspacoOcupado;
        private int[] _arrQuantidades;
        /// <summary>
        /// Stays null until calcular runs; while it is null, numAssentos and espacamentoAssentos
        /// return 0.
        /// </summary>
        List<ModeloAssento> _lstModelosOrdenados;
        bool _bUsarRegraPrioridade;

        #region Encapsuladores
        public 
        List<ModeloAssento> ModeloAssento
        {
            get { return _lstModeloAssento; }
            set { _lstModeloAssento = value; }
        }
        
        public 
        double ComprimentoLinha
        {
            get { return _dComprimentoLinha; }
            set { _dComprimentoLinha = value; }
        }
        
        public
        TipoOrdenacao Ordenacao
        {
            get { return _eOrdenacao; }
            set { _eOrdenacao = value; }
        }

        public 
        double EspacoOcupado
        {
            get { return _dEspacoOcupado; }
        }

        public 
        int[] Quantidades
        {
            get { return _arrQuantidades; }
        }

        public 
        List<ModeloAssento> ModelosOrdenados
        {
            get { return _lstModelosOrdenados; }
        }

        public
        bool UsarRegraPrioridade
        {
            get { return _bUsarRegraPrioridade; }
            set { _bUsarRegraPrioridade = value; }
        }
        #endregion
        #endregion

        #region Definição de Construtores
        public CalculadoraAuditorio
        (
            double dCumprimentoLinha, TipoOrdenacao eOrdenacao, List<ModeloAssento> lstModeloAssento,
            bool bUsarRegraPrioridade
        )
        {
            _dComprimentoLinha = dCumprimentoLinha;
            // The list is copied, so adicionarModelo and substituirModeloPorIndice change this
            // calculator's list and not the caller's.
            _lstModeloAssento = new List<ModeloAssento>(lstModeloAssento);
            _eOrdenacao = eOrdenacao;
            UsarRegraPrioridade = bUsarRegraPrioridade;
            _lstModelosOrdenados = null;
        }
        public CalculadoraAuditorio(double dCumprimentoLinha, TipoOrdenacao eOrdenacao, List<ModeloAssento> lstModeloAssento)
            : this(dCumprimentoLinha, eOrdenacao, lstModeloAssento, false)
        { }

        public CalculadoraAuditorio(double dCumprimentoLinha, TipoOrdenacao eOrdenacao)
            : this(dCumprimentoLinha, eOrdenacao, new List<ModeloAssento>())
        { }

        public CalculadoraAuditorio(TipoOrdenacao eOrdenacao, List<ModeloAssento> lstModeloAssento)
            : this(0, eOrdenacao, lstModeloAssento)
        { }

        public CalculadoraAuditorio(List<ModeloAssento> lstModeloAssento)
            : this(0, TipoOrdenacao.MAIORES_CENTRO, lstModeloAssento)
        { }

        public CalculadoraAuditorio(double dCumprimentoLinha)
            : this(dCumprimentoLinha, TipoOrdenacao.MAIORES_CENTRO, new List<ModeloAssento>())
        { }

        public CalculadoraAuditorio(TipoOrdenacao eOrdenacao)
            : this(0, eOrdenacao, new List<ModeloAssento>())
        { }

        public CalculadoraAuditorio()
            : this(0, TipoOrdenacao.MAIORES_CENTRO, new List<ModeloAssento>())
        { }
        #endregion

        #region Definição de Métodos

        public int numAssentos()
        {
            int iRetorno = 0;

            if (_lstModelosOrdenados != null)
		    {
			    iRetorno = _lstModelosOrdenados.Count;
		    }

            return iRetorno;
        }

        public double espacamentoAssentos()
        {
            double dRetorno = 0;

            if (_lstModelosOrdenados != null)
            {
                // Splits the free length over the gaps between seats. For example, length 10 with
                // 8 occupied and 5 entries gives 2 / 4 = 0.5.
                dRetorno = (ComprimentoLinha - EspacoOcupado) / (_lstModelosOrdenados.Count - 1);
            }

            return dRetorno;
        }

        public int adicionarModelo(ModeloAssento oModelo)
        {
            _lstModeloAssento.Add(oModelo);
            return _lstModeloAssento.Count - 1;
        }

        public int substituirModeloPorIndice(int iIndice, ModeloAssento oModelo)
        { 
            int iRetorno = 0;
            // An index outside 0..Count-1 appends instead. For example, with Count 3 and index 5
            // the model goes to position 3, and 3 is returned.
            if (_lstModeloAssento.Count > iIndice && 0 <= iIndice)
	        {
		        _lstModeloAssento[iIndice] = oModelo;
                iRetorno = iIndice;
	        }
            else
            {
                iRetorno = adicionarModelo(oModelo);
            }

            return iRetorno;
        }

        #region Métodos Privados
        /// <summary>
        /// Casts each simplex value to int, dropping the fraction, and rebuilds the occupied length
        /// from those whole counts. For example, 2.6 seats of width 0.5 become 2 seats occupying
        /// 1.0. The index i is also used on _lstModeloAssento, so Resultados must not be longer
        /// than the model list.
        /// </summary>
        private void copiarResultados(PrimalSimplex oPrimalSimplex)
        {
            //Espaço Ocupado é somado a partir das quantidades inteiras
            _dEspacoOcupado = 0;

            //Aloca o Vetor de Resultados e o preenche
            _arrQuantidades = new int[oPrimalSimplex.Resultados.Length];
            for (int i = 0; i < oPrimalSimplex.Resultados.Length; i++)
            {
                _arrQuantidades[i] = (int)oPrimalSimplex.Resultados[i];
                _dEspacoOcupado += _arrQuantidades[i] * _lstModeloAssento[i].Largura;
            }
        }

        private void diminuirRestos()
        {
            double dRestoLinha = ComprimentoLinha - _dEspacoOcupado;
            int iIndiceModelo = 1;

            // Model 0 has no predecessor to stay below, so it gets every whole seat that fits in
            // the leftover. This line also requires at least one model.
            if (dRestoLinha >= _lstModeloAssento[0].Largura)
            {
                int iQuantidade = (int)(dRestoLinha / _lstModeloAssento[0].Largura);

                _arrQuantidades[0] += iQuantidade;
                dRestoLinha -= iQuantidade * _lstModeloAssento[0].Largura;
                _dEspacoOcupado += iQuantidade * _lstModeloAssento[0].Largura;
            }

            // Later models are visited in list order and each gets floor(rest / width), so earlier
            // models take the leftover first.
            while (dRestoLinha > 0 && iIndiceModelo < _arrQuantidades.Length)
            {
                if (dRestoLinha >= _lstModeloAssento[iIndiceModelo].Largura)
                {
                    int iQuantidade = (int)(dRestoLinha / _lstModeloAssento[iIndiceModelo].Largura);
                    // Amount by which this model would exceed the previous model's count after
                    // adding the seats.
                    int iDiferenca = _arrQuantidades[iIndiceModelo] + iQuantidade - _arrQuantidades[iIndiceModelo - 1];

                    // Under the priority rule the addition is cut so the count only reaches the
                    // previous model's count. For example, with counts [3,2], rest 1.2 and width
                    // 0.4, 3 seats fit, the excess is 2, so 1 is added and the count becomes 3.
                    if (UsarRegraPrioridade && iDiferenca > 0)
                    {
                        iQuantidade -= iDiferenca;
                    }

                    _arrQuantidades[iIndiceModelo] += iQuantidade;
                    dRestoLinha -= iQuantidade * _lstModeloAssento[iIndiceModelo].Largura;
                    _dEspacoOcupado += iQuantidade * _lstModeloAssento[iIndiceModelo].Largura;
                }

                iIndiceModelo++;
            }
        }

        private void ordenarAssentos()
        {
            // Receives the final Quantidades, so it has to run after diminuirRestos.
            OrdenaAssentos oOrdenador = new OrdenaAssentos(this.ModeloAssento, this.Ordenacao, this.Quantidades);

            _lstModelosOrdenados = oOrdenador.ordenar();
        }
        


        #endregion
        public bool calcular()
        {
            Funcao oFuncao = new Funcao();

            foreach (ModeloAssento oModelo in _lstModeloAssento)
            {
                // Coefficient i is the width of model i.
                oFuncao.inserirElemento(oModelo.Largura);
            }
            // The widths serve as both the objective and the single row constraint, so the
            // objective value is the occupied length; EspacoOcupado is taken from the truncated quantities.
            PrimalSimplex oPrimalSimplex = new PrimalSimplex(oFuncao, true, true);
            // The row constraint is the sum of width_i * x_i ≤ ComprimentoLinha.
            oPrimalSimplex.adicionarRestricao(oFuncao, _dComprimentoLinha, Restricao.TiposRestricao.MENOR_OU_IGUAL);

            #region Restrições da Regra de Prioridade
            if (UsarRegraPrioridade)
            {
                // With n models, n-1 constraints x_i - x_{i+1} ≥ 0 are added. For example, 3
                // models give x0 ≥ x1 and x1 ≥ x2.
                for (int i = 0; i < oPrimalSimplex.FuncaoObjetivo.Elementos.Count - 1; i++)
                {
                    Funcao oFuncaoPrioridadeA = new Funcao(oPrimalSimplex.FuncaoObjetivo.Elementos.Count);

                    oFuncaoPrioridadeA.Elementos[i] = 1;
                    oFuncaoPrioridadeA.Elementos[i + 1] = -1;
                    Restricao oRestricaoPrioridadeA = new Restricao(oFuncaoPrioridadeA, 0, Restricao.TiposRestricao.MAIOR_OU_IGUAL);
                    oPrimalSimplex.adicionarRestricao(oRestricaoPrioridadeA);
                }
            }
            #endregion

            // This result is returned unchanged, and the integer post-processing below runs
            // whatever it is.
            bool bRetorno = oPrimalSimplex.calcular();

            // The order matters: diminuirRestos builds on the counts and occupied length set here,
            // and ordenarAssentos reads the counts after the gaps are filled.
            copiarResultados(oPrimalSimplex);
            diminuirRestos();
            ordenarAssentos();

            return bRetorno;
        }

        #endregion
    }


}
