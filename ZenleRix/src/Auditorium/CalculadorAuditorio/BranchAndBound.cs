/*
 * Runs a branch-and-bound search seeded from a PrimalSimplex. executar truncates the first value
 * of the simplex's Resultados to an integer cut, puts cut+1 and cut into the root
 * NodoBranchAndBound of a new ArvoreBinaria, and lets that root fill the tree. The integer array,
 * the limit value and a flag are passed by ref into preencherArvore. The integer values it leaves
 * behind are widened to doubles in Resultados, and ValorLimite is reset to 0 before each search.
 */
namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    public class BranchAndBound
    {

        #region Definição de Membros

        private PrimalSimplex _oSimplex;
        private ArvoreBinaria _oArvoreBinaria;
        private double[] _arrResultados;
        private double _dValorLimite;

        #region Encapsuladores
        public 
        double[] Resultados
        {
            get { return _arrResultados; }
            set { _arrResultados = value; }
        }

        public
        double ValorLimite
        {
            get { return _dValorLimite; }
            set { _dValorLimite = value; }
        }

        #endregion

        #endregion

        #region Definição dos Métodos

        #region Construtores
        public BranchAndBound(PrimalSimplex oSimplex)
        {
            _oSimplex = new PrimalSimplex(oSimplex);
        }
        #endregion

        #region Métodos Privados
        private void resultados(int[] arrValoresInteiro)
        {
            _arrResultados = new double[arrValoresInteiro.Length];

            for(int i = 0; i < arrValoresInteiro.Length; i++)
            {
                _arrResultados[i] = arrValoresInteiro[i];
            }
        }
        #endregion

        public void executar()
        {
            int[] arrRestricoesObjetivo = new int[0];
            // Precondition: the simplex passed to the constructor must already carry at least one
            // value in Resultados. For example, 3.7 gives cut 3, so the root content receives 4
            // and 3.
            int iValorCorte = (int)_oSimplex.Resultados[0];

            ConteudoNodoBranchAndBound oConteudoNodo = new ConteudoNodoBranchAndBound(_oSimplex, iValorCorte + 1, iValorCorte, arrRestricoesObjetivo);
            NodoBranchAndBound oNodoRaiz = new NodoBranchAndBound(null, oConteudoNodo);
            

            int[] arrValoresInteiro = new int[_oSimplex.FuncaoObjetivo.Elementos.Count];
            bool bLocalApropriadoEncontrado = true;

            _oArvoreBinaria = new ArvoreBinaria(oNodoRaiz);
            ValorLimite = 0;

            oNodoRaiz.preencherArvore(_oArvoreBinaria, ref arrValoresInteiro, ref _dValorLimite, ref bLocalApropriadoEncontrado);

            resultados(arrValoresInteiro);
        }
        #endregion
    }
}
