namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// Binary tree whose nodes decide their own placement: each node's comparar says where a new
    /// node goes relative to it.
    /// </summary>
    public class ArvoreBinaria
    {
        #region Definição de Membros

        private Nodo _oNodoRaiz;

        #region Encapsuladores
        public 
        Nodo NodoRaiz
        {
            get { return _oNodoRaiz; }
            set { _oNodoRaiz = value; }
        }
        #endregion
        #endregion

        #region Definição de Construtores

        /// <summary>
        /// Builds a tree holding only a root that wraps the given content.
        /// </summary>
        public ArvoreBinaria(IConteudoNodo iConteudoNodo)
        {
            Nodo oNodoRaiz = new Nodo(null);

            oNodoRaiz.Conteudo = iConteudoNodo;
            _oNodoRaiz = oNodoRaiz;
        }

        public ArvoreBinaria(Nodo oNodoRaiz)
        {
            _oNodoRaiz = oNodoRaiz;
        }

        #endregion

        #region Definição dos Métodos

        public void inserir(Nodo oNovoNodo)
        {
            // Walk stops on reaching an empty child slot, or when comparar answers ACIMA or IGUAL.
            Nodo oNodoAux = _oNodoRaiz;//Nó auxiliar, será atribuído à todos os nós, passando pela raíz até encontrar o local apropriado para inserir o novo nó

            Nodo oNodoAnterior = null;//Nó anterior ao nó auxiliar, receberá, nos cálculos, o nó pai do novo nó
            bool bLocalApropriadoEncontrado = true;
            ComparacaoConteudoNodo eDirecao = ComparacaoConteudoNodo.SEM_CONTEXTO;//Indica direita, esquerda ou acima

            while (oNodoAux != null && bLocalApropriadoEncontrado != false)
            {

                eDirecao = oNodoAux.comparar(oNovoNodo);

                if(eDirecao == ComparacaoConteudoNodo.ESQUERDA)
                {
                    oNodoAnterior = oNodoAux;
                    oNodoAux = oNodoAux.NodoEsquerda;
                }
                else if (eDirecao == ComparacaoConteudoNodo.DIREITA)
                {
                    oNodoAnterior = oNodoAux;
                    oNodoAux = oNodoAux.NodoDireita;
                }
                else if(eDirecao == ComparacaoConteudoNodo.ACIMA)
                {
                    bLocalApropriadoEncontrado = false;
                }
                else if (eDirecao == ComparacaoConteudoNodo.IGUAL)
                {
                    oNodoAux.Conteudo = oNovoNodo.Conteudo;
                    bLocalApropriadoEncontrado = false;
                }

            }

            // After a left or right descent oNodoAux is null and oNodoAnterior is the parent that
            // gets the new node.
            if (eDirecao != ComparacaoConteudoNodo.IGUAL)
	        {
                oNovoNodo.NodoPai = oNodoAnterior;
            

                if(eDirecao == ComparacaoConteudoNodo.ESQUERDA)
                {
                    oNodoAnterior.NodoEsquerda = oNovoNodo;
                }
                else if(eDirecao == ComparacaoConteudoNodo.DIREITA)
                {
                    oNodoAnterior.NodoDireita = oNovoNodo;
                }
                else if(eDirecao == ComparacaoConteudoNodo.ACIMA)
                {
                    // ACIMA puts the new node between oNodoAnterior and the node it stopped at,
                    // which becomes the new node's child.
                    oNodoAux.NodoPai = oNovoNodo;

                    // The new node takes the displaced one's place: the root, or the same side of
                    // oNodoAnterior.
                    if(oNodoAnterior == null)
                    {
                        _oNodoRaiz = oNovoNodo;
                    }
                    else if(oNodoAnterior.NodoEsquerda == oNodoAux)
                    {
                        oNodoAnterior.NodoEsquerda = oNovoNodo;
                    }
                    else
                    {
                        oNodoAnterior.NodoDireita = oNovoNodo;
                    }

                    // The side of the new node that receives the displaced one comes from comparing
                    // the new node with the displaced one.
                    if(oNovoNodo.comparar(oNodoAux) == ComparacaoConteudoNodo.ESQUERDA)
                    {
                        oNovoNodo.NodoEsquerda = oNodoAux;
                    }
                    else if(oNovoNodo.comparar(oNodoAux) == ComparacaoConteudoNodo.DIREITA)
                    {
                        oNovoNodo.NodoDireita = oNodoAux;
                    }
                }
	        }

        }

        public int maiorProfundidade()
        {
            return (_oNodoRaiz.maiorProfundidadeFilhos());
        }

        public int numeroNodos()
        {
            // Adds 1 for the root itself.
            return (_oNodoRaiz.numeroNodosFilhos() + 1);
        }

        #endregion
    }
}
