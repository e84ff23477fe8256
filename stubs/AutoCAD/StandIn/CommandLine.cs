// Stand-in only (no such type in the CAD program): the command line the stand-in host reads. Text
// queued by Document.SendStringToExecute comes first, then the lines of the host's input; a prompt
// takes the next line as its answer.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class CommandLine
    {
        private static readonly Queue<string> _objQueued = new Queue<string>();

        public static TextReader Input { get; set; } = TextReader.Null;

        /// <summary>
        /// Whether answers are written after their prompts; a terminal shows what is typed by itself.
        /// </summary>
        public static bool Echo { get; set; } = true;

        internal static void Queue(string sText)
        {
            // A new line or a trailing space stands for the Enter key that ends each entry.
            foreach (string sEntry in sText.Replace("\r", "").Split('\n'))
            {
                if (sEntry.Trim().Length > 0)
                {
                    _objQueued.Enqueue(sEntry.Trim());
                }
            }
        }

        /// <summary>
        /// The next entry: queued text first, then a line of the input; null at the end of the input.
        /// </summary>
        internal static string ReadLine()
        {
            if (_objQueued.Count > 0)
            {
                return _objQueued.Dequeue();
            }
            string sLine = Input.ReadLine();
            return sLine == null ? null : sLine.Trim();
        }

        /// <summary>
        /// Shows a prompt and reads its answer, echoed as the CAD program echoes a typed answer.
        /// </summary>
        internal static string Prompt(string sMessage)
        {
            Console.Out.Write(sMessage);
            string sAnswer = ReadLine();
            Console.Out.WriteLine(Echo ? sAnswer ?? "*Cancel*" : "");
            return sAnswer;
        }
    }
}
