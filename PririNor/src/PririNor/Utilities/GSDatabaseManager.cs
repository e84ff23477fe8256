/*
 * Maps GSAItem entities to and from database rows using an XML descriptor, either passed in or
 * read from an embedded resource named after the entity's type. The descriptor's "command" element
 * gives the command text, and BRAVAFENEntityXMLItem entries built from the descriptor copy each
 * field between item and command. Load and LoadList read rows into items. Save reads once to
 * choose between editing the found row and inserting a new one, and Delete removes the found row.
 * The command-taking Load opens its command itself, while the command-taking Save and Delete
 * expect one that is already open.
 */
using System;
using System.Xml;
using System.Reflection;
using System.IO;

using PririNor.Collections;
using PririNor.Database;

namespace PririNor.Utilities
{
	/// <summary>
	/// Summary description for GSDatabaseManager.
	/// </summary>
	public class GSDatabaseManager
	{

		#region Load Methods

		/// <summary>
		/// Resolves the descriptor from the element type's embedded resource, then delegates to the
		/// XmlDocument overload.
		/// </summary>
		public static void LoadList(GSList objList, GSIDatabaseCommand objSourceCommand, GSIDatabase objDatabase, string sXMLNamespace, Assembly objAssembly)
		{

			XmlDocument oXmlDocument = GetXML(objList.GetElementType(), sXMLNamespace, objAssembly);

			LoadList(objList, objSourceCommand, objDatabase, oXmlDocument);

		}

		public static void LoadList(GSList objList, GSIDatabaseCommand objSourceCommand, GSIDatabase objDatabase, XmlDocument objDocument)
		{

			Type oElementType = objList.GetElementType();

			// A prototype is created once, allowing a non-public parameterless constructor. Each
			// row is mapped into objTempItem.Copy() rather than into the prototype itself.
			GSAItem objTempItem = (GSAItem)Activator.CreateInstance(oElementType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, null, null);
			// The list is emptied before the command opens, so if reading fails part-way it keeps
			// only the rows mapped before the failure.
			objList.Clear();

			//Monta a lista de nodos do XML uma única vez e guarda até o Garbage Collector symania seja necessário coletar
			BRAVAFENEntityXMLItem[] oEntityXMLItemList = BRAVAFENEntityXMLItem.GetEntitieXMLItemList(oElementType, objDocument);

			try
			{

				objSourceCommand.Open();
				while(objSourceCommand.Read())
				{

					GSAItem objItem = (GSAItem)objTempItem.Copy();

					try
					{
						// StartLoading and StopLoading bracket the mapping of each row.
						// StopLoading runs even when mapping throws, but only an item that mapped
						// without error is added.
						objItem.StartLoading();
						LoadFromReadCommand(objItem, objSourceCommand, oEntityXMLItemList);
						objList.Add(objItem);
					}
					finally
					{
						objItem.StopLoading();
					}

				}
			}
			finally
			{
				objSourceCommand.Close();
			}
			
		}

		public static void Load(GSAItem objItem, GSIDatabase objDatabase, XmlDocument objXml)
		{
			// Keys the command on the "@iID" parameter with the item's current ID, so the ID must
			// be set before loading.
			Load(objItem, objDatabase, objXml, "@iID", objItem.ID);
		}

		public static void Load(GSAItem objItem, GSIDatabase objDatabase, string sXMLNamespace, Assembly objAssembly)
		{
			Load(objItem, objDatabase, sXMLNamespace, objAssembly, "@iID", objItem.ID);
		}

		public static void Load(GSAItem objItem, GSIDatabase objDatabase, string sXMLNamespace, Assembly objAssembly, string sIDParamterName, object objIDParameterValue)
		{

			XmlDocument oXmlDocument = GetXML(objItem.GetType(), sXMLNamespace, objAssembly);

			Load(objItem, objDatabase, oXmlDocument, sIDParamterName, objIDParameterValue);
          

		}

		public static void Load(GSAItem objItem, GSIDatabase objDatabase, XmlDocument objXml, string sIDParamterName, object objIDParameterValue)
		{

			// Takes the text of the first "command" element anywhere in the descriptor.
			string sCommandSource = objXml.GetElementsByTagName("command")[0].InnerText;

			GSIDatabaseCommand dbcCommand = objDatabase.GetCommand();

			dbcCommand.Start(sCommandSource);
			
			// A null parameter name leaves the command without a key parameter.
			if(sIDParamterName != null)
				dbcCommand.AddParameter(sIDParamterName, objIDParameterValue);

			// The command is started but not opened here, because the command-taking Load opens it
			// itself.
			Load(objItem, dbcCommand, objXml);

		}

