using System;
using System.Collections;
using System.Data;
using MySql.Data.MySqlClient;

namespace PririNor.Database
{
	/// <summary>
	/// Summary description for GSMySQLServerDatabaseCommand.
	/// </summary>
	internal class GSMySQLServerDatabaseCommand : GSIDatabaseCommand
	{
		/// <summary>
		/// Atributos da conexão usada em comandos de leituras de banco de dados.
		/// </summary>
		private GSMySQLServerConnection _gscSelectConnection;

		/// <summary>
		/// Atributos da conexão usada em comandos de atualização de banco de dados.
		/// </summary>
		private GSMySQLServerConnection _gscUpdateConnection;

		/// <summary>
		/// Objeto de execução de comandos SQL.
		/// </summary>
		private MySqlCommand _scSelectStored;

		/// <summary>
		/// Objeto de execução de comandos de modificação no MySQL.
		/// </summary>
		private MySqlCommand _scUpdateStored;

		/// <summary>
		/// Obketo adaptador de parametros do MySQL.
		/// </summary>
		private MySqlDataAdapter _daSPDataAdapter;


		private MySqlDataAdapter _daSelectDataAdapter;

		/// <summary>
		/// Objeto de armazenamento de dados.
		/// </summary>
		private DataSet _dsSPDataSet;

		/// <summary>
		/// Objeto de armazenamento de registros temporario.
		/// </summary>
		private DataRow _drSPDataRow;

		/// <summary>
		/// Atributo que guarda o nome da procedure.
		/// </summary>
		private string _sProcedureName;

		/// <summary>
		/// Atributo que guarda os nomes dos parametros.
		/// </summary>
		private ArrayList _alParameters;

		/// <summary>
		/// Atributo que guarda os valores dos parametros.
		/// </summary>
		private ArrayList _alParameterValues;

		private ArrayList _alParameterDirections;

		private MySqlDataReader _drDataReader;

		private bool _bDataReaded;

		private bool _bInserting;

		private bool _bDeleting;

		private object _objNewID;

		private string _sLastError;

		private GSCommandType _objCommandType;

		/// <summary>
		/// Construtor default da classe.
		/// </summary>
		public GSMySQLServerDatabaseCommand()
		{
			ClearFields();
		}

		/// <summary>
		/// Construtor da classe.
		/// </summary>
		/// <param name="sConnectionString">Parametros da connection string do acesso ao 
		/// banco de dados.</param>
		public GSMySQLServerDatabaseCommand(string sConnectionString)
		{
			ClearFields();

			_gscSelectConnection.ConnectionString = sConnectionString;
			_gscUpdateConnection.ConnectionString = sConnectionString;
		}

		/// <summary>
		/// Esse metodo eh usado para definir o uso de procedure ou SQL utilizando o mesmo
		/// objeto da classe. Essa definicao eh feita de forma automatica.
		/// </summary>
		/// <param name="sCommand">ProcedureName or SQL</param>
		public void StartCommand(string sCommand)
		{
			if (IsProcedure(sCommand))
			{
				Start(sCommand, GSCommandType.Procedure);
			}
			else
			{
				Start(sCommand, GSCommandType.Query);
			}
		}

		/// <summary>
		/// Esse metodo e usado para definir o uso de procedure ou SQL utilizando o mesmo
		/// objeto da classe. Essa definicao eh feita de forma manual utilizando o enumerador.
		/// </summary>
		/// <param name="sCommand">ProcedureName or SQL</param>
		/// <param name="objCommandType">Enumerador responsavel por informar qual sera o tipo de comando 
		/// que conterah o atributo SCommand.</param>
		public void Start(string sCommand, GSCommandType objCommandType)
		{
			_objCommandType = objCommandType;

			if (objCommandType == GSCommandType.UniqueCommand)
			{
				string[] sStrings = sCommand.Split('_');

				if (sStrings.Length > 1)
				{
					string sTable = sStrings[0];
					string sFullProcedureName = "";

					sFullProcedureName += sTable + "SP_";
					sFullProcedureName += sCommand.Substring(sTable.Length + 1) + "_BY_ID";

					ProcedureName = sFullProcedureName;
				}
			}
			else
			{
				ProcedureName = sCommand;
			}
		}

