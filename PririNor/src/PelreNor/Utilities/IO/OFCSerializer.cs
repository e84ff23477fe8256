namespace PelreNor.Utilities.IO
{
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    /**
     *Classe estática para serializar e desserializar objetos.
     * 
     * Versão: 1.0.0.
     */
    public class OFCSerializer
    {
        // construtor privado para não permitir objetos instânciados para
        // simular método estático
        private OFCSerializer()
        {
        }

        /**
         * Serializa e desserializa um objeto.
         * 
         * Parametros: 
         *  "objSource" - Objeto a ser clonado.
        */
        public static object Clone(object objSource)
        {
            // memória para guardar o objeto
            MemoryStream objMemory = new MemoryStream();
            // formatador do objeto
            BinaryFormatter objBinFormatter = new BinaryFormatter();
            // serializa o objeto na memória
            objBinFormatter.Serialize(objMemory, objSource);
            // volta para a posição inicial
            objMemory.Position = 0;
            // Desserializa, ou seja, retorna um objeto do objetoMemória
            object objDest = objBinFormatter.Deserialize(objMemory);
            // fecha a memória
            objMemory.Close();

            // The copy shares no references with objSource. Every type in the object graph must be
            // marked Serializable, or Serialize throws.
            return objDest;
        }

        /// <summary>
        /// Private constructor and static members only. This helper backs both public serialize
        /// methods.
        /// </summary>
        private static byte[] DoSerialize (object objSource)
        {
            MemoryStream objMemory = new MemoryStream();
            try
            {
                BinaryFormatter objBinFormatter = new BinaryFormatter();

                objBinFormatter.Serialize(objMemory, objSource);
                // ToArray copies the whole buffer whatever the position is, and it runs before the
                // finally closes the stream.
                return objMemory.ToArray();
            }
            finally
            {
                objMemory.Close();
            }
        }
        /**
         * Serializa e retorna o valor como Stream.
         * 
         * Parametros:
         *  "objSource" - objeto a ser serializado.
        */
        public static Stream SerializeToStream(object objSource)
        {
            // The bytes are copied into a second, independent stream, so the returned stream is
            // not tied to the one closed in DoSerialize.
            byte[] arrBytes = DoSerialize(objSource);

            MemoryStream objMemory = new MemoryStream();
            objMemory.Write(arrBytes, 0, arrBytes.Length);
            // Writing leaves the position at the end; it is reset so the caller reads from the
            // first byte. The caller owns and disposes the stream.
            objMemory.Position = 0;
            return objMemory;
        }

        /**
         * Serializa e retorna o valor como array de bytes.
         * 
         * Parametros: 
         *  "objSource" - objeto a ser serializado.
         */
        public static byte[] SerializeToBytes(object objSource)
        {
            return DoSerialize (objSource);
        }

        /**
         * Desserializa de array de bytes para objeto.
         * 
         * Parametros: 
         *  "arrBytes" - array de bytes a ser desserealizado.
         */
        public static object Deserialize(byte[] arrBytes)
        {
            // The stream wraps the array without copying it and is not closed here.
            MemoryStream objMemory = new MemoryStream(arrBytes, 0, arrBytes.Length);
            return Deserialize(objMemory);
        }

        /**
         * Desserializa de Stream para objeto.
         * 
         * Parametros: 
         *  "objStream" - objeto de I/S a ser desserializado.
        */
        public static object Deserialize(Stream objStream)
        {
            BinaryFormatter objBinFormatter = new BinaryFormatter();
            // Reads from the stream's current position and leaves the stream open. Positioning and
            // closing it are the caller's job.
            return objBinFormatter.Deserialize(objStream);
        }
    }
}