		public static void Load(GSAItem objItem, GSIDatabaseCommand objCommand, string sXMLNamespace, Assembly objAssembly)
		{

			XmlDocument oXmlDocument = GetXML(objItem.GetType(), sXMLNamespace, objAssembly);

			Load(objItem, objCommand, oXmlDocument);
		}

		/// <summary>
		/// Maps only the first row; no row throws BRAVAFENEntityNotFoundInDatabaseException, which
		/// GSEntityFactory.Load catches.
		/// </summary>
		public static void Load(GSAItem objItem, GSIDatabaseCommand objCommand, XmlDocument objXml)
		{

			Type oItemType = objItem.GetType();
			BRAVAFENEntityXMLItem[] cEntityXMLItems = BRAVAFENEntityXMLItem.GetEntitieXMLItemList(oItemType, objXml);

			try
			{

				objCommand.Open();

				if(objCommand.Read())
					LoadFromReadCommand(objItem, objCommand, cEntityXMLItems);
				else
					throw new BRAVAFENEntityNotFoundInDatabaseException();
			}
			finally
			{
				objCommand.Close();
			}

		}


		//Load Helper Methods
		private static void LoadFromReadCommand(GSAItem objItem, GSIDatabaseCommand objReadCommand, BRAVAFENEntityXMLItem[] arrXMLItems)
		{
			try
			{
				// A failed lookup or conversion of the "ID" field is ignored and the item's ID
				// stays unchanged, so results without that column still load.
				objItem.ID = objReadCommand.FieldByName("ID").AsInteger;
			}
			catch
			{ //Record doesn`t have a ID Field in Database 
			}

			// Each descriptor entry copies its own field from the current row into the item, in
			// descriptor order.
			foreach(BRAVAFENEntityXMLItem objXMLItem in arrXMLItems)
				objXMLItem.LoadDataToItem(objItem, objReadCommand);

		}

		#endregion

		#region Save Methods
		public static bool Save(GSAItem objItem, GSIDatabase objDatabase, XmlDocument objXml)
		{
			return Save(objItem, objDatabase, objXml, "@iID", objItem.ID);
		}

		public static bool Save(GSAItem objItem, GSIDatabase objDatabase, string sXMLNamespace, Assembly objAssembly)
		{
			return Save(objItem, objDatabase, sXMLNamespace, objAssembly, "@iID", objItem.ID);
		}

		public static bool Save(GSAItem objItem, GSIDatabase objDatabase, string sXMLNamespace, Assembly objAssembly, string sIDParamterName, object objIDParameterValue)
		{


			XmlDocument oXmlDocument = GetXML(objItem.GetType(), sXMLNamespace, objAssembly);

			return Save(objItem, objDatabase, oXmlDocument, sIDParamterName, objIDParameterValue);

		}

		public static bool Save(GSAItem objItem, GSIDatabase objDatabase, XmlDocument objXml, string sIDParamterName, object objIDParameterValue)
		{

			XmlElement oDocEl = objXml.DocumentElement;

			// Unlike Load, the search for "command" starts at the root element. The text is then
			// used the same way.
			string sCommandSource = oDocEl.GetElementsByTagName("command")[0].InnerText;

			GSIDatabaseCommand dbcCommand = objDatabase.GetCommand();
			dbcCommand.Start(sCommandSource);

			if(sIDParamterName != null)
				dbcCommand.AddParameter(sIDParamterName, objIDParameterValue);

			// Opened here because the command-taking Save reads from an open command to decide
			// between update and insert.
			dbcCommand.Open();

			return Save(objItem, dbcCommand, objXml);

		}

		public static bool Save(GSAItem objItem, GSIDatabaseCommand objOpenCommand, string sXMLNamespace, Assembly objAssembly)
		{ 
			XmlDocument oXmlDocument = GetXML(objItem.GetType(), sXMLNamespace, objAssembly);
			return Save(objItem, objOpenCommand, oXmlDocument);
		}

		public static bool Save(GSAItem objItem, GSIDatabaseCommand objOpenCommand, XmlDocument objXml)
		{

			Type oItemType = objItem.GetType();
			BRAVAFENEntityXMLItem[] cEntityXMLItems =  BRAVAFENEntityXMLItem.GetEntitieXMLItemList(oItemType, objXml);

			bool bReturn = false;

			try
			{

				//Colocar o command em modo de Edição
				bool bUseCurrentData = objOpenCommand.Read();

				// A returned row means the key matched, so that row is edited; no row switches the
				// command to insert. With "@iID" = 42 and a row for 42, that row is updated; with
				// no such row, a new one is inserted.
				if(bUseCurrentData)
					objOpenCommand.Edit();
				else
					objOpenCommand.Insert();

				// Every descriptor field is written into the command's current edit or insert
				// buffer before posting.
				foreach(BRAVAFENEntityXMLItem objXMLItem in cEntityXMLItems)
					SaveItem(objItem, objXMLItem, objOpenCommand);

				// Post's result becomes the return value. If Post throws, the finally block still
				// closes the command.
				bReturn = objOpenCommand.Post();

				// Only inserts fetch the generated identity into the item's ID. If GetIdentity
				// fails or its value can't convert to int, the ID keeps its previous value.
				if(!bUseCurrentData)
				{
					try
					{
						objItem.ID = Convert.ToInt32(objOpenCommand.GetIdentity());
					}
					catch
					{ //Command Don´t have a identity return
					}
				}
				

			}
			finally
			{
				//Fecha o command
				objOpenCommand.Close();
			}

			return bReturn;


		}

