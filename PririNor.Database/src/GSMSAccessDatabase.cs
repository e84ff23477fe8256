using System;
using System.Collections;										//Pour les listes.
using System.Data;										//Pour utiliser les objets ADO.Net.
using System.Data.OleDb;								//Pour l'accès à une base de donnée MS Access en générique.

namespace PririNor.Database
{

	/// <summary>
	/// Accès à une base de donnée MS Access.
	/// </summary>
	class GSMSAccessDatabaseCommand : GSIDatabaseCommand
	{
		int _iResultPointer;
		OleDbConnection _objConnection;
		DataSet _objDataSet;
		string _sConnectionString;
		string _sQuery;
		string _sTable;
		GSCommandType _objCommandType;
		bool _bEdit;
		bool _bInsert;
		ArrayList _fields;
		ArrayList _objParams;
		/// <summary>
		/// Constructeur par défaut.
		/// </summary>
		public GSMSAccessDatabaseCommand(string ConnectionString)
		{
			this._sConnectionString = ConnectionString;
		}
		/// <summary>
		/// Commence une commande.
		/// </summary>
		/// <param name="Command"></param>
		public void Start(string Command)
		{
			this.Start(Command, GSCommandType.UniqueCommand);
		}
		/// <summary>
		/// Commence une commande.
		/// </summary>
		/// <param name="Command">Nom d'une table si objCommandType de type UniqueCommand<p>Nom d'une requête si objCommandType de type Query.</param>
		/// <param name="objCommandType">Type de la commande.</param>
		public void Start(string Command,GSCommandType objCommandType)
		{
			this.Clear();
			_objCommandType = objCommandType;
			if(objCommandType == GSCommandType.UniqueCommand)
			{
				_sTable = Command;
				_sQuery = this.MakeUniqueQuery(Command);
			}
			else
			{
				_sQuery = Command;
			}
		}
		/// <summary>
		/// Commence une commande.
		/// </summary>
		/// <param name="Command">Nom d'une requête.</param>
		public void StartCommand(string Command)
		{
			this.Start(Command,GSCommandType.Query);
		}
		/// <summary>
		/// Nettoie les valeurs de la commande.
		/// </summary>
		private void Clear()
		{
			_iResultPointer = -1;
			_fields = new ArrayList();
			_objParams = new ArrayList();
			_objConnection = null;
			_objDataSet = null;
			_bEdit = false;
			_bInsert = false;
			_sTable = string.Empty;
			_sQuery = string.Empty;
			_objCommandType = GSCommandType.Query;
		}
		/// <summary>
		/// Renvoit la requete de type select d'une table.
		/// </summary>
		/// <param name="sTable">Nom de la table.</param>
		/// <returns>Ex.:"SELECT * FROM " + sTable</returns>
		private string MakeUniqueQuery(string sTable)
		{
			return "SELECT * FROM " + sTable;
		}
		/// <summary>
		/// Passage en mode Edition.
		/// </summary>
		/// <returns>True si le passage en mode edition est posssible.</returns>
		public bool Edit()
		{
			_bEdit = true;
			return true;
		}
		/// <summary>
		/// Passage en mode Insertion.
		/// </summary>
		/// <returns>True si le passage en mode insertion est possible.</returns>
		public bool Insert()
		{
			_bInsert = true;
			return true;
		}
		/// <summary>
		/// Suppression non prise en charge.
		/// </summary>
		/// <returns>False.</returns>
		public bool Delete()
		{
			return false;
		}
		/// <summary>
		/// Renvoit un champ par son nom
		/// </summary>
		/// <param name="FieldName">Nom d'un champ.</param>
		/// <returns>Une classe avec deux propriétés, le nom et la valeur du champ.<p>Return null si le champs n'existe pas.</returns>
		public GSADatabaseField FieldByName(string FieldName)
		{
			for(int i = 0; i < _fields.Count; i++)
			{
				GSMSAccessDatabaseField sCurrentField = (GSMSAccessDatabaseField)_fields[i];
				if(sCurrentField.Name == FieldName)
				{
					return sCurrentField;
				}
			}
			return null;
		}
		/// <summary>
		/// Commence l'exécution de la commande.
		/// </summary>
		/// <returns></returns>
		public bool Open()
		{
			bool bSuccess = false;
			try
			{
				_iResultPointer = -1;
				_objConnection = new OleDbConnection(_sConnectionString);
				_objConnection.Open();
				this.LoadParameters();
				OleDbCommand sqlCommand = new OleDbCommand(_sQuery,_objConnection);
				this.AddParameterValues(sqlCommand);
				if((_objCommandType == GSCommandType.Query) && !this.IsSelectQuery(_sQuery))
				{
					this.ExecuteNonQuery(_sQuery, true);
				}
				else
				{
					OleDbDataAdapter sqlAdapter = new OleDbDataAdapter(sqlCommand);
					_objDataSet = new DataSet();
					sqlAdapter.Fill(_objDataSet);
				}
				bSuccess = true;
			}
			catch(Exception exp)
			{
				throw new GSDatabaseException("Database Exception: couldn't connect to database. Error message: " + exp.Message);
			}
			return bSuccess;
		}
		/// <summary>
		/// Recherche les paramètres et rajoute la clause dans la requête.
		/// </summary>
		private void LoadParameters()
		{
			if(_sQuery == null || _objParams == null)
				return;
			if(_objCommandType == GSCommandType.UniqueCommand)
				_sQuery += this.AddParametersClause();
		}
		/// <summary>
		/// Termine l'exécution de la commande.
		/// </summary>
		public void Close()
		{
			if(_objConnection != null)
				_objConnection.Close();
		}
		/// <summary>
		/// Passe à l'enregistrement suivant.
		/// </summary>
		/// <returns>True si il reste un enregistrement à lire.</returns>
		public bool Read()
		{
			bool bSuccess = false;
			_fields.Clear();
			if(_objDataSet != null)
			{
				DataTableCollection objTables = _objDataSet.Tables;
				if(objTables.Count>0)
				{
					DataTable objTable = objTables[0];
					if(_iResultPointer + 1 < objTable.Rows.Count)
					{
						bSuccess = true;
						_iResultPointer++;
					}
					for(int iCol = 0;iCol < objTable.Columns.Count;iCol++)
					{
						string sValue = "";
						DataColumn objColumn = objTable.Columns[iCol];
						if(bSuccess)
							sValue = objTable.Rows[_iResultPointer].ItemArray[iCol].ToString();
						GSMSAccessDatabaseField objField= new GSMSAccessDatabaseField(objColumn.ColumnName,sValue);
						_fields.Add(objField);
					}
				}
			}
			return bSuccess;
		}
		/// <summary>
		/// Sauvegarde les éditions.
		/// </summary>
		/// <returns>True si la sauvegarde est possible.</returns>
		public bool Post()
		{
			if(_bEdit)
			{
				return this.DoEdit();
			}
			else if(_bInsert)
			{
				return this.DoInsert();
			}
			return false;
		}
		/// <summary>
		/// Determine si la requête est du type select.
		/// </summary>
		/// <param name="sQuery">Requête.</param>
		/// <returns>True si SELECT * ...</returns>
		private bool IsSelectQuery(string sQuery)
		{
			if(sQuery == null)
				return false;
			string sNoCaseQuery = sQuery.Trim().ToUpper();
			if( sNoCaseQuery != null && sNoCaseQuery.Length >= 6 )
				if( sNoCaseQuery.StartsWith("SELECT") )
					return true;
			return false;
		}
		/// <summary>
		/// Insère un enregistrement.
		/// </summary>
		/// <returns>True si l'insertion est possible.</returns>
		private bool DoInsert()
		{
			bool bSuccess = false;
			bool bFirstOccurence = true;
			string sQuery = "INSERT INTO " + _sTable;
			string sFields = " (";
			string sValues = " VALUES (";
			for(int i = 0; i < _fields.Count; i++)
			{
				GSMSAccessDatabaseField objField = (GSMSAccessDatabaseField)_fields[i];
				if(!this.ExistParameter(objField.Name))
				{
					if(!bFirstOccurence)
					{
						sValues += ",";
						sFields += ",";
					}
					else
						bFirstOccurence = false;
					sValues += objField.Value;
					sFields += objField.Name;
				}
			}

			sValues += ")";
			sFields += ")";

			sQuery += sFields + sValues;
			bSuccess = this.ExecuteNonQuery(sQuery, false);
			return bSuccess;
		}
		/// <summary>
		/// Sauvegarde les changements sous une requête editable.
		/// </summary>
		/// <returns>True if yes...</returns>
		private bool DoEdit()
		{
			bool bSuccess = false;
			string sQuery = "UPDATE " + _sTable + " SET ";
			bool bFirstOccurence = true;
			for(int i = 0; i < _fields.Count; i++)
			{
				GSMSAccessDatabaseField objField = (GSMSAccessDatabaseField)_fields[i];
				if(!this.ExistParameter(objField.Name))
				{
					if(!bFirstOccurence)
						sQuery += ", ";
					else
						bFirstOccurence = false;
					sQuery += objField.Name + " = " + objField.Value;
				}
			}
			sQuery += " " + this.AddParametersClause();
			bSuccess = this.ExecuteNonQuery(sQuery, true);
			return bSuccess;
		}
		/// <summary>
		/// Exécute la requête sans lecture des enregistrements.
		/// </summary>
		/// <param name="sSql">Requête.</param>
		/// <param name="bWithParameters">True si la requête contient la clause des paramètres.</param>
		/// <returns></returns>
		private bool ExecuteNonQuery(string sSql, bool bWithParameters)
		{
			using(OleDbConnection objConnection = new OleDbConnection(_sConnectionString))
			{
				objConnection.Open();
				OleDbCommand objCommand = new OleDbCommand(sSql,objConnection);
				if(bWithParameters)
					this.AddParameterValues(objCommand);
				objCommand.ExecuteNonQuery();
			}
			return true;
		}
		/// <summary>
		/// Dit s'il existe un paramètre s'appelant comme un champ de la table principale.
		/// </summary>
		/// <param name="Name">Nom du champ.</param>
		/// <returns>True si le paramètre existe.</returns>
		private bool ExistParameter(string Name)
		{
			if(_objParams != null)
			{
				for(int i = 0; i < _objParams.Count; i++)
				{
					GSBaseItem param = (GSBaseItem)_objParams[i];
					if(param.Key.ToString() == Name)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Renvoit la clause with sous forme de chaine de caractères.
		/// </summary>
		/// <returns>" WHERE ...".</returns>
		private string AddParametersClause()
		{
			if(_objParams != null && _objParams.Count > 0)
			{
				string sClause = " WHERE ";				
				bool bFirstOccur = true;
				for(int i = 0; i < _objParams.Count; i++)
				{
					if(bFirstOccur)
					{
						bFirstOccur = false;
					}
					else
					{
						sClause += " AND ";
					}
					GSBaseItem param = (GSBaseItem)_objParams[i];
					sClause += param.Key.ToString() + " = @" + param.Key.ToString();
				}
				return sClause;
			}
			return "";
		}
		/// <summary>
		/// Lie les valeurs des paramètres de la clause, dans leur ordre.
		/// </summary>
		/// <param name="objCommand">Commande.</param>
		private void AddParameterValues(OleDbCommand objCommand)
		{
			for(int i = 0; i < _objParams.Count; i++)
			{
				GSBaseItem param = (GSBaseItem)_objParams[i];
				objCommand.Parameters.AddWithValue("@" + param.Key.ToString(), param.Content);
			}
		}
		/// <summary>
		/// Ajoute un paramètre.
		/// </summary>
		/// <param name="Name">Nom du paramètre.</param>
		/// <param name="Value">Valeur du paramètre.</param>
		public void AddParameter(string Name, object Value)
		{
			GSBaseItem gsParam = new GSBaseItem(Name,Value);
			_objParams.Add(gsParam);
		}
		/// <summary>
		/// Renvoit un dataset de la requête.
		/// </summary>
		/// <returns>DataSet.</returns>
		public DataSet GetDataSet()
		{
			if(_sTable != null || this.IsSelectQuery(_sQuery))
			{
				if(_objDataSet != null)
					return _objDataSet;
			}
			return null;
		}
		/// <summary>
		/// Renvoit l'ID auto incrémenté d'une requête en mode édition.
		/// </summary>
		/// <returns>Integer.</returns>
		public object GetIdentity()
		{
			if(_sTable != null && _sTable != string.Empty)
			{
				GSBaseItem objKeyValue = null;
				if(_objParams != null && _objParams.Count == 1)
				{
					objKeyValue = (GSBaseItem)_objParams[0];
				}
				else
				{
					return "0";
				}
				if(_bEdit)
				{
					if(objKeyValue!=null)
						return objKeyValue.Content.ToString();
					return "0";
				}
				OleDbConnection objConnection = null;
				try
				{
					string sColumns = " max(" + objKeyValue.Key.ToString() + ") ";
					objConnection = new OleDbConnection(this._sConnectionString);				//Connection
					objConnection.Open();														//Ouverture de la connection.
					OleDbCommand sqlCommand = new OleDbCommand("SELECT " + sColumns + " FROM " + this._sTable,objConnection);
					OleDbDataAdapter sqlAdapter = new OleDbDataAdapter(sqlCommand);
					DataSet dsResult = new DataSet();
					sqlAdapter.Fill(dsResult);
					if (dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0)
					{
						return dsResult.Tables[0].Rows[0].ItemArray[0].ToString();
					}
				}
				catch(Exception exp)
				{
					throw new GSDatabaseException("Database Exception: couldn't connect to database. Error message: " + exp.Message);
				}
				finally
				{
					if(objConnection!=null)
						objConnection.Close();
				}
			}
			return "0";			
		}

		private class GSBaseItem
		{
			object _objKey;
			object _objContent;
			public GSBaseItem(object Key, object Content)
			{
				_objKey = Key;
				_objContent = Content;
			}
			public object Key
			{
				get{return _objKey; }
				set{_objKey = value;}
			}
			public object Content
			{
				get{return _objContent;}
				set{_objContent = value;}
			}
		}
	}
	class GSMSAccessDatabaseField: GSADatabaseField
	{
		string _sName;
		string _sValue;

		public GSMSAccessDatabaseField(string Name, string Value)
		{
			_sName = Name;
			_sValue = Value;
		}
		public override string Name
		{ 
			set
			{
				_sName = value;
			}
			get
			{
				return _sName;
			}
		}
		public override string Value
		{ 
			set
			{
				_sValue = value;
			}
			get
			{
				return _sValue;
			}
		}
		public override int AsInteger
		{ 
			set
			{
				_sValue = value.ToString();
			}
			get
			{
				return Convert.ToInt32(_sValue);
			}
		}
		public override string AsString
		{ 
			set
			{
				_sValue = "'" + (value == null ? "" : value.Replace("'", "''")) + "'";
			}
			get
			{
				if((_sValue.Length > 1) && (_sValue.IndexOf('\'') == 0) && (_sValue.LastIndexOf('\'') == (_sValue.Length-1)))
				{
					_sValue = this._sValue.Substring(1,_sValue.Length -2);
				}
				_sValue = _sValue.Replace('\'','´');
				return this._sValue;
			}
		}
		public override double AsDouble
		{ 
			set
			{
				_sValue = value.ToString().Replace(",",".");
			}
			get
			{
				return Convert.ToDouble(this._sValue == null ? this._sValue : this._sValue.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		public override bool AsBoolean
		{ 
			set
			{
				if(value)
					_sValue = "1";
				else
					_sValue = "0";
			}
			get
			{
				if(_sValue == "1" || string.Compare(_sValue, "True", true) == 0)
					return true;
				else
					return false;
			}
		}
		public override DateTime AsDateTime
		{ 
			set
			{
				_sValue = "#" + value.Year + "-" + value.Month + "-" + value.Day + " " + value.Hour + ":" + value.Minute + ":" + value.Second + "#";
			}
			get
			{
				DateTime AsDateTime = new DateTime();
				if((_sValue != null) && (_sValue.Length > 2) && !_sValue.StartsWith("#"))
					return Convert.ToDateTime(_sValue);
				if((_sValue != null) && (_sValue.Length > 2))
				{
					string sDateTimeOnly = _sValue.Substring(1,_sValue.Length - 2);
					string[] aDates = sDateTimeOnly.Split(' ');
					int iYear=0,iMonth=0,iDay=0,iHour=0,iMinute=0,iSecond=0;
					if(aDates.Length > 0)
					{
						string[] aJMA = aDates[0].Split('-');
						if(aJMA.Length > 0)
							iYear = Convert.ToInt32(aJMA[0]);
						if(aJMA.Length > 1)
							iMonth = Convert.ToInt32(aJMA[1]);
						if(aJMA.Length > 2)
							iDay = Convert.ToInt32(aJMA[2]);
					}
					if(aDates.Length > 1)
					{
						string[] aHMS = aDates[1].Split(':');
						if(aHMS.Length > 0)
							iHour = Convert.ToInt32(aHMS[0]);
						if(aHMS.Length > 1)
							iMinute = Convert.ToInt32(aHMS[1]);
						if(aHMS.Length > 2)
							iSecond = Convert.ToInt32(aHMS[2]);
					}
					AsDateTime = new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);
				}else
				{
					_sValue = "#" + AsDateTime.Year + "-" + AsDateTime.Month + "-" + AsDateTime.Day + " " + AsDateTime.Hour + ":" + AsDateTime.Minute + ":" + AsDateTime.Second + "#";
				}
				return AsDateTime;
			}
		}
	}
}
