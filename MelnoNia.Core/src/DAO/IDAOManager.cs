/*
 * Contract for the manager that hands out the basic DAO, the user DAO and the database; entity
 * code reads its Database through DAOController.DefaultManager.
 */
using PririNor.Database;

namespace MelnoNia.Core.DAO
{
	public interface IDAOManager
	{
		OFCINetBasicDAO BasicDAO
		{
			get;
		}
		OFCINetUserDAO UserDAO
		{
			get;
		}
		GSIDatabase Database
		{
			get;
		}
	}
}