		//Save Helper Methods
		private static void SaveItem(GSAItem objItem, BRAVAFENEntityXMLItem objXMLItem, GSIDatabaseCommand dbcCommand)
		{
			objXMLItem.LoadDataToCommand(objItem, dbcCommand);
		}

		#endregion

		#region Delete Methods
		public static bool Delete(GSAItem objItem, GSIDatabase objDatabase, XmlDocument objXml)
		{
			return Delete(objItem, objDatabase, objXml, "@iID", objItem.ID);
		}

		public static bool Delete(GSAItem objItem, GSIDatabase objDatabase, string sXMLNamespace, Assembly objAssembly)
		{
			return Delete(objItem, objDatabase, sXMLNamespace, objAssembly, "@iID", objItem.ID);
		}

		public static bool Delete(GSAItem objItem, GSIDatabase objDatabase, string sXMLNamespace, Assembly objAssembly, string sIDParamterName, object objIDParameterValue)
		{


			XmlDocument oXmlDocument = GetXML(objItem.GetType(), sXMLNamespace, objAssembly);

			return Delete(objItem, objDatabase, oXmlDocument, sIDParamterName, objIDParameterValue);

		}

		public static bool Delete(GSAItem objItem, GSIDatabase objDatabase, XmlDocument objXml, string sIDParamterName, object objIDParameterValue)
		{

			XmlElement oDocEl = objXml.DocumentElement;

			string sCommandSource = oDocEl.GetElementsByTagName("command")[0].InnerText;

			GSIDatabaseCommand dbcCommand = objDatabase.GetCommand();
			dbcCommand.Start(sCommandSource);

			if(sIDParamterName != null)
				dbcCommand.AddParameter(sIDParamterName, objIDParameterValue);

			// Opened here because the command-taking Delete reads from an open command to find the
			// row.
			dbcCommand.Open();

			return Delete(objItem, dbcCommand, objXml);

		}

		public static bool Delete(GSAItem objItem, GSIDatabaseCommand objOpenCommand, string sXMLNamespace, Assembly objAssembly)
		{ 
			XmlDocument oXmlDocument = GetXML(objItem.GetType(), sXMLNamespace, objAssembly);
			return Delete(objItem, objOpenCommand, oXmlDocument);
		}

		public static bool Delete(GSAItem objItem, GSIDatabaseCommand objOpenCommand, XmlDocument objXml)
		{

			Type oItemType = objItem.GetType();
			BRAVAFENEntityXMLItem[] cEntityXMLItems =  BRAVAFENEntityXMLItem.GetEntitieXMLItemList(oItemType, objXml);

			bool bReturn = false;

			try
			{

				bool bRecordFound = objOpenCommand.Read();

                // With no matching row, nothing is deleted and false is returned, and the finally
                // block still closes the command.
                if (!bRecordFound)
                    return false;

				// After Delete marks the row, the descriptor fields are still written into the
				// command before Post, the same way Save writes them.
				objOpenCommand.Delete();

				foreach(BRAVAFENEntityXMLItem objXMLItem in cEntityXMLItems)
					SaveItem(objItem, objXMLItem, objOpenCommand);

				bReturn = objOpenCommand.Post();

				

			}
			finally
			{
				//Fecha o command
				objOpenCommand.Close();
			}

			return bReturn;


		}
		#endregion

		/// <summary>
		/// Public entry point that reads the descriptor from the type's own assembly.
		/// </summary>
		public static XmlDocument GetXML(Type objType, string sXMLNamespace)
		{
				return GetXML(objType, sXMLNamespace, objType.Assembly);
		}

