/*
 * Anything with a readable and writable integer ID, as checked by OFCOwnerRequiredFieldValidator.
 */
namespace PelreNor.Basics.Validator
{
    public interface OFCIOwner
    {
        int ID
        {
            get;
            set;
        }
    }
}
