using System;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Writes the messages of the library maintenance jobs to the console.
    /// </summary>
    public static class ConsoleManagerClass
    {
        /// <summary>
        /// Writes the line in yellow and restores the previous colour.
        /// </summary>
        public static void WriteLineWarning(string sMessage)
        {
            ConsoleColor objPreviousColor = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(sMessage);
            Console.ForegroundColor = objPreviousColor;
        }
    }
}