		private static XmlDocument GetXML(Type objType, string sXMLNamespace, Assembly objAssembly)
		{
		
			// Uses the type's short Name, so the resource name is namespace + "." + name + ".xml".
			// For namespace "App.Maps" and type Customer that is "App.Maps.Customer.xml".
			// GetManifestResourceStream returns null when no resource has that name.
			string sXMLFilename = objType.Name + ".xml";

			string sXMLNamespaceReference = sXMLNamespace + ".";

			//Obtém um Stream com a leitura do arquivo de inserção ( necessário incluir manualmente o caminho completo devido ao namespace da DLL )
			Stream oStream = objAssembly.GetManifestResourceStream(sXMLNamespaceReference + sXMLFilename);			
			 
			//Cria um novo documento XML e carrega o arquivo
			XmlDocument oXmlDocument = new XmlDocument();
			// External DTDs and entities are not resolved while the descriptor loads.
			oXmlDocument.XmlResolver = null;
			oXmlDocument.Load(oStream);

			return oXmlDocument;
		}

		/// <summary>
		/// objDatabase is typed object and cast to GSIDatabase, so any other type throws
		/// InvalidCastException. The command is started by name with StartCommand rather than with
		/// descriptor text.
		/// </summary>
		public static void LoadData(GSAItem objEntity, object objDatabase, string sCommandName, string[] objParamsNames, object[] objParamsValues, XmlDocument objXml)
		{
			//Cria o Command
			GSIDatabase objGSDatabase = (GSIDatabase)objDatabase;
			GSIDatabaseCommand objGSCommand = objGSDatabase.GetCommand();
			objGSCommand.StartCommand(sCommandName);

			//Parameters
			int intCountParams = 0;
			object objParamValue;

			// Names and values are paired by index. objParamsValues needs at least as many entries
			// as objParamsNames, and any extra values are ignored.
			foreach(string sParamName in objParamsNames)
			{
				objParamValue = objParamsValues[intCountParams];
				objGSCommand.AddParameter(sParamName, objParamValue);			
				intCountParams ++;			
			}//End foreach

			// Left unopened, since the command-taking Load opens it itself.
			Load(objEntity, objGSCommand, objXml);

		}

		/// <summary>
		/// Same as the overload above, except the descriptor is read from the given namespace and
		/// assembly.
		/// </summary>
		public static void LoadData(GSAItem objEntity, object objDatabase, string sCommandName, string[] objParamsNames, object[] objParamsValues, string sXmlNamespace, Assembly XmlAssembly)
		{
			//Cria o Command
			GSIDatabase objGSDatabase = (GSIDatabase)objDatabase;
			GSIDatabaseCommand objGSCommand = objGSDatabase.GetCommand();
			objGSCommand.StartCommand(sCommandName);

			//Parameters
			int intCountParams = 0;
			object objParamValue;

			foreach(string sParamName in objParamsNames)
			{
				objParamValue = objParamsValues[intCountParams];
				objGSCommand.AddParameter(sParamName, objParamValue);			
				intCountParams ++;			
			}//End foreach

			Load(objEntity, objGSCommand,  sXmlNamespace, XmlAssembly);

		}

		public static bool SaveData(GSAItem objEntity, object objDatabase, string sCommandName, string[] objParamsNames, object[] objParamsValues, string sXmlNamespace, Assembly XmlAssembly)
		{
			//Cria o Command
			GSIDatabase objGSDatabase = (GSIDatabase)objDatabase;
			GSIDatabaseCommand objGSCommand = objGSDatabase.GetCommand();
			objGSCommand.StartCommand(sCommandName);

			//Parameters
			int intCountParams = 0;
			object objParamValue;

			foreach(string sParamName in objParamsNames)
			{
				objParamValue = objParamsValues[intCountParams];
				objGSCommand.AddParameter(sParamName, objParamValue);			
				intCountParams ++;			
			}//End foreach

			// Opened before Save because Save reads the first row to choose between edit and
			// insert.
			objGSCommand.Open();

			return Save(objEntity, objGSCommand, sXmlNamespace, XmlAssembly);
		}

		/// <summary>
		/// Runs a named command and returns the sReturnFieldName column of its first row, or null
		/// when there is no row. The command is closed in either case.
		/// </summary>
		public static object ExecuteProcedure(object objDatabase, string sCommandName, string[] objParamsNames, object[] objParamsValues, string sReturnFieldName)
		{
			//Cria o Command
			GSIDatabase objGSDatabase = (GSIDatabase)objDatabase;
			GSIDatabaseCommand objGSCommand = objGSDatabase.GetCommand();
			objGSCommand.StartCommand(sCommandName);

			//Parameters
			int intCountParams = 0;
			object objParamValue;

			foreach(string sParamName in objParamsNames)
			{
				objParamValue = objParamsValues[intCountParams];
				objGSCommand.AddParameter(sParamName, objParamValue);			
				intCountParams ++;			
			}//End foreach

			objGSCommand.Open();
			try
			{
				if(objGSCommand.Read())
					return objGSCommand.FieldByName(sReturnFieldName).Value;
				else
					return null;
			}
			finally
			{
				objGSCommand.Close();
			}
		}
	}
}
