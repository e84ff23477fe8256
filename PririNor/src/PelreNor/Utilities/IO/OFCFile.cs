namespace PelreNor.Utilities.IO
{
    using System.IO;
   
    /**
     * Classe para guardar arquivos que possam ser serializados.
     * 
     * Versão: 1.0.0.
     */
    [System.Serializable]
    public class OFCFile
    {
        // bytes of the file.
        protected byte[] _arrFileBytes;
        // informações sobre o arquivo.
        protected OFCFileInfo _objFileInfo;

        /**
         * Construtor da classe, chama o metodo "StartInstance" para inicializar a instâcnia.
         */
        public OFCFile()
        {
            // Only this constructor calls the StartInstance hook; because it is virtual, a
            // subclass override runs before that subclass's own constructor body.
            StartInstance();
        }

        /**
         * Construtor da classe, inicializa os objetos.
         * 
         * Parametros:
         *  "objFile" - um arquivo de e/s.
        */
        public OFCFile(FileStream objFile)
        {
            // This constructor and the byte-array one skip StartInstance, and _objFileInfo is
            // created lazily inside SetFile.
            SetFile(objFile);
        }

        /**
         * Construtor da classe, inicializa os objetos.
         * 
         * Parametros:
         *  "arrBytes" - bytes de um arquivo.
         *  "sFileFullPath" - caminho completo do arquivo.
         */
        public OFCFile(byte[] arrBytes, string sFileFullPath)
        {
            SetFile(arrBytes, sFileFullPath);
        }

        // Inicia a instância.
        protected virtual void StartInstance()
        {
        }

        // Inicializa o objeto com informações do arquivo.
        protected virtual void StartFileInfo()
        {
            _objFileInfo = new OFCFileInfo();
        }

        /**
         * Atualiza os objetos com todas as informações e seta as variáveis.
         * 
         * Parametros:
         *  "objFile" - um arquivo de e/s.
         */
        public virtual void SetFile(FileStream objFile)
        {
            // The stream must be shorter than int.MaxValue bytes to fit this cast. Reading starts
            // at the stream's current position, so pass a stream positioned at its start.
            int iFileSize = (int) objFile.Length;

            _arrFileBytes	= new byte[iFileSize];

            objFile.Read(_arrFileBytes, 0, iFileSize);	

            try
            {
                try
                {
                    // On a fresh instance _objFileInfo is null, so the catch below creates it
                    // through StartFileInfo. A subclass can override StartFileInfo to supply a
                    // derived info type.
                    _objFileInfo.SetFile(objFile);
                }
                //o objeto FileInfo ainda não foi instanciado.
                catch (System.NullReferenceException)
                {
                    StartFileInfo();
                    _objFileInfo.SetFile(objFile);
                }
            }
            finally
            {
                // This object takes ownership of the caller's stream and closes it, even when
                // building the file info throws.
                objFile.Close();
            }
        }

        /**
        * Atualiza os objetos com todas as informações.
        * 
        * Parametros:
        *  "arrBytes" - bytes de um arquivo.
        *  "sFileFullPath" - caminho completo do arquivo.
        */
        public virtual void SetFile(byte[] arrBytes, string sFileFullPath)
        {
            // The array is kept by reference, so later changes by the caller show through
            // FileBytes.
            _arrFileBytes = arrBytes;

            try
            {
                _objFileInfo.SetFile(_arrFileBytes, sFileFullPath);			
            }
            //o objeto FileInfo ainda não foi instanciado.
            catch (System.NullReferenceException)
            {
                StartFileInfo();
                _objFileInfo.SetFile(_arrFileBytes, sFileFullPath);
            }
        }

        public OFCFileInfo FileInfo
        {
            get
            {
                return _objFileInfo;
            }
            set
            {
                _objFileInfo = value;
            }
        }

        public byte[] FileBytes
        {
            get
            {
                return _arrFileBytes;
            }
            set
            {
                _arrFileBytes = value;
            }
        }
    }
}