		/// <summary>
		/// Esse metodo especifica o nome da tabela que sera trabalhado no
		/// banco de dados.
		/// </summary>
		/// <param name="sTable">Nome da tabela no banco de dados.</param>
		public void Start(string sTable)
		{
			Start(sTable, GSCommandType.UniqueCommand);
		}

		/// <summary>
		/// Metodo destructor da classe.
		/// </summary>
		~GSMySQLServerDatabaseCommand()
		{
			Close();
		}

		/// <summary>
		/// Encerra a conexão.
		/// </summary>
		public void Close()
		{
			try
			{
				_drDataReader.Close();

				// Os parametros de saida so recebem seus valores depois que o reader eh fechado.
				for (int i=0; i<_alParameters.Count; i++)
				{
					_alParameterValues[i] = _scSelectStored.Parameters[_alParameters[i].ToString()].Value;
				}
			}
			catch {}

			try
			{
				_gscSelectConnection.Connection.Close();
			}
			catch	{}

			try
			{
				_gscUpdateConnection.Connection.Close();
			}
			catch	{}
		}

		private bool IsProcedure(string sQuery)
		{
			if ((sQuery != null) && (sQuery.Trim() != string.Empty) && (sQuery.IndexOf(' ') == -1))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Esse metodo eh usado para trazer os atributos para valores padroes.
		/// </summary>
		private void ClearFields()
		{
			_gscSelectConnection = new GSMySQLServerConnection();
			_gscUpdateConnection = new GSMySQLServerConnection();

			_scSelectStored = new MySqlCommand();
			_scUpdateStored = new MySqlCommand();
			_scUpdateStored.UpdatedRowSource = UpdateRowSource.Both;

			_daSPDataAdapter = new MySqlDataAdapter(_scUpdateStored);
			_daSPDataAdapter.RowUpdated +=new MySqlRowUpdatedEventHandler(OnRowUpdated);

			_daSelectDataAdapter = new MySqlDataAdapter(_scSelectStored);

			_sProcedureName = "";

			_alParameters = new ArrayList();
			_alParameterValues = new ArrayList();
			_alParameterDirections = new ArrayList();

			_objCommandType = GSCommandType.UniqueCommand;
		}

		/// <summary>
		/// Esse metodo eh usado para limpar os parametros e seus valores para a uso de novos.
		/// </summary>
		public void ClearParameters()
		{
			_alParameters.Clear();
			_alParameterValues.Clear();
			_alParameterDirections.Clear();
		}

		/// <summary>
		/// Esse metodo eh um override do metodo addParameter() para caso seja passado como 
		/// parametro um objeto.
		/// </summary>
		/// <param name="sName">Nome do parametro.</param>
		/// <param name="objValue">Objeto contendo o valor do parametro.</param>
		public void AddParameter(string sName, object objValue)
		{
			try
			{
				string sValue = (string)objValue;
				AddParameter(sName, sValue);
				return;
			}
			catch {}

			try
			{
				int iValue = (int)objValue;
				AddParameter(sName, iValue);
				return;
			}
			catch {}

			try
			{
				bool bValue = (bool)objValue;
				AddParameter(sName, bValue);
				return;
			}
			catch {}

			try
			{
				float fValue = (float)objValue;
				AddParameter(sName, fValue);
				return;
			}
			catch {}

			try
			{
				DateTime dtValue = (DateTime)objValue;
				AddParameter(sName, dtValue);
				return;
			}
			catch {}

			int iIndex = _alParameters.IndexOf(sName);
			if (iIndex == -1)
			{
				_alParameters.Add(sName);
				_alParameterValues.Add(objValue);
				_alParameterDirections.Add(System.Data.ParameterDirection.Input);
			}
			else
			{
				_alParameterValues[iIndex] = objValue;
			}
		}

		/// <summary>
		/// Esse metodo eh usado para adicionar um novo parametro e seu valor para a procedure que 
		/// sera executada.
		/// </summary>
		/// <param name="sName">Nome do parametro.</param>
		/// <param name="sValue">Valor a ser atribuido ao parametro.</param>
		public void AddParameter(string sName, string sValue)
		{
			int iIndex = _alParameters.IndexOf(sName);
			if (iIndex == -1)
			{
				_alParameters.Add(sName);
				_alParameterValues.Add(sValue);
				_alParameterDirections.Add(System.Data.ParameterDirection.Input);
			}
			else
			{
				_alParameterValues[iIndex] = sValue;
			}
		}

		/// <summary>
		/// Esse metodo eh um override, para adicionar um novo parametro do tipo int.
		/// </summary>
		/// <param name="sName">Nome do parametro.</param>
		/// <param name="iValue">Valor a ser atribuido ao parametro.</param>
		public void AddParameter(string sName, int iValue)
		{
			int iIndex = _alParameters.IndexOf(sName);
			if (iIndex == -1)
			{
				_alParameters.Add(sName);
				_alParameterValues.Add(iValue);
				_alParameterDirections.Add(System.Data.ParameterDirection.Input);
			}
			else
			{
				_alParameterValues[iIndex] = iValue;
			}
		}

		/// <summary>
		/// Esse metodo eh um override, para adicionar um novo parametro do tipo bool.
		/// </summary>
		/// <param name="sName">Nome do parametro.</param>
		/// <param name="bValue">Valor a ser atribuido ao parametro.</param>
		public void AddParameter(string sName, bool bValue)
		{
			int iIndex = _alParameters.IndexOf(sName);
			if (iIndex == -1)
			{
				_alParameters.Add(sName);
				_alParameterValues.Add(bValue);
				_alParameterDirections.Add(System.Data.ParameterDirection.Input);
			}
			else
			{
				_alParameterValues[iIndex] = bValue;
			}
		}

		/// <summary>
		/// Esse metodo eh um override, para adicionar um novo parametro do tipo DateTime.
		/// </summary>
		/// <param name="sName">Nome do parametro.</param>
		/// <param name="dtValue">Valor a ser atribuido ao parametro.</param>
		public void AddParameter(string sName, DateTime dtValue)
		{
			int iIndex = _alParameters.IndexOf(sName);
			if (iIndex == -1)
			{
				_alParameters.Add(sName);
				_alParameterValues.Add(dtValue);
				_alParameterDirections.Add(System.Data.ParameterDirection.Input);
			}
			else
			{
				_alParameterValues[iIndex] = dtValue;
			}
		}

		/// <summary>
		/// Esse metodo eh um override, para adicionar um novo parametro do tipo float.
		/// </summary>
		/// <param name="sName">Nome do parametro.</param>
		/// <param name="fValue">Valor a ser atribuido ao parametro.</param>
		public void AddParameter(string sName, float fValue)
		{
			int iIndex = _alParameters.IndexOf(sName);
			if (iIndex == -1)
			{
				_alParameters.Add(sName);
				_alParameterValues.Add(fValue);
				_alParameterDirections.Add(System.Data.ParameterDirection.Input);
			}
			else
			{
				_alParameterValues[iIndex] = fValue;
			}
		}

		/// <summary>
		/// Esse metodo eh usado para adicionar um novo parametro para receber
		/// dados de resposta da SP executada.
		/// </summary>
		/// <param name="sName">Nome do parametro.</param>
		public void AddParameterOut(string sName)
		{
			int iIndex = _alParameters.IndexOf(sName);

			if (iIndex == -1)
			{
				_alParameters.Add(sName);
				_alParameterValues.Add("<nenhum>");
				_alParameterDirections.Add(System.Data.ParameterDirection.Output);
			}
		}

		/// <summary>
		/// Esse metodo eh usado para retornar um determinado valor, de
		/// acordo com o nome do parametro.
		/// </summary>
		/// <param name="sName">Nome do parametro que sera retornado.</param>
		/// <returns>Valor alocado do parametro informado.</returns>
		public object ParameterByName(string sName)
		{
			int iIndex = _alParameters.IndexOf(sName);
			return _alParameterValues[iIndex];
		}

		/// <summary>
		/// Esse metodo eh usado para efetuar a definicao das pripriedades da procedure
		/// e tembem a sua execucao.
		/// </summary>
		public bool Open()
		{
			PrepareConnection();

			_scSelectStored.Connection = _gscSelectConnection.Connection;
			_scSelectStored.Parameters.Clear();

			if (_objCommandType == GSCommandType.Query)
			{
				string sQuery = _sProcedureName;
				sQuery = LoadParameters(sQuery);

				_scSelectStored.CommandType = CommandType.Text;
				_scSelectStored.CommandText = sQuery;
				_scSelectStored.Connection.Open();

				if (IsSelectQuery(sQuery))
				{
					_drDataReader = _scSelectStored.ExecuteReader(CommandBehavior.CloseConnection);
				}
				else
				{
					_scSelectStored.ExecuteNonQuery();
				}
			}
			else
			{
				_scSelectStored.CommandType = CommandType.StoredProcedure;
				_scSelectStored.CommandText = _sProcedureName;

				for (int i=0; i<_alParameters.Count; i++)
				{
					MySqlParameter spParameter = new MySqlParameter(_alParameters[i].ToString(), _alParameterValues[i]);
					spParameter.Direction = (ParameterDirection)_alParameterDirections[i];

					_scSelectStored.Parameters.Add(spParameter);
				}

				_scSelectStored.Connection.Open();
				_drDataReader = _scSelectStored.ExecuteReader(CommandBehavior.CloseConnection);
			}

			return true;
		}

		private string LoadParameters(string sProcedure)
		{
			for (int i=0; i<_alParameters.Count; i++)
			{
				_scSelectStored.Parameters.Add(new MySqlParameter(_alParameters[i].ToString(), _alParameterValues[i]));
			}

			return sProcedure;
		}

		private bool IsSelectQuery(string sQuery)
		{
			if (sQuery == null)
				return false;

			string query = sQuery.Trim().ToUpper();

			if ((query != null) && (query.Length >= 6) && (query.StartsWith("SELECT")))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private void PrepareConnection()
		{
			_sLastError = "";

			_gscSelectConnection.ResetConnection();
			_gscUpdateConnection.ResetConnection();
		}

		public bool Read()
		{
			_bDataReaded = _drDataReader.Read();
			return _bDataReaded;
		}

		public DataSet GetDataSet()
		{
			MySqlDataAdapter da = new MySqlDataAdapter(_scSelectStored);
			DataSet ds = new DataSet();

			_drDataReader.Close();

			da.Fill(ds);

			return ds;
		}

		public GSADatabaseField FieldByName(string sName)
		{
			int iFieldIndex = 0;

			try
			{
				iFieldIndex = _drDataReader.GetOrdinal(sName);
			}
			catch
			{
				throw new GSDatabaseInvalidFieldName();
			}

			string sValue = "";

			if (_bDataReaded && (!_drDataReader.IsDBNull(iFieldIndex)))
			{
				sValue = _drDataReader.GetValue(iFieldIndex).ToString();
			}

			return new GSMySQLServerDatabaseField(this, sName, sValue);
		}
            
		public bool Insert()
		{
			_scUpdateStored.Connection = _gscUpdateConnection.Connection;
			_scUpdateStored.CommandType = CommandType.StoredProcedure;
			_scUpdateStored.CommandText = _sProcedureName;

			_scUpdateStored.Parameters.Clear();

			for (int i=0; i<_alParameters.Count; i++)
			{
				MySqlParameter spParameter = new MySqlParameter(_alParameters[i].ToString(), _alParameterValues[i]);
				spParameter.Direction = (ParameterDirection)_alParameterDirections[i];

				_scUpdateStored.Parameters.Add(spParameter);
			}

			_scUpdateStored.Connection.Open();
			_scUpdateStored.ExecuteReader(CommandBehavior.CloseConnection);

			PrepareStructs();

			_drSPDataRow = _dsSPDataSet.Tables[0].NewRow();
			_bInserting = true;
			_bDeleting = false;

			return true;
		}
            
		public bool Edit()
		{
			_scUpdateStored.Connection = _gscUpdateConnection.Connection;
			_scUpdateStored.CommandType = CommandType.StoredProcedure;
			_scUpdateStored.CommandText = _sProcedureName;

			_scUpdateStored.Parameters.Clear();

			for (int i=0; i<_alParameters.Count; i++)
			{
				MySqlParameter spParameter = new MySqlParameter(_alParameters[i].ToString(), _alParameterValues[i]);
				spParameter.Direction = (ParameterDirection)_alParameterDirections[i];

				_scUpdateStored.Parameters.Add(spParameter);
			}

			_scUpdateStored.Connection.Open();
			_scUpdateStored.ExecuteReader(CommandBehavior.CloseConnection);

			PrepareStructs();

			_drSPDataRow = _dsSPDataSet.Tables[0].Rows[0];
			_bInserting = false;
			_bDeleting = false;

			return true;
		}

		public bool Delete()
		{
			Edit();
			_bDeleting = true;

			return true;
		}

		private void PrepareStructs()
		{
			if (_gscUpdateConnection.Connection.State == ConnectionState.Open)
			{
				_gscUpdateConnection.Connection.Close();
			}

			MySqlCommandBuilder _aCommandBuilder = new MySqlCommandBuilder(_daSPDataAdapter);
			_daSPDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
			_dsSPDataSet = new DataSet();
			_daSPDataAdapter.Fill(_dsSPDataSet);
		}

		public bool Post()
		{
			try
			{
				if (_bInserting)
				{
					_dsSPDataSet.Tables[0].Rows.Add(_drSPDataRow);
				}
				else if (_bDeleting)
				{
					_dsSPDataSet.Tables[0].Rows[0].Delete();
				}
				_daSPDataAdapter.Update(_dsSPDataSet);
			}
			finally
			{
				Close();
			}

			return true;
		}

		protected void OnRowUpdated(object sender, MySqlRowUpdatedEventArgs args)
		{
			if (args.StatementType != StatementType.Insert)
				return;
			MySqlCommand idCMD = new MySqlCommand("SELECT @@IDENTITY", args.Command.Connection);
			_objNewID = idCMD.ExecuteScalar();
			idCMD.Connection.Close();
		}

		public object GetIdentity()
		{
			return _objNewID;
		}

		public string ProcedureName
		{
			get
			{
				return _sProcedureName;
			}
			set
			{
				_sProcedureName = value;
			}
		}

		public MySqlDataReader DataReader
		{
			get
			{
				return _drDataReader;
			}
		}

		public MySqlDataAdapter DataAdapter
		{
			get
			{
				return _daSelectDataAdapter;
			}
		}

		public GSMySQLServerConnection Connection
		{
			get
			{
				return _gscSelectConnection;
			}
		}

		public string LastError
		{
			get
			{
				return _sLastError;
			}
		}

		public bool HasErrors
		{
			get
			{
				return (_sLastError.Length > 0);
			}
		}

		/// <summary>
		/// Classe que implementa a abstracao de campos para o MySQL.
		/// </summary>
		public class GSMySQLServerDatabaseField : GSADatabaseField
		{
			private GSMySQLServerDatabaseCommand _spOwner;
			private string _sFieldName;
			private string _sFieldValue;

			public GSMySQLServerDatabaseField(GSMySQLServerDatabaseCommand spOwner, string sFieldName, string sFieldValue)
			{
				_spOwner = spOwner;
				_sFieldName = sFieldName;
				_sFieldValue = sFieldValue;
			}

			override public string Name
			{
				get
				{
					return _sFieldName;
				}
			}

			override public string Value
			{
				get
				{
					return _sFieldValue;
				}
				set
				{
					_spOwner._drSPDataRow[_sFieldName] = value;
				}
			}

			override public string AsString
			{
				get
				{
					return _sFieldValue;
				}
				set
				{
					_spOwner._drSPDataRow[_sFieldName] = value;
				}
			}	

			override public int AsInteger
			{
				get
				{
					if (_sFieldValue.Length == 0)
					{
						return 0;
					}
					return (Convert.ToInt32(_sFieldValue));
				}
				set
				{
					_spOwner._drSPDataRow[_sFieldName] = value;
				}
			}

			override public DateTime AsDateTime
			{
				get
				{
					if (_sFieldValue.Length == 0)
					{
						return DateTime.MinValue;
					}
					return (Convert.ToDateTime(_sFieldValue));
				}
				set
				{
					_spOwner._drSPDataRow[_sFieldName] = value;
				}
			}

			override public bool AsBoolean
			{
				get
				{
					if (_sFieldValue.Length == 0)
					{
						return false;
					}

					if (_sFieldValue == "0" || _sFieldValue == "1")
					{
						bool bTemp = Convert.ToBoolean(_sFieldValue == "1");
						return bTemp;
					}

					return (Convert.ToBoolean(_sFieldValue));
				}
				set
				{
					_spOwner._drSPDataRow[_sFieldName] = value;
				}
			}

			override public double AsDouble
			{
				get
				{
					if (_sFieldValue.Length == 0)
					{
						return 0;
					}

					return (Convert.ToDouble(_sFieldValue));
				}
				set
				{
					_spOwner._drSPDataRow[_sFieldName] = value;
				}
			}
		}
	}
}
