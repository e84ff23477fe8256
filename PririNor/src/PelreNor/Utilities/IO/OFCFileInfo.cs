/*
 * Holds the directory, file name and byte length of a file, filled either from an open FileStream
 * or from a byte array plus its full path. Both SetFile overloads set the length first and then
 * split the path through SetFilePath, which subclasses can override; the file contents are never
 * kept here.
 */
namespace PelreNor.Utilities.IO
{
    using System;
    using System.IO;

    /**
     * Classe para armazenar informações sobre um arquivo.
     * 
     * Versão: 1.0.0.
     */
    [Serializable]
    public class OFCFileInfo
    {
        // o caminho do diretório
        protected string _sFilePath;
        // o nome do arquivo
        protected string _sName;
        // o tamanho do arquivo
        protected int _iLength;

        /**
         * Construtor da classe. Não faz nada.
         */
        public OFCFileInfo()
        {
        }

        /**
         * Construtor da classe.
         * 
         * Parametro:
         *      "objFile" - objeto do arquivo de e/s.
         */
        public OFCFileInfo(FileStream objFile)
        {
            SetFile(objFile);
        }

        public OFCFileInfo(byte[] arrFileBytes, string sFileFullPath)
        {
            SetFile(arrFileBytes, sFileFullPath);
        }

        public virtual void SetFile(FileStream objFile)
        {
            // The length comes from the stream's Length, not from bytes read, and is narrowed from
            // long to int.
            _iLength = (int)objFile.Length;
                        
            // FileStream.Name gives the path the stream was opened on, so it goes through the same
            // split as a caller-supplied path.
            SetFilePath(objFile.Name);
        }

        public virtual void SetFile(byte[] arrFileBytes, string sFileFullPath)
        {
            _iLength = arrFileBytes.Length;
            SetFilePath(sFileFullPath);
        }

        protected virtual void SetFilePath(string sFileFullPath)
        {
            // For "C:\data\a.txt" this gives FilePath "C:\data" and Name "a.txt"; a bare "a.txt"
            // leaves FilePath empty.
            _sFilePath = Path.GetDirectoryName(sFileFullPath);
            _sName = Path.GetFileName(sFileFullPath);
        }

        public string FilePath
        {
            get
            {
                return _sFilePath;
            }
            set
            {
                _sFilePath = value;
            }
        }

        public string Name
        {
            get
            {
                return _sName;
            }
            set
            {
                _sName = value;
            }
        }

        public int Length
        {
            get
            {
                return _iLength;
            }
            set
            {
                _iLength = value;
            }
        }
    }
}
