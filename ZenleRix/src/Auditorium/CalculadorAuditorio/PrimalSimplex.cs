using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// Métodos simplex para resolução de uma função (problema de programação linear)
    /// Algorítimo de solução baseado no passo-a-passo descrito no link:
    /// http://www.pucrs.br/famat/viali/graduacao/pesquisaop/Slides/Cap03b.pdf
    /// Atenção: não utiliza variáveis artificiais
    /// </summary>
    public class PrimalSimplex
    {
        /// <summary>
        /// calcular negates this objective in place when minimising, so the caller's Funcao is left
        /// negated after the run.
        /// </summary>
        private Funcao _oFuncaoObjetivo;
        private bool _bUsarInteiros;
        private bool _bMaximizar;
        private StatusSimplex _eUltimaAcao;
        private Int64 _lUltimaExecucao;
        private Double[] _arrResultados;
        private Double _dValorLimite;
        private Int32 _iTempoMaximoMilisegundos;

        private List<Restricao> _lstRestricoes;

        //Valores auxiliares para facilitar o cálculo
        private Double _dZ;
        /// <summary>
        /// Entry i is the tableau column of the basic variable for row i. Decision variables use
        /// columns 0..n-1 and slack variables use columns n..n+m-1.
        /// </summary>
        private Int32[] _arrColunaBase;
        private Double[] _arrTermosIndependentes;
        /// <summary>
        /// This is the objective row of the tableau. It has one entry per decision column and one
        /// per slack column.
        /// </summary>
        private Double[] _arrLinhaEvidencia;
        /// <summary>
        /// There is one row per restriction, and each row is n+m wide. For example, 2 variables and
        /// 3 restrictions give a 3x5 matrix.
        /// </summary>
        private Double[][] _matCoeficientes;

        /// <summary>
        /// Função objetivo do problema
        /// </summary>
        public Funcao FuncaoObjetivo
        {
            get { return _oFuncaoObjetivo; }
            set { _oFuncaoObjetivo = value; }
        }

        /// <summary>
        /// Se chegará apenas em resultados inteiros
        /// </summary>
        public Boolean UsarInteiros
        {
            get { return _bUsarInteiros; }
            set { _bUsarInteiros = value; }
        }

        /// <summary>
        /// Se a função será maximizada (verdadeiro) ou minimizada (falso)
        /// </summary>
        public Boolean Maximizar
        {
            get { return _bMaximizar; }
            set { _bMaximizar = value; }
        }

        /// <summary>
        /// A última ação feita pelo método Simplex
        /// </summary>
        public StatusSimplex UltimaAcao
        {
            get { return _eUltimaAcao; }
            set { _eUltimaAcao = value; }
        }

        /// <summary>
        /// Tempo (milisegundos) da última execução do método de resolução
        /// </summary>
        public Int64 UltimaExecucao
        {
            get { return _lUltimaExecucao; }
            set { _lUltimaExecucao = value; }
        }

        /// <summary>
        /// Vetor dos resultados das incognitas da função na ordem de declaração
        /// </summary>
        public Double[] Resultados
        {
            get { return _arrResultados; }
        }

        /// <summary>
        /// Valor limite calculado para a função
        /// </summary>
        public Double ValorLimite
        {
            get { return _dValorLimite; }
        }

        /// <summary>
        /// Tempo máximo (em milisegundos) que o método deve levar para encontrar os resultados
        /// </summary>
        public Int32 TempoMaximoMilisegundos
        {
            get { return _iTempoMaximoMilisegundos; }
            set { _iTempoMaximoMilisegundos = value; }
        }

        internal List<Restricao> Restricoes
        {
            get { return _lstRestricoes; }
        }

        /// <summary>
        /// Enumerador que armazena o ultimo status do simplex, útil para estudos
        /// do algoritmo de resolução (pode ser consultado)
        /// </summary>
        public enum StatusSimplex
        {
            SIMPLEX_ZERADO,
            ATRIBUTOS_INICIADOS,
            TABELA_CRIADA,
            ESCOLHIDA_VARIAVEL_ENTRADA,
            ESCOLHIDA_VARIAVEL_SAIDA,
            ATUALIZADOS_COEFICIENTES_ENTRADA,
            ATUALIZADOS_COEFICIENTES_MANTIDOS,
            ATUALIZADOS_COEFICIENTES_EVIDENCIA,
            CALCULO_FINALIZADO,
            CALCULO_INTERROMPIDO
        }

        /// <summary>
        /// Construtor adicionando um valor para a função sem necessidade de passar o vetor
        /// </summary>
        /// <param name="oFuncaoObjetivo">Função que será calculada</param>
        /// <param name="bMaximizar">Se a função será maximizada (verdadeiro) ou minimizada (falso)</param>
        /// <param name="bUsarInteiros">Se resultados serão apenas inteiros</param>
        public PrimalSimplex(Funcao oFuncaoObjetivo, Boolean bMaximizar, Boolean bUsarInteiros)
        {
            _oFuncaoObjetivo = oFuncaoObjetivo;
            _bMaximizar = bMaximizar;
            _bUsarInteiros = bUsarInteiros;
            _lstRestricoes = new List<Restricao>();
            _eUltimaAcao = StatusSimplex.SIMPLEX_ZERADO;
            // This is the default time budget. calcular stops pivoting once it runs out and keeps
            // whatever tableau it has reached.
            _iTempoMaximoMilisegundos = 50;
        }

        /// <summary>
        /// Construtor com função nova, maximizando resultados por padrão, com resultados reais
        /// </summary>
        /// <param name="oFuncaoObjetivo">Função a ser utilizada (recebe apenas a função objetivo, sem valores de restrição)</param>
        public PrimalSimplex(Funcao oFuncaoObjetivo) : this(oFuncaoObjetivo, true, false) { }

        /// <summary>
        /// Construtor de setup padrão, com uma função objetivo nova
        /// </summary>
        public PrimalSimplex() : this(new Funcao(), true, false) { }

        /// <summary>
        /// Construtor copia
        /// </summary>
        public PrimalSimplex(PrimalSimplex oSimplexOriginal)
            : this(new Funcao(oSimplexOriginal.FuncaoObjetivo), oSimplexOriginal._bMaximizar, oSimplexOriginal.UsarInteiros)
        {
            // The results array is shared with the source solver, not copied.
            _arrResultados = oSimplexOriginal.Resultados;
            UltimaAcao = oSimplexOriginal.UltimaAcao;
            UltimaExecucao = oSimplexOriginal.UltimaExecucao;
            _dValorLimite = oSimplexOriginal.ValorLimite;
            TempoMaximoMilisegundos = oSimplexOriginal.TempoMaximoMilisegundos;
            // The list itself is new, but its Restricao objects are the same instances as in the
            // original.
            _lstRestricoes = new List<Restricao>(oSimplexOriginal._lstRestricoes);
        }

        /// <summary>
        /// Método para adicioanar uma restrição ao número de equações resolvidas
        /// </summary>
        /// <param name="oRestricao">Restrição a ser resolvida</param>
        public Int32 adicionarRestricao(Restricao oRestricao)
        {
            // Greater-or-equal rows are negated into less-or-equal so that every row can take a +1
            // slack. For example, x+y >= 4 becomes -x-y <= -4. Without artificial variables, such
            // a row then starts with a negative right-hand side. The caller's Restricao object is
            // modified.
            if (oRestricao.TipoRestricao == Restricao.TiposRestricao.MAIOR_OU_IGUAL)
                oRestricao.inverter();

            _lstRestricoes.Add(oRestricao);
            return _lstRestricoes.Count;
        }

        /// <summary>
        /// Método para adicionar uma restrição ao numero de equações solvidas
        /// </summary>
        /// <param name="oFuncao">Função que representa a restrição (soma dos valores necessário para atigir no máximo ou no mínimo o valor de limite)</param>
        /// <param name="dValorLimite">Valor referente a restrição</param>
        /// <param name="eTipoRestricao">Se o valor da restrição é menor, maior ou igual ao valor limite</param>
        public Int32 adicionarRestricao(Funcao oFuncao, Double dValorLimite, Restricao.TiposRestricao eTipoRestricao)
        {
            Restricao oRestricao = new Restricao(oFuncao, dValorLimite, eTipoRestricao);
            return adicionarRestricao(oRestricao);
        }

        /// <summary>
        /// Retorna o índice da variável na base ou -1 em caso de não achar a variável
        /// </summary>
        /// <param name="iIndice">Índice da variável</param>
        /// <returns></returns>
        private Int32 indiceNaBase(Int32 iIndice)
        {
            Int32 iRet = -1;
            for(Int32 i = 0; i < _arrColunaBase.Length; i++)
            {
                Int32 iCoeficiente = _arrColunaBase[i];
                if (iCoeficiente == iIndice)
                {
                    iRet = i;
                    break;
                }
            }
            return iRet;
        }

        /// <summary>
        /// Retorna true caso uma variável esteja na base
        /// </summary>
        /// <param name="iIndice">Índice da variável</param>
        /// <returns></returns>
        private Boolean estaNaBase(Int32 iIndice)
        {
            Boolean bRet = false;
            if (indiceNaBase(iIndice) != -1)
                bRet = true;

            return bRet;
        }

        /// <summary>
        /// Método interno para criar arrays de armazenadores do valores
        /// </summary>
        private void iniciarAtributosCalculo()
        {
            // Array sizes come from the counts at the time of the call. Restrictions added later
            // only take effect on the next calcular.
            _arrColunaBase = new Int32[_lstRestricoes.Count];
            _arrTermosIndependentes = new Double[_lstRestricoes.Count];
            _arrLinhaEvidencia = new Double[(_lstRestricoes.Count + _oFuncaoObjetivo.Elementos.Count)];
            _matCoeficientes = new Double[_lstRestricoes.Count][];

            for (Int32 i = 0; i < _lstRestricoes.Count; i++)
            {
                _matCoeficientes[i] = new Double[(_lstRestricoes.Count + _oFuncaoObjetivo.Elementos.Count)];
            }

            _dZ = 0;
            _arrResultados = new Double[_oFuncaoObjetivo.Elementos.Count];
            _dValorLimite = 0;
            _eUltimaAcao = StatusSimplex.ATRIBUTOS_INICIADOS;
        }

        /// <summary>
        /// Verifica a possibilidade de solução do sistema
        /// </summary>
        /// <returns>true em caso de bom funcionamento</returns>
        private Boolean verificaConsistencia()
        {
            Boolean bRet = false;
            // An empty objective or an empty restriction list marks the run as interrupted.
            if (FuncaoObjetivo.Elementos.Count < 1 || Restricoes.Count < 1)
            {
                bRet = true;
                _eUltimaAcao = StatusSimplex.CALCULO_INTERROMPIDO;
            }

            foreach (Restricao oRestricao in _lstRestricoes)
            {
                // Every restriction must have exactly one coefficient per objective variable.
                if (oRestricao.Funcao.Elementos.Count != FuncaoObjetivo.Elementos.Count)
                {
                    bRet = true;
                    _eUltimaAcao = StatusSimplex.CALCULO_INTERROMPIDO;
                }
            }

            return !bRet;
        }

        /// <summary>
        /// Primeiro passo do algoritmo de solução, executa os passos 1 ao 3 da solução
        /// </summary>
        private Boolean passosUmAoTres()
        {
            iniciarAtributosCalculo();

            for (Int32 j = 0; j < _arrColunaBase.Length; j++)
            {
                // The starting basis is each row's own slack: row j is basic in column n+j with
                // coefficient 1.
                _arrColunaBase[j] = _oFuncaoObjetivo.Elementos.Count + j;

                _arrTermosIndependentes[j] = _lstRestricoes[j].ValorLimite;

                for (Int32 k = 0; k < _lstRestricoes[j].Funcao.Elementos.Count; k++)
                {
                    _matCoeficientes[j][k] = _lstRestricoes[j].Funcao.Elementos[k];
                }

                _matCoeficientes[j][_arrColunaBase[j]] = 1;
            }

            for (Int32 k = 0; k < _oFuncaoObjetivo.Elementos.Count; k++)
            {
                // Objective coefficients are stored negated. A negative entry then means that
                // raising that variable increases Z.
                _arrLinhaEvidencia[k] = _oFuncaoObjetivo.Elementos[k] * -1;
            }

            _dZ = 0;
            _eUltimaAcao = StatusSimplex.TABELA_CRIADA;
            return verificaConsistencia();

        }

        /// <summary>
        /// Método para executar a etapa do algoritmo de escolher uma variável para entrar na base
        /// </summary>
        /// <returns>índice da variável (retorna -1 caso não haja variável que atenda os requisitos)</returns>
        private Int32 passoQuatro()
        {
            Int32 iRet = -1;
            // The threshold starts at zero, so only strictly negative entries can enter. If none
            // exist, -1 is returned, which ends the iteration as optimal. Because the comparison
            // is strict, ties keep the lowest column index.
            Double dMenorValor = 0;

            for (Int32 i = 0; i < _arrLinhaEvidencia.Length; i++)
            {
                if (_arrLinhaEvidencia[i] < dMenorValor)
                {
                    if (!estaNaBase(i))
                    {
                        dMenorValor = _arrLinhaEvidencia[i];
                        iRet = i;
                    }
                }
            }

            _eUltimaAcao = StatusSimplex.ESCOLHIDA_VARIAVEL_ENTRADA;
            return iRet;
        }

        /// <summary>
        /// Método para executar a etapa do algoritmo de escolher qual variável sairá da base
        /// </summary>
        /// <param name="iIndiceEntrada">Variável que entrará na base calculada no método passoQuatro</param>
        /// <returns>Índice da variável que sairá da base, -1 em caso de função não resolvivel</returns>
        private Int32 passoCinco(Int32 iIndiceEntrada)
        {
            Int32 iRet = -1;

            // Ratio test: pick the smallest b_i / a_ie among rows with a positive a_ie. Ties keep
            // the first row. A result of -1 means the entering column has no positive coefficient,
            // which is treated as unsolvable.
            Double dMenorValor = Double.MaxValue;

            for (Int32 i = 0; i < _arrTermosIndependentes.Length; i++)
            {
                Double dCalculo = _arrTermosIndependentes[i] / _matCoeficientes[i][iIndiceEntrada];
                if (dCalculo < dMenorValor && dCalculo != Double.NaN && _matCoeficientes[i][iIndiceEntrada] > 0)
                {
                    dMenorValor = dCalculo;
                    iRet = i;
                }

            }

            _eUltimaAcao = StatusSimplex.ESCOLHIDA_VARIAVEL_SAIDA;
            return iRet;
        }

        /// <summary>
        /// Método para executar a etapa do algoritmo de atualizar as matrizes e vetores de resolução do algoritmo
        /// </summary>
        /// <param name="iIndiceEntrada">Valor que entrará na base</param>
        /// <param name="iIndiceSaida">Valor que sairá da base</param>
        private void passoSeis(Int32 iIndiceEntrada, Int32 iIndiceSaida)
        {
            // This is the pivot element. It is positive because passoCinco only picks rows whose
            // coefficient is above zero.
            Double dCoeficienteEntrada = _matCoeficientes[iIndiceSaida][iIndiceEntrada];

            Double[] arrCoeficienteSaidaAtualizada = new Double[_matCoeficientes[iIndiceSaida].Length];
            
            for (Int32 i = 0; i < _arrLinhaEvidencia.Length; i++)
            {
                arrCoeficienteSaidaAtualizada[i] = _matCoeficientes[iIndiceSaida][i] / dCoeficienteEntrada;
            }

            // The pivot row and its right-hand side must be normalised before the other rows are
            // eliminated, because the elimination reads the updated row.
            _arrTermosIndependentes[iIndiceSaida] = _arrTermosIndependentes[iIndiceSaida] / dCoeficienteEntrada;

            _matCoeficientes[iIndiceSaida] = arrCoeficienteSaidaAtualizada;

            _arrColunaBase[iIndiceSaida] = iIndiceEntrada;

            _eUltimaAcao = StatusSimplex.ATUALIZADOS_COEFICIENTES_ENTRADA;

            for (Int32 i = 0; i < _matCoeficientes.Length; i++)
            {
                if (i != iIndiceSaida)
                {
                    // This clears the entering column from every other row. For example, an entry
                    // of 3 with a normalised pivot row gives row minus 3 times the pivot row.
                    Double dMultiplicador = -1 * _matCoeficientes[i][iIndiceEntrada];
                    for (Int32 j = 0; j < _matCoeficientes[i].Length; j++)
                    {
                        _matCoeficientes[i][j] = (dMultiplicador * _matCoeficientes[iIndiceSaida][j]) + _matCoeficientes[i][j];
                    }

                    _arrTermosIndependentes[i] = (dMultiplicador * _arrTermosIndependentes[iIndiceSaida]) + _arrTermosIndependentes[i];
                }
            }

            _eUltimaAcao = StatusSimplex.ATUALIZADOS_COEFICIENTES_MANTIDOS;

            // The objective row gets the same elimination. Z accumulates minus the entering entry
            // times the pivot right-hand side.
            Double dMultiplicadorEvidencia = -1 * _arrLinhaEvidencia[iIndiceEntrada];
            for (Int32 i = 0; i < _arrLinhaEvidencia.Length; i++)
            {
                _arrLinhaEvidencia[i] = (dMultiplicadorEvidencia * _matCoeficientes[iIndiceSaida][i]) + _arrLinhaEvidencia[i];
            }

            _dZ = (dMultiplicadorEvidencia * _arrTermosIndependentes[iIndiceSaida]) + _dZ;

            _eUltimaAcao = StatusSimplex.ATUALIZADOS_COEFICIENTES_EVIDENCIA;
        }

        /// <summary>
        /// Método para setar os valores do array de resultados ao ser completada a tabela
        /// </summary>
        private void atualizaResultados()
        {
            // Basic decision variables take their row's right-hand side and nonbasic ones are
            // zero. Slack values are not reported.
            for (Int32 i = 0; i < _arrResultados.Length; i++)
            {
                Int32 iCoeficienteNaBase = indiceNaBase(i);
                if (iCoeficienteNaBase != -1)
                {
                    _arrResultados[i] = _arrTermosIndependentes[iCoeficienteNaBase];
                }
                else
                {
                    _arrResultados[i] = 0;
                }
            }

            // When the problem was a minimisation, this value refers to the negated objective.
            _dValorLimite = _dZ;
            _eUltimaAcao = StatusSimplex.CALCULO_FINALIZADO;
        }

        /// <summary>
        /// Valida se os resultados são válidos
        /// </summary>
        /// <returns>true ou false se há resultados não permitidos</returns>
        private Boolean validaResultados()
        {
            Boolean bRet = true;

            // One negative result discards everything: the arrays are reset to zeros and the run
            // is marked interrupted.
            foreach(Double d in _arrResultados)
            {
                if (d < 0)
                {
                    iniciarAtributosCalculo();
                    _eUltimaAcao = StatusSimplex.CALCULO_INTERROMPIDO;
                    bRet = false;
                    break;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Método para arredondar os valores usando o Branch and Bound
        /// </summary>
        private void arredondar()
        {
            // The branch and bound receives this solver, and its results replace the continuous
            // ones.
            BranchAndBound oB_a_B = new BranchAndBound(this);
            oB_a_B.executar();
            _arrResultados = oB_a_B.Resultados;
            _dValorLimite = oB_a_B.ValorLimite;
        }

        /// <summary>
        /// Método para calcular os valors aplicando o Método Simplex
        /// </summary>
        public Boolean calcular()
        {
            Stopwatch oCronometro;
            Boolean bContinuar = true;
            Int32 iVarEntrada = -1;
            Int32 iVarSaida = -1;

            oCronometro = new Stopwatch();
            oCronometro.Start();

            // Minimisation becomes maximisation by negating the objective once. The flag is then
            // set so a later call does not negate it again.
            if (!_bMaximizar)
            {
                _oFuncaoObjetivo.inverter();
                _bMaximizar = true;
            }

            if (!passosUmAoTres())
            {
                bContinuar = false;
            }
            else
            {
                iVarEntrada = passoQuatro();
            }

            
            // The loop ends when the solution is optimal (-1), when no leaving row exists, or when
            // the time budget runs out. A timeout still publishes results from the partial
            // tableau.
            while (iVarEntrada != -1 && bContinuar && (oCronometro.ElapsedMilliseconds < _iTempoMaximoMilisegundos))
            {
                iVarSaida = passoCinco(iVarEntrada);

                if (iVarSaida == -1)
                {
                    bContinuar = false;
                }
                else
                {
                    passoSeis(iVarEntrada, iVarSaida);

                    iVarEntrada = passoQuatro();
                }
            }

            oCronometro.Stop();
            _lUltimaExecucao = oCronometro.ElapsedMilliseconds;

            // Results are written only if the run was not interrupted. Otherwise the arrays keep
            // the last initialisation and the run returns false.
            if (_eUltimaAcao != StatusSimplex.CALCULO_INTERROMPIDO)
            {
                atualizaResultados();

                if (_bUsarInteiros)
                    arredondar();
            }


            return _eUltimaAcao != StatusSimplex.CALCULO_INTERROMPIDO && validaResultados();
        }

        /// <summary>
        /// Verifica se um array de resultados satisfaz todas as restrições e requisitos desse problema de programação linear
        /// </summary>
        /// <param name="arrResultados">Array de resultados a serem comparados com as restrições e requisitos do problema de programação linear resolvido</param>
        /// <returns>Verdadeiro se atender as restrições</returns>
        public Boolean factivel(double[] arrResultados)
        {
            Boolean bRet = true;
            //Verifica se os valores deveriam ser inteiros
            if (_bUsarInteiros)
            {
                foreach (Double d in arrResultados)
                {
                    Double dAnterior = d;
                    // Each value is compared with its truncation. For example, 2.5 - 2 = 0.5 is
                    // non-zero, so the array is rejected.
                    Int32 iAnterior = (Int32)dAnterior;
                    if(dAnterior - iAnterior != 0){
                        bRet = false;
                        break;
                    }
                }
            }

            //Verifica se todas as restrições foram atendidas
            if (bRet)
            {
                // Checking stops at the first violated restriction.
                foreach (Restricao r in _lstRestricoes)
                {
                    if (!r.factivel(arrResultados))
                    {
                        bRet = false;
                        break;
                    }
                }
            }

            return bRet;
        }
    }
}
