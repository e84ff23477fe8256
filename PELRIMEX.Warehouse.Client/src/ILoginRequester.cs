/*
 * Supplies a LoginSession whenever a caller asks for a login.
 */
namespace PELRIMEX.Warehouse.Client
{
    public interface ILoginRequester
    {
        LoginSession RequestLogin();
    }
}
