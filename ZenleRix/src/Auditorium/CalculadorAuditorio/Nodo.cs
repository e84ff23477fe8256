using System;

namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// Node of ArvoreBinaria: its content, its parent and its two children.
    /// </summary>
    public class Nodo
    {
        #region Definição de Membros

        private IConteudoNodo _iConteudo;
        private Nodo _oNodoEsquerda;
        private Nodo _oNodoDireita;
        private Nodo _oNodoPai;

        #region Encapsuladores
        public
        IConteudoNodo Conteudo
        {
            get { return _iConteudo; }
            set { _iConteudo = value; }
        }

        public
        Nodo NodoEsquerda
        {
            get { return _oNodoEsquerda; }
            set { _oNodoEsquerda = value; }
        }

        public
        Nodo NodoDireita
        {
            get { return _oNodoDireita; }
            set { _oNodoDireita = value; }
        }

        public
        Nodo NodoPai
        {
            get { return _oNodoPai; }
            set { _oNodoPai = value; }
        }
        #endregion
        #endregion

        #region Definição de Construtores
        public Nodo(Nodo oNodoPai)
        {
            _oNodoPai = oNodoPai;
        }
        #endregion

        #region Definição dos Métodos

        /// <summary>
        /// Where oNodo goes relative to this node, as this node's content decides.
        /// </summary>
        public virtual ComparacaoConteudoNodo comparar(Nodo oNodo)
        {
            if (_iConteudo == null || oNodo.Conteudo == null)
            {
                return ComparacaoConteudoNodo.SEM_CONTEXTO;
            }
            return _iConteudo.comparar(oNodo.Conteudo);
        }

        /// <summary>
        /// Number of levels below this node: 0 for a leaf.
        /// </summary>
        public int maiorProfundidadeFilhos()
        {
            int iEsquerda = _oNodoEsquerda == null ? 0 : _oNodoEsquerda.maiorProfundidadeFilhos() + 1;
            int iDireita = _oNodoDireita == null ? 0 : _oNodoDireita.maiorProfundidadeFilhos() + 1;
            return Math.Max(iEsquerda, iDireita);
        }

        /// <summary>
        /// Number of nodes below this node, not counting itself.
        /// </summary>
        public int numeroNodosFilhos()
        {
            int iNumero = 0;
            if (_oNodoEsquerda != null)
            {
                iNumero += _oNodoEsquerda.numeroNodosFilhos() + 1;
            }
            if (_oNodoDireita != null)
            {
                iNumero += _oNodoDireita.numeroNodosFilhos() + 1;
            }
            return iNumero;
        }

        #endregion
    }
}
