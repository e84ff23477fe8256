/*
 * Contract for packing an object into bytes, unpacking it again, and naming the scheme.
 */
namespace PelreNor.Utilities.PelreNor.IO{
    public interface OFCICompacter{
        byte[] Compact(object objFile);
        object Extract(byte[] arrFileBytes);
        string CompacterName();
    }
}
