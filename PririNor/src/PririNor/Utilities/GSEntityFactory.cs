/*
 * Sends entity load and save to a custom action class when the descriptor names one in an "action"
 * element, and to GSDatabaseManager otherwise. The action object is created by name from the given
 * assembly on every call.
 */
using System;
using System.Xml;
using System.Reflection;
using PririNor.Collections;
using PririNor.Utilities.Actions;
using PririNor.Database;

namespace PririNor.Utilities
{

	/// <summary>
	/// Summary description for GSEntityFactory.
	/// </summary>
	public class GSEntityFactory
	{

		public static void Save(GSAItem objEntity, XmlDocument objXMLDoc, Assembly objActionAssembly, GSIDatabase objDatabase)
		{

			string sActionName = GetPropertyValue(objXMLDoc, "action");
			GSIEntityAction objAction = GetAction(objActionAssembly, sActionName);

			// Neither path reports whether the save succeeded; the default path's bool result is
			// discarded.
			if(objAction != null)
				objAction.Save(objEntity, objDatabase, objXMLDoc);
			else
				GSDatabaseManager.Save(objEntity, objDatabase, objXMLDoc);

		}

		public static void Load(GSAItem objEntity, XmlDocument objXMLDoc, Assembly objActionAssembly, GSIDatabase objDatabase)
		{
			
			string sActionName = GetPropertyValue(objXMLDoc, "action");
			GSIEntityAction objAction = GetAction(objActionAssembly, sActionName);

			if(objAction != null)
				objAction.Load(objEntity, objDatabase, objXMLDoc);
			else
			{
				// On the default path, a missing row is swallowed and the entity keeps its current
				// values.
				try
				{
					GSDatabaseManager.Load(objEntity, objDatabase, objXMLDoc);
				}
				catch(BRAVAFENEntityNotFoundInDatabaseException)
				{
					//Ignora entidade não encontrada
				}
			}
		}

		private static GSIEntityAction GetAction(Assembly objActionAssembly, string sActionName)
		{

			// A null or whitespace-only name selects the default path. A name that
			// Assembly.CreateInstance can't resolve returns null and also falls back, while a
			// resolved type that isn't a GSIEntityAction throws on the cast.
			if( sActionName != null && sActionName.Trim() != "")
				return (GSIEntityAction)objActionAssembly.CreateInstance(sActionName);
			else
				return null;

		}

		private static string GetPropertyValue(XmlDocument objDoc, string sPropertyName)
		{
		
			try
			{
				// Any failure, including a missing element, yields null, which GetAction treats as
				// no action.
				return objDoc.GetElementsByTagName(sPropertyName)[0].InnerText;
			}
			catch
			{
				return null;
			}
		}

	}

}
