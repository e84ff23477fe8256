/*
 * Creates an OFCICompacter at run time and forwards to its Compact or Extract method, so the
 * compression scheme is chosen by a type name inside an assembly or by a Type. Each call creates a
 * fresh compacter; nothing is cached between calls.
 */
namespace PelreNor.Utilities.PelreNor.IO
{
    using System.Reflection;

    /**
     * Classe estática para compactação de objetos.
     * Utiliza a interface OFCICompacter para 
     * definir as formas de compactações.
     */
    public class OFCObjectCompacter
    {
        private OFCObjectCompacter()
        {
        }

        public static byte[] Compact(object objFile, Assembly objAssembly, string sCompacterType)
        {
            return GetCompacterInstance(objAssembly, sCompacterType).Compact(objFile);
        }

        public static byte[] Compact(object objFile, System.Type objCompacterType)
        {
            return GetCompacterInstance(objCompacterType).Compact(objFile);
        }

        public static object Extract(byte[] arrFileBytes, Assembly objAssembly, string sCompacterType) 
        {
            return GetCompacterInstance(objAssembly, sCompacterType).Extract(arrFileBytes);
        }

        public static object Extract(byte[] arrFileBytes, System.Type objCompacterType)
        {
            return GetCompacterInstance(objCompacterType).Extract(arrFileBytes);
        }

        public static OFCICompacter GetCompacterInstance(Assembly objAssembly, string sCompacterType)
        {
            // CreateInstance needs a public parameterless constructor and returns null for an
            // unknown name, so Compact or Extract above then throws NullReferenceException; a type
            // not implementing OFCICompacter fails the cast with InvalidCastException.
            return (OFCICompacter)(objAssembly.CreateInstance(sCompacterType));
        }

        public static OFCICompacter GetCompacterInstance(System.Type objCompacterType)
        {
            return (OFCICompacter)(objCompacterType.Assembly.CreateInstance(objCompacterType.FullName));
        }
    }
}
