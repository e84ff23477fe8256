/*
 * Sends bytes to the browser as a file download. Stream overloads convert through
 * GSConvert.ToByteArray, and overloads without a response use HttpContext.Current.Response, so
 * every path ends in the byte-array method.
 */
namespace Utilities.WebForm {
    using PririNor.Utilities;
    using System.IO;
    using System.Web;

    public class GSResponse {
        
        public static void SendFileToUser(Stream objStream, string sFilename) {
            SendFileToUser(objStream, sFilename, HttpContext.Current.Response);
        }
        
        public static void SendFileToUser(Stream objStream, string sFilename, HttpResponse objResponse) {
            byte[] bytes = GSConvert.ToByteArray(objStream);
            SendFileToUser(bytes, sFilename, objResponse);
        }
        
        public static void SendFileToUser(byte[] bytes, string sFilename) {
            SendFileToUser(bytes, sFilename, HttpContext.Current.Response);
        }
        
        public static void SendFileToUser(byte[] bytes, string sFilename, HttpResponse objResponse) {
            // Clearing first drops any buffered page output and headers, so only the file reaches
            // the client.
            objResponse.Clear();
            objResponse.ClearHeaders();
            objResponse.ClearContent();
            objResponse.ContentType = "application/binary";
            objResponse.AppendHeader("Content-Disposition", "attachment; filename=" + sFilename);
            objResponse.AppendHeader("Content-Transfer-Encoding", "BINARY");
            objResponse.Flush();
            objResponse.OutputStream.Write(bytes, 0, bytes.Length);
            // End stops the rest of the request; in ASP.NET it does this by throwing
            // ThreadAbortException.
            objResponse.End();
        }
    }
}
