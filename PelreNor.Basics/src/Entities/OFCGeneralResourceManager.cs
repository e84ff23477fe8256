/*
 * Looks up a resource value by key and culture name through a shared database that
 * InitializeResourceDatabase must set first. Any failure while opening or reading becomes
 * OFCDatabaseConnectionErrorException. A missing row becomes OFCItemDoesNotExistsException, thrown
 * after the command is closed.
 */
using PririNor.Database;
using PririNor.Utilities;
using PelreNor.Exception;

namespace PelreNor.Basics.Entities
{
	public class OFCGeneralResourceManager
	{
		private static GSIDatabase _objDatabase;

		public static void InitializeResourceDatabase(GSIDatabase objDatabase)
		{
			_objDatabase = objDatabase;
		}

		public static string GetResourceValue(string sKey, string sCultureName)
		{
			GSIDatabaseCommand objCommand;
			
			objCommand = _objDatabase.GetCommand();
			objCommand.StartCommand(OFCGlobalResourceCommandList.ResourceValueByKeyAndCulture);
			objCommand.AddParameter(OFCGlobalResourceParameterList.KeyParam, sKey);
			objCommand.AddParameter(OFCGlobalResourceParameterList.CultureParam, sCultureName);
			try
			{
				objCommand.Open();
				if(objCommand.Read())
				{
					// Only the first returned row is used.
					return objCommand.FieldByName(OFCGlobalResourceFieldList.ResourceValueField).AsString;
				}
			}
			catch
			{
				throw new OFCDatabaseConnectionErrorException();
			}
			finally
			{
				objCommand.Close();
			}
			throw new OFCItemDoesNotExistsException();
		}

	}
}
