namespace PelreNor.Utilities.IO
{
    using System;
    using System.IO;

    /**
     * Classe estática para apoio a logs.
     * 
     * Versão: 1.0.0.
     */
    public class OFCLog
    {
        private OFCLog()
        {
        }

        // função para retornar o valor do caminho temporário do windows.
        private static string GetTempPath()
        {
            // Returns null when TEMP is not set.
            return Environment.GetEnvironmentVariable("TEMP");
        }

        /**
        * Gera o arquivo ".txt" de log na pasta temporária (variável "TEMP").
        * 
        * Parametros: 
        *  "sMessage" - mensagem a ser gravada.
        *  "sFilename" - nome do arquivo que será gerado.
        */
        public static void LogMessageToFile(string sMessage, string sFilename)
        {
            LogMessageToFile(sMessage, GetTempPath(), sFilename);
        }

        /**
        * Gera o arquivo ".txt" de log com o caminho informado.
        * 
        * Parametros: 
        *  "sMessage" - mensagem a ser gravada.
        *  "sPath" - caminho da pasta.
        * "sFileName" - nome do arquivo que será gerado.
        */
        public static void LogMessageToFile(string sMessage, string sPath, string sFileName)
        {
            // File.CreateText replaces any existing file, so each call leaves only the latest
            // message. The parts are joined with a backslash, Windows style.
            StreamWriter objWriter = File.CreateText(sPath + "\\" + sFileName);

            try
            {
                // The timestamp uses the "G" format of the current culture, and a period is always
                // appended after the message.
                string sMessageOut = String.Format("{0:G}: {1}.", System.DateTime.Now, sMessage);
                objWriter.WriteLine(sMessageOut);
            }
            finally
            {
                objWriter.Close();
            }
        }

        // o sFileName é o nome do arquivo dentro da pasta temporária ( ex.: c1s}ad.tmp )
        public static FileStream GetLogMessageFile(string sFileName)
        {
            // The file is opened read-only and must already exist. The caller owns the returned
            // stream and must close it.
            return File.OpenRead(GetTempPath() + "\\" + sFileName);
        }
    }
}
