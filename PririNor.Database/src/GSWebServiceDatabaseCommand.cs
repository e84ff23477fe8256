/*
 * Reads and saves records through a web service that is reached as "<location>//<command>.asmx".
 * Start records the command and its type and resets the field and parameter lists. AddParameter
 * collects name/value pairs before Open. Open either fetches one item by an ID built from those
 * parameters (UniqueCommand) or fetches a list using the parameters. Read copies each row of the
 * first table into string fields, and Post sends the fields back to Save. The expected order is
 * Start, AddParameter, Open, Read or Insert, FieldByName, Post, Close.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using PririNor.WebService;

namespace PririNor.Database
{
	/// <summary>
	/// Implementação de banco de dados acessível via WebService.
	/// </summary>
	internal class GSWebServiceDatabaseCommand : GSIDatabaseCommand
	{
		/// <summary>
		/// Location and key are fixed per instance and passed to every service call.
		/// </summary>
		private string _sWebServicesLocation;
		private string _sEncryptedKey;
		private DataSet _objDataSet;
		private GSIWebServiceDataSource _objDataSource;
		private GSCommandType _objCommandType;
		private string _sCommand;
		/// <summary>
		/// Set by MakeItemID on Open, replaced by the ID that Save returns, and exposed by
		/// GetIdentity.
		/// </summary>
		private string _sCurrentID;
		/// <summary>
		/// -1 means no current row; Read increments it before each access.
		/// </summary>
		private int _iCurrentIndex;
		private ArrayList _objFields;
		private ArrayList _objParameters;
		private bool _bInsert;
		private bool _bOpened;

		public GSWebServiceDatabaseCommand(string sWebServicesLocation, string sEncryptedKey)
		{
			_sWebServicesLocation = sWebServicesLocation;
			_sEncryptedKey = sEncryptedKey;
		}

		#region GSIDatabaseCommand Members

		public void Start(string Table)
		{
			Start(Table, GSCommandType.UniqueCommand);
		}

		/// <summary>
		/// Start must run before AddParameter or FieldByName, because it creates the lists they
		/// use.
		/// </summary>
		public void Start(string Command, GSCommandType objCommandType)
		{
			_sCommand = Command;
			_objCommandType = objCommandType;
			_objFields = new ArrayList();
			_objParameters = new ArrayList();
			_iCurrentIndex = -1;
			_bOpened = false; 
		}

		public void StartCommand(string Command)
		{
			Start(Command, GSCommandType.Query);
		}

		/// <summary>
		/// Succeeds only after Read has moved to a row, so an update has a current record behind
		/// it.
		/// </summary>
		public bool Edit()
		{
			if (_iCurrentIndex > - 1)
			{
				_bInsert = false;
				return true;
			}
			return false;
		}

		public bool Insert()
		{
			_bInsert = true;
			return true;
		}

		public bool Delete()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// A missing field is created with a null value, which lets values be set after Insert
		/// before Post.
		/// </summary>
		public GSADatabaseField FieldByName(string FieldName)
		{
			GSADatabaseField objField = GetField(FieldName);
			if(objField == null)
			{
				objField = new GSWebServiceDatabaseField(FieldName, null);
				_objFields.Add(objField);
			}
			return objField;
		}

		/// <summary>
		/// Obtém as informações de um campo
		/// </summary>
		/// <param name="fieldName">Nome do campo a ser obtido</param>
		/// <returns>Campo com suas informações.</returns>
		private GSADatabaseField GetField(string fieldName)
		{
			int iCount = _objFields.Count;
			for (int i=0; i<iCount; i++)
			{
				GSADatabaseField objField = (GSADatabaseField)_objFields[i];
				if(objField.Name == fieldName)
					return objField;
			}
			return null;
		}

		[Serializable]
		private class GSWebServiceDatabaseField : GSADatabaseField
		{

			private string _sName;
			private string _sValue;

			/// <summary>
			/// Cria um novo campo.
			/// </summary>
			/// <param name="Name">Nome do campo xml.</param>
			/// <param name="Value">Valor do campo xml.</param>
			public GSWebServiceDatabaseField(string Name, string Value)
			{
				_sName = Name;
				_sValue = Value;
			}

			#region GSADatabaseField Members

			public override string Name
			{
				get {return _sName;}
				set {_sName = value;}
			}

			public override string Value
			{
				get {return _sValue;}
				set {_sValue = value;}
			}

			public override int AsInteger
			{
				get {return Convert.ToInt32(_sValue);}
				set {_sValue = value.ToString();}
			}

			public override string AsString
			{
				get {return _sValue;}
				set {_sValue = value;}
			}

			public override double AsDouble
			{
				// A comma is turned into a dot before parsing with the invariant culture, so "3,5"
				// yields 3.5.
				get{return Convert.ToDouble(_sValue == null ? _sValue : _sValue.Replace(",", "."), CultureInfo.InvariantCulture);}
				set
				{
					_sValue = value.ToString().Replace(",", ".");
				}
			}

			public override bool AsBoolean
			{
				get
				{
					bool resultValue = false;
					// Both "true" in any letter case and "1" read as true; any other text reads as
					// false.
					if(_sValue.ToUpper() == "TRUE" || _sValue == "1")
						resultValue = true;
					return resultValue;
				}
				set
				{
					if(value)
						_sValue = "TRUE";
					else
						_sValue = "FALSE";
				}
			}

			public override DateTime AsDateTime
			{
				get
				{
					return DateTime.Parse(_sValue);
				}
				set
				{
					_sValue = value.ToString();
				}
			}

			#endregion
		}
		#endregion

		#region Metodos do GSIDatabaseCommand

		public bool Open()
		{
			CheckAlreadyOpen();

			// For location "L" and command "Produtos", the address becomes "L//Produtos.asmx".
			_objDataSource = GSWebServiceFactory.GetService(_sWebServicesLocation + "//" + _sCommand + ".asmx");

			try 
			{
				if(_objCommandType == GSCommandType.UniqueCommand)
				{
					// The parameter values 7 and "A" give the ID "7|A".
					MakeItemID();
					_objDataSet = _objDataSource.Get(_sCurrentID, _sEncryptedKey);
				}
				else
					_objDataSet = _objDataSource.GetList(_objParameters, _sEncryptedKey);
			}
			catch (Exception e)
			{
				// The inner exception is kept, and the message carries the address that failed.
				throw new Exception("Error at the following URL: " + _sWebServicesLocation + "//" + _sCommand + ".asmx", e);
			}

			_iCurrentIndex = -1;
			_bOpened = true;
			return _bOpened;
		}

		//Cria o ItemID local através da junção dos parâmetros de busca.
		private void MakeItemID()
		{
			_sCurrentID = null;
			foreach (object[] parameter in _objParameters)
			{
				string parameterValue = parameter[1].ToString();
				if (_sCurrentID != null)
					_sCurrentID += "|" + parameterValue;
				else
					_sCurrentID = parameterValue;
			}
		}

		/// <summary>
		/// Only the open flag, source, index and ID are reset; the last DataSet stays available
		/// through GetDataSet, and Open may be called again.
		/// </summary>
		public void Close()
		{
			_bOpened = false;
			_objDataSource = null;
			_iCurrentIndex = -1;
			_sCurrentID = null;
		}

		public bool Read()
		{
			_iCurrentIndex++;

			if(_iCurrentIndex < _objDataSet.Tables[0].Rows.Count)
			{
				LoadCurrentFields(_objDataSet.Tables[0].Rows[_iCurrentIndex]);
				return true;
			}
			else
				return false;
		}

		private void LoadCurrentFields(DataRow objRow)
		{
			// Fields are rebuilt for every row, so fields added earlier through FieldByName are
			// discarded by Read.
			_objFields.Clear();
			int iFieldCount = objRow.Table.Columns.Count;
			for(int i=0; i<iFieldCount; i++)
			{
				DataColumn objIndex = objRow.Table.Columns[i];
				string fieldValue = objRow[objIndex].ToString();
				_objFields.Add(new GSWebServiceDatabaseField(objIndex.ColumnName, fieldValue));
			}
		}

		public bool Post()
		{
			// The fields travel as name/value pairs, like the parameters: the field class itself
			// cannot be serialized.
			ArrayList objFieldValues = new ArrayList();
			foreach(GSADatabaseField objField in _objFields)
				objFieldValues.Add(new object[2] {objField.Name, objField.Value});
			// An insert sends a null ID so the service creates a record; otherwise the ID of the
			// item that was opened or last saved is sent.
			if(_bInsert)
				_sCurrentID = _objDataSource.Save(objFieldValues, null, _sEncryptedKey);
			else
				_sCurrentID = _objDataSource.Save(objFieldValues, _sCurrentID, _sEncryptedKey);
			// Success depends only on the service returning a non-null ID.
			if(_sCurrentID != null)
				return true;
			return false;
		}

		public void AddParameter(string Name, object Value)
		{
			// Parameters can be added only while the command is not open, since Open consumes
			// them.
			CheckAlreadyOpen();
			object[] parameter = new object[2] {Name, Value};
			_objParameters.Add(parameter);
		}

		private object GetParameter(string sName)
		{
			foreach(object[] parameter in _objParameters)
			{
				string parameterName = (string)parameter[0];
				if(parameterName == sName)
					return parameter[1];
			}
			return null;
		}

		public object GetIdentity()
		{
			return _sCurrentID;
		}
		#endregion

		public DataSet GetDataSet()
		{
			return _objDataSet;
		}

		private void CheckAlreadyOpen()
		{
			if(_bOpened)
				throw new Exception("Command already opened.");
		}
	}
}
