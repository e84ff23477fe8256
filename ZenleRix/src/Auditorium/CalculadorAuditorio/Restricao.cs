using System;

namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// A linear restriction: the sum of coefficient times variable, compared with ValorLimite.
    /// </summary>
    public class Restricao
    {
        private Funcao _oFuncao;
        private Double _dValorLimite;
        private TiposRestricao _eRestricao;

        internal Funcao Funcao
        {
            get { return _oFuncao; }
            set { _oFuncao = value; }
        }

        /// <summary>
        /// Valor limite que a restrição estabelece
        /// </summary>
        public Double ValorLimite
        {
            get { return _dValorLimite; }
            set { _dValorLimite = value; }
        }

        /// <summary>
        /// Tipo da restrição
        /// </summary>
        public TiposRestricao TipoRestricao
        {
            get { return _eRestricao; }
            set { _eRestricao = value; }
        }

        public enum TiposRestricao
        {
            MAIOR_OU_IGUAL,
            MENOR_OU_IGUAL
        }

        /// <summary>
        /// Construtor de todos os parâmetros
        /// </summary>
        /// <param name="oFuncao">Função (arrays com os coeficientes) controlada pela restrição</param>
        /// <param name="dValorLimite">Valor limite para a restrição</param>
        /// <param name="eRestricao">Tipo da restrição</param>
        public Restricao(Funcao oFuncao, Double dValorLimite, TiposRestricao eRestricao)
        {
            _oFuncao = oFuncao;
            _dValorLimite = dValorLimite;
            _eRestricao = eRestricao;
        }

        /// <summary>
        /// Construtor por cópia
        /// </summary>
        public Restricao(Restricao oRest)
            : this(new Funcao(oRest.Funcao), oRest.ValorLimite, oRest.TipoRestricao)
        { }

        /// <summary>
        /// Inverte coeficientes e valor limite invertendo assim a restrição aplicado
        /// </summary>
        public void inverter()
        {
            // Multiplying both sides by -1 reverses the inequality. For example, 2x+y <= 6 becomes
            // -2x-y >= -6. The shared Funcao is changed in place.
            _oFuncao.inverter();
            this.ValorLimite = -1 * this.ValorLimite;
            switch (this.TipoRestricao)
            {
                case TiposRestricao.MAIOR_OU_IGUAL:
                    this.TipoRestricao = TiposRestricao.MENOR_OU_IGUAL;
                    break;
                case TiposRestricao.MENOR_OU_IGUAL:
                    this.TipoRestricao = TiposRestricao.MAIOR_OU_IGUAL;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Compara a função da restrição a um array de valores
        /// </summary>
        /// <param name="arrResultados">valores para comparar com a restrição</param>
        /// <returns>True em caso de os valores atenderem a restrição e false caso contrário</returns>
        public Boolean factivel(Double[] arrResultados)
        {
            double dSoma = 0;
            Boolean bRet = true;

            // A result array whose length differs from the coefficient count never satisfies the
            // restriction.
            if (_oFuncao.Elementos.Count != arrResultados.Length)
            {
                bRet = false;
            }
            else
            {
                for (Int32 i = 0; i < _oFuncao.Elementos.Count; i++)
                {
                    dSoma = dSoma + (_oFuncao.Elementos[i] * arrResultados[i]);
                }

                if (TipoRestricao == TiposRestricao.MAIOR_OU_IGUAL)
                {
                    // The comparison is exact, with no tolerance, so a sum that lands just past
                    // the limit through rounding fails.
                    bRet = (dSoma >= ValorLimite);
                }
                else if (TipoRestricao == TiposRestricao.MENOR_OU_IGUAL)
                {
                    bRet = (dSoma <= ValorLimite);
                }
            }

            return bRet;
        }

        public override string ToString()
        {
            // The output is the function text, then the operator, then the limit, for example "...
            // <= 6".
            String sRet = _oFuncao.ToString();
            if (_eRestricao == TiposRestricao.MAIOR_OU_IGUAL)
            {
                sRet = sRet + " >= ";
            }
            else if (_eRestricao == TiposRestricao.MENOR_OU_IGUAL)
            {
                sRet = sRet + " <= ";
            }

            sRet = sRet + _dValorLimite;

            return sRet;
        }
    }
}
