using System;

namespace PririNor.Utilities
{
    // Exceção de uma lista de propriedades que ainda não foi carregada
    public class BRAVAFENPropertyListNotLoadedException : Exception
    {
        public BRAVAFENPropertyListNotLoadedException()
        {
        }
    }
}
