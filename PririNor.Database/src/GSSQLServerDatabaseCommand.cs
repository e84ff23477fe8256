/*
 * Wraps a SQL Server command that runs either a stored procedure or raw SQL text, and also
 * supports row editing through a DataSet. Callers name the command with Start or StartCommand,
 * register parameters into three index-aligned lists, then call Open and Read and read values
 * through FieldByName. For writes, Insert, Edit or Delete runs the procedure, fills a DataSet and
 * picks a row; FieldByName then returns fields whose setters write into that row, and Post pushes
 * the row through a SqlDataAdapter. Separate lazily obtained connections serve selects and
 * updates, and Close releases both and copies output parameter values back.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using PririNor.Database;

namespace PririNor.Database
{
  /// <summary>
	/// Classe de comandos utilizanda para executar um 
  /// Procedimento Armazenado (Stored Procedure) no SQL Server
  /// ou qualquer query SQL.
	/// </summary>
	internal class GSSQLServerDatabaseCommand  : GSIDatabaseCommand
	{
    #region Variáveis internas
    /// <summary>
    /// Guarda referência para o banco de dados
    /// </summary>
    private GSDatabaseFactory.GSSQLServerDatabase _objSQLServerDatabase;
    /// <summary>
    /// Guarda a conexão utilizada para selecionar informações
    /// no banco de dados.
    /// </summary>
    private GSSQLServerConnection _gscSelectConnection;
    /// <summary>
    /// Guarda a conexão utilizada para fazer inserções/modificações
    /// no banco de dados.
    /// </summary>
    private GSSQLServerConnection _gscUpdateConnection;
    /// <summary>
    /// Guarda o comando SQL para a execução da Stored Procedure
    /// para a seleção das informações.
    /// </summary>
    private SqlCommand _scSelectStored;
    /// <summary>
    /// Guarda o comando SQL para a execução da Stored Procedure
    /// para a inserção das informações.
    /// </summary>
    private SqlCommand _scUpdateStored;
    /// <summary>
    /// Guarda o adaptador de dados para a execução da Stored Procedure
    /// para manipulação dos structs do banco de dados. Usado para fazer
    /// inserções/modificações.
    /// </summary>
    private SqlDataAdapter _daSPDataAdapter;  
    /// <summary>
    /// Guarda o adaptador de dados para a execução da Stored Procedure
    /// para manipulação dos structs do banco de dados. Usado apenas
    /// para fazer seleção (search) de informações.
    /// </summary>
    private SqlDataAdapter _daSelectDataAdapter;          
    /// <summary>
    /// Guarda o DataSet utilizado para armazenar as informações 
    /// retornadas da operação com o Stored Procedure. Usado com
    /// a execução do comando Post.
    /// </summary>
    private DataSet _dsSPDataSet;            
    /// <summary>
    /// Utilizado com a referência aos campos do DataSet dessa
    /// classe.
    /// </summary>
    private DataRow _drSPDataRow;                 
    /// <summary>
    /// Holds either a stored procedure name or full SQL text, depending on _objCommandType.
    /// </summary>
    private string _sProcedureName;           
    /// <summary>
    /// Parameter names, values and directions are kept in three parallel lists; index i in each
    /// refers to the same parameter, so they must always grow and shrink together.
    /// </summary>
    private ArrayList _alParameters;          
    private ArrayList _alParameterValues;     
    private ArrayList _alParameterDirections; 
    private SqlDataReader _drDataReader;  
    private SqlDataReader _objPostReader; 
    /// <summary>
    /// Result of the last Read; FieldByName returns null values while this is false.
    /// </summary>
    private bool _bDataReaded;   
    private bool _bInserting;    
    private bool _bDeleting;   
    /// <summary>
    /// Identity captured by OnRowUpdated after an inserted row is saved; stays null until an insert
    /// is posted.
    /// </summary>
    private object _objNewID;                 
    private string _sLastError;   
    #endregion

    private GSCommandType _objCommandType;

		/// <summary>
		/// Classe de campos (GSADatabaseField) para a implementação das SPs.
		/// </summary>
    public class GSSQLServerDatabaseField : GSADatabaseField
    {
      /// <summary>
      /// Command whose current DataRow receives every value assigned through this field's setters.
      /// </summary>
      private GSSQLServerDatabaseCommand _spOwner;
      private string _sFieldName;
      private object _objFieldValue;
			/// <summary>
			/// Método construtor desta classe.
			/// </summary>
			/// <param name="spOwner">Comando de banco de dados referente ao SP</param>
			/// <param name="sFieldName">Nome do campo a ser utilizado</param>
			/// <param name="objFieldValue">Valor do campo</param>
      public GSSQLServerDatabaseField(GSSQLServerDatabaseCommand spOwner, string sFieldName,object objFieldValue)
      {
        _spOwner = spOwner;
        _sFieldName = sFieldName;
        _objFieldValue = objFieldValue;
      }
      public override string Name
      {
        get
        {
          return _sFieldName;
        }
      }

      /// <summary>
      /// Getters read the value captured when the field was built, while setters write into the
      /// owner's current DataRow, so a set is not seen by a later get on the same field object.
      /// </summary>
      public override string Value
      {
        get
        {
          // A null value comes back as an empty string here, whereas AsString returns null for the
          // same case.
          if (_objFieldValue == null)
            return "";
          return _objFieldValue.ToString();
        }
        set
        {
          _spOwner._drSPDataRow[_sFieldName] = value;
        }
      }

      public override string AsString
      {
        get
        {
          if (_objFieldValue == null)
            return null;
          else
            return _objFieldValue.ToString();
        }
        set
        {
          _spOwner._drSPDataRow[_sFieldName] = value;
        }
      }
      public override int AsInteger
      {
        get
        {
          // Uses Value so that both a null value and an empty string give 0 instead of a
          // conversion error.
          if (this.Value.Length == 0)
            return 0;
          else
            return Convert.ToInt32(_objFieldValue);
        }
        set
        {
          _spOwner._drSPDataRow[_sFieldName] = value;
        }
      }
      public override DateTime AsDateTime
      {
        get
        {
          // Null or empty values map to DateTime.MinValue.
          if (this.Value.Length == 0)
            return DateTime.MinValue;
          else
            return Convert.ToDateTime(_objFieldValue);
        }
        set
        {
          _spOwner._drSPDataRow[_sFieldName] = value;
        }

      }

      public override bool AsBoolean
      {
        get
        {
          if (this.Value.Length == 0)
            return false;
          else
            return Convert.ToBoolean(_objFieldValue);
        }
        set
        {
          _spOwner._drSPDataRow[_sFieldName] = value;
        }

      }
      public override double AsDouble
      {
        get
        {
          if (this.Value.Length == 0)
            return 0;
          else
            return Convert.ToDouble(_objFieldValue);
        }
        set
        {
          _spOwner._drSPDataRow[_sFieldName] = value;
        }

      }
      public override byte[] AsBinary
      {
        get
        {
          // A direct cast, so a null value gives null and any non-byte-array value throws
          // InvalidCastException.
          return (byte[])_objFieldValue;
        }
        set
        {
          _spOwner._drSPDataRow[_sFieldName] = value;
        }
      }
    }

    /// <summary>
		/// Método construtor da classe.
		/// </summary>
		/// <param name="objSQLServerDatabase">Referência ao banco de dados utilizado</param>
		/// <param name="iCommandTimeout">Timeout em segundos para a procedure (zero para infinito)</param>
    public GSSQLServerDatabaseCommand(GSDatabaseFactory.GSSQLServerDatabase objSQLServerDatabase, int iCommandTimeout)
    {
      _objSQLServerDatabase = objSQLServerDatabase;
      // The timeout must be stored before ClearFields runs, because ClearFields copies it into
      // both new SqlCommand objects.
      _iCommandTimeout = iCommandTimeout;
      ClearFields();
    }

    public void StartCommand(string sCommand)
    { 
      // Text that is non-blank and contains no space is treated as a procedure name, e.g.
      // "ListOrders"; "SELECT * FROM T" becomes a query.
      if (IsProcedure(sCommand))
        Start(sCommand, GSCommandType.Procedure);
      else
        Start(sCommand, GSCommandType.Query);
    }

    public void Start(string sCommand, GSCommandType objCommandType)
    {
      _objCommandType = objCommandType;
      // For UniqueCommand the name is built from the text before the first underscore plus "SP_",
      // the rest, and "_BY_ID". For example "Sales_Order" gives "SalesSP_Order_BY_ID", and "A_B_C"
      // gives "ASP_B_C_BY_ID". Text without an underscore leaves ProcedureName unchanged.
      if (objCommandType == GSCommandType.UniqueCommand)
      {
        string [] sPath = sCommand.Split('_');
        if (sPath.Length > 1)
        {
          string sModuleName = sPath[0];
          string sSP = "";
          sSP += sModuleName + "SP_";
          sSP += sCommand.Substring(sModuleName.Length+1) + "_BY_ID";
          ProcedureName = sSP;
        }
      }
      else
        ProcedureName = sCommand;
    }

    public void Start(string sTable)
    { 
      // tabela default será UniqueCommand
      Start(sTable, GSCommandType.UniqueCommand);
    }

    ~GSSQLServerDatabaseCommand()
    {
      Close();
    }
    /// <summary>
    /// Closing the readers first matters, since output parameters only receive their values after
    /// the reader closes. The values are read from the select command only, and any failure here or
    /// while closing either connection is swallowed.
    /// </summary>
    public void Close()
    {
      try
      {
        CloseDataReaders();
        // Os parametros de saida so recebem seus valores depois que o reader eh fechado.
        for (int i=0; i < _alParameters.Count; i++)
        {
          _alParameterValues[i] = _scSelectStored.Parameters[_alParameters[i].ToString()].Value;
        }
      }
      catch{}
      try{_objSQLServerDatabase.CloseConnection(_gscSelectConnection);}catch{}
      try{_objSQLServerDatabase.CloseConnection(_gscUpdateConnection);}catch{}
    }

    #region Métodos para Commands
    private bool IsProcedure(string sQuery)
    {
      // Only a space counts as a separator, so null, blank or whitespace-only text is never a
      // procedure.
      if (sQuery != null && sQuery.Trim() != string.Empty && sQuery.IndexOf(' ') == -1)
        return true;
      else
        return false;
    }
    /// <summary>
    /// Recreates both commands and adapters and empties the parameter lists. The update adapter's
    /// RowUpdated handler is attached here, so identity capture depends on this setup.
    /// </summary>
    private void ClearFields()
    {
      _scSelectStored = new SqlCommand();
      _scSelectStored.CommandTimeout = _iCommandTimeout;
      
      _scUpdateStored = new SqlCommand();
      // Both lets output parameters and a returned first row be mapped back into the DataRow after
      // each update.
      _scUpdateStored.UpdatedRowSource = UpdateRowSource.Both;
      _scUpdateStored.CommandTimeout = _iCommandTimeout;
      
      _daSPDataAdapter = new SqlDataAdapter(_scUpdateStored);
      _daSPDataAdapter.RowUpdated += new SqlRowUpdatedEventHandler(OnRowUpdated);

      _daSelectDataAdapter = new SqlDataAdapter(_scSelectStored);
      _sProcedureName = "";
      _alParameters = new ArrayList();
      _alParameterValues = new ArrayList();
      _alParameterDirections = new ArrayList();
      _objCommandType = GSCommandType.UniqueCommand;
    }
    /// <summary>
    /// Clears all three lists together to keep their indexes aligned.
    /// </summary>
    public void ClearParameters()
    { 
      _alParameters.Clear();
      _alParameterValues.Clear();
      _alParameterDirections.Clear();
    }
    public void AddParameter(string sName, object objValue)
    {
      // Prefixes "@" when missing, so "Id" and "@Id" refer to the same parameter; an empty name
      // throws when its first character is read.
      if (sName[0] != '@')
        sName = "@" + sName;
      AddParameterInternal(sName, objValue);
    }
    public void AddParameterInternal(string sName, object objValue)
    {   
      // A repeated name only replaces the stored value and keeps its original direction.
      int iIndex = _alParameters.IndexOf(sName);
      if (iIndex == -1)
      {
        _alParameters.Add(sName);
        _alParameterValues.Add(objValue);
        _alParameterDirections.Add(ParameterDirection.Input);
      }
      else
      {
        _alParameterValues[iIndex] = objValue;
      }
    }
    /// <summary>
    /// Unlike AddParameter, no "@" is added here, and a name already registered is ignored. The
    /// placeholder value stays until Close copies the real output back.
    /// </summary>
    public void AddParameterOut(string sName)
    {
      if (_alParameters.IndexOf(sName) == -1)
      {
        _alParameters.Add(sName);
        _alParameterValues.Add("<nenhum>");
        _alParameterDirections.Add(ParameterDirection.Output);
      }
    }
    public object ParameterByName(string sName)
    { 
      // An unregistered name gives index -1, which makes the indexer throw
      // ArgumentOutOfRangeException.
      int i = _alParameters.IndexOf(sName);
      return _alParameterValues[i];
    }
    /// <summary>
    /// Skips readers that are null or already closed, so it can be called repeatedly.
    /// </summary>
    private void CloseDataReader(SqlDataReader objDataReader)
    { 
      try
      {
        if (objDataReader != null && (!objDataReader.IsClosed))
          objDataReader.Close();
      }
      catch (NullReferenceException){};
    }
    private void CloseDataReaders()
    { 
      CloseDataReader(_drDataReader);
      CloseDataReader(_objPostReader);
    }
    /// <summary>
    /// Always returns true; database errors surface as exceptions from the execute calls.
    /// </summary>
    public bool Open()
    { 
      ResetLastError();
      // The select connection is requested once and reused by later calls to Open.
      if (_gscSelectConnection == null)
        _gscSelectConnection = _objSQLServerDatabase.GetConnection();
      _scSelectStored.Connection = _gscSelectConnection.GetConnection();
      _scSelectStored.Parameters.Clear(); 
      
      #region Comando no tipo Query
      // Query parameters are all added as input, whatever direction was registered, and the SQL
      // text itself is not rewritten by LoadParameters.
      if (_objCommandType == GSCommandType.Query)
      {
        string sCommand = _sProcedureName;
        sCommand = LoadParameters(sCommand);
        _scSelectStored.CommandType = CommandType.Text;    
        _scSelectStored.CommandText = sCommand;

        // Only text starting with SELECT opens a reader; any other statement runs without a
        // result, so Read afterwards works on a closed reader.
        if (IsSelectQuery(sCommand))
        {
          // Any previous reader is closed first because a connection normally allows only one open
          // reader at a time.
          CloseDataReaders();
          _drDataReader = _scSelectStored.ExecuteReader();     
        }
        else
        { 
          CloseDataReaders();
          _scSelectStored.ExecuteNonQuery();     
        }
      }
      #endregion

      #region Comando do tipo Procedure
      else          
      {  
        _scSelectStored.CommandType = CommandType.StoredProcedure;    
        _scSelectStored.CommandText = _sProcedureName;

        // Stored procedures receive each parameter with its registered direction, so output
        // parameters work only on this path.
        for (int i=0; i < _alParameters.Count; i++)
        {
          SqlParameter spParameter = new SqlParameter(_alParameters[i].ToString(),_alParameterValues[i]);
          spParameter.Direction = (ParameterDirection) _alParameterDirections[i];
          _scSelectStored.Parameters.Add(spParameter);
        }
        CloseDataReaders();
        _drDataReader = _scSelectStored.ExecuteReader();     
      }
      #endregion
      return true;    
    }

    private string LoadParameters(string sProcedure)
    { 
      for (int i=0; i < _alParameters.Count; i++)
      {
        _scSelectStored.Parameters.Add(new SqlParameter(_alParameters[i].ToString(),_alParameterValues[i]));
      }
      return sProcedure;
    }
    private bool IsSelectQuery(string sQuery)
    { 
      if (sQuery == null)
        return false;
      // The text is trimmed and upper-cased, so "  select ..." also counts as a select.
      string sQ = sQuery.Trim().ToUpper();
      if (sQ != null && sQ.Length >= "SELECT".Length && sQ.StartsWith("SELECT"))
        return true;
      else
        return false;
    }
    #endregion

    private void ResetLastError()
    {
      _sLastError = "";
    }

    public bool Read()
    {
      // Any failure, including a null reader when Open was not called, is replaced by one generic
      // exception, and the original error is lost.
      try
      {
        _bDataReaded = _drDataReader.Read();
      }
      catch
      {
        throw (new Exception("Invalid DataReader (did you miss the Open method?)"));
      }
      return _bDataReaded;
    }

    public DataSet GetDataSet()
    {
      // Fill runs the last select command again, with its current text and parameters, into a new
      // DataSet.
      SqlDataAdapter daSelect = new SqlDataAdapter(_scSelectStored);
      DataSet dsSelect = new DataSet();
      // Readers are closed so that Fill can use the same connection.
      CloseDataReaders();
      daSelect.Fill(dsSelect);
      return dsSelect;
    }

    public GSADatabaseField FieldByName(string sName)
    {
      // While posting, the field carries no value and serves only to assign columns of the current
      // DataRow.
      if (_bPosting)
        return new GSSQLServerDatabaseField(this,sName,null);
      else
      {
          int iOrdinal = 0;
          try
          {
            iOrdinal = _drDataReader.GetOrdinal(sName);
          }
          catch
          {
            // A column name missing from the reader raises GSDatabaseInvalidFieldName.
            throw(new GSDatabaseInvalidFieldName());
          }
          object objValue = null;
          // Without a current row, or with a database NULL, the field value stays null.
          if (_bDataReaded)
            if (!_drDataReader.IsDBNull(iOrdinal))
              objValue = _drDataReader.GetValue(iOrdinal);
          
          return new GSSQLServerDatabaseField(this, sName,objValue);
      }
    }

    /// <summary>
    /// Runs the procedure with the registered parameters and then builds an empty new row from the
    /// filled table schema. Values set through FieldByName fill that row, and Post adds it.
    /// </summary>
    public bool Insert()
    { 
      if (_gscUpdateConnection == null)
        _gscUpdateConnection = _objSQLServerDatabase.GetConnection();
      _scUpdateStored.Connection = _gscUpdateConnection.GetConnection();
      _scUpdateStored.CommandType = CommandType.StoredProcedure;    
      _scUpdateStored.CommandText = _sProcedureName;
      _scUpdateStored.Parameters.Clear();

      for (int i=0; i < _alParameters.Count; i++)
      {
        SqlParameter spParameter = new SqlParameter(_alParameters[i].ToString(),_alParameterValues[i]);
        spParameter.Direction = (ParameterDirection) _alParameterDirections[i];
        _scUpdateStored.Parameters.Add(spParameter);
      }

      // Only the select reader is closed before the update command opens its own reader.
      CloseDataReader(_drDataReader);
      _objPostReader = _scUpdateStored.ExecuteReader();  

      PrepareStructs();
      _drSPDataRow = _dsSPDataSet.Tables[0].NewRow();
      _bInserting = true;  
      _bDeleting = false; 
      _bPosting = true;
      return true;
    }

    /// <summary>
    /// Edit and Delete work on the first row the procedure returns; an empty result makes Rows[0]
    /// throw.
    /// </summary>
    public bool Edit()
    { 
      if (_gscUpdateConnection == null)
        _gscUpdateConnection = _objSQLServerDatabase.GetConnection();
      _scUpdateStored.Connection = _gscUpdateConnection.GetConnection();
      _scUpdateStored.CommandType = CommandType.StoredProcedure;    
      _scUpdateStored.CommandText = _sProcedureName;
      _scUpdateStored.Parameters.Clear();

      for (int i=0;i < _alParameters.Count; i++)
      { 
        SqlParameter spParameter = new SqlParameter(_alParameters[i].ToString(),_alParameterValues[i]);
        spParameter.Direction = (ParameterDirection) _alParameterDirections[i];
        _scUpdateStored.Parameters.Add(spParameter);
      }
      CloseDataReader(_drDataReader);
      _objPostReader = _scUpdateStored.ExecuteReader();  

      PrepareStructs();
      _drSPDataRow = _dsSPDataSet.Tables[0].Rows[0];
      _bInserting = false;   
      _bDeleting = false;
      _bPosting = true;
      return true;
    }
    public bool Delete()
    { 
      if (_gscUpdateConnection == null)
        _gscUpdateConnection = _objSQLServerDatabase.GetConnection();
      _scUpdateStored.Connection = _gscUpdateConnection.GetConnection();
      _scUpdateStored.CommandType = CommandType.StoredProcedure;    
      _scUpdateStored.CommandText = _sProcedureName;
      _scUpdateStored.Parameters.Clear();

      for (int i=0;i < _alParameters.Count; i++)
      { 
        SqlParameter spParameter = new SqlParameter(_alParameters[i].ToString(),_alParameterValues[i]);
        spParameter.Direction = (ParameterDirection) _alParameterDirections[i];
        _scUpdateStored.Parameters.Add(spParameter);
      }
      CloseDataReader(_drDataReader);
      _objPostReader = _scUpdateStored.ExecuteReader();  

      PrepareStructs();
      _drSPDataRow = _dsSPDataSet.Tables[0].Rows[0];
      _bInserting = false;    
      _bDeleting = true;    
      _bPosting = true;
      return true;
    }
    /// <summary>
    /// Fill runs the update command again through the adapter to load the table with key
    /// information. The SqlCommandBuilder attached to the adapter supplies the insert, update and
    /// delete commands that Update uses in Post.
    /// </summary>
    private void PrepareStructs()
    { 
      _objSQLServerDatabase.CloseConnection(_gscUpdateConnection);
      SqlCommandBuilder cb = new SqlCommandBuilder(_daSPDataAdapter);
      _daSPDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
      _scUpdateStored.Dispose();
      CloseDataReader(_objPostReader);
      _dsSPDataSet = new DataSet();
      _daSPDataAdapter.Fill(_dsSPDataSet);
    }
    /// <summary>
    /// Insert adds the new row, Delete marks the first row as deleted, and Edit relies on the
    /// changed values already present in the row. The finally block always leaves posting mode and
    /// closes everything, even when Update throws.
    /// </summary>
    public bool Post()
    {
      try
      {
        if (_bInserting)
          _dsSPDataSet.Tables[0].Rows.Add(_drSPDataRow);
        else if (_bDeleting)
          _dsSPDataSet.Tables[0].Rows[0].Delete();
        _daSPDataAdapter.Update(_dsSPDataSet);
      }
      finally
      {
        _bPosting = false;
        Close();
      }
      return true;
    }

    protected void OnRowUpdated(object sender, SqlRowUpdatedEventArgs args)
    {
      if (args.StatementType != StatementType.Insert)
        return;
      SqlCommand scGetIdentity = new SqlCommand("SELECT @@IDENTITY", args.Command.Connection);  
      scGetIdentity.CommandTimeout = _iCommandTimeout;
      _objNewID = scGetIdentity.ExecuteScalar(); 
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
    /// <summary>
    /// The reader from the last Open; it may already be closed after GetDataSet, Insert, Edit,
    /// Delete or Close.
    /// </summary>
    public System.Data.SqlClient.SqlDataReader DataReader
    { 
      get 
      { 
        return _drDataReader;
      }
    }
    /// <summary>
    /// This adapter wraps the select command, so filling through it runs whatever Open last set up.
    /// </summary>
    public System.Data.SqlClient.SqlDataAdapter DataAdapter
    { 
      get 
      { 
        return _daSelectDataAdapter;
      }
    }
    public GSSQLServerConnection Connection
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
        // True only when LastError is non-empty; Open resets it to empty.
        return _sLastError.Length > 0;
      }
    }

    #region private variables
    private int _iCommandTimeout;
    /// <summary>
    /// True between Insert, Edit or Delete and the end of Post; it switches FieldByName to write
    /// mode.
    /// </summary>
    private bool _bPosting;
    #endregion
  }

  #region Exception Classes
      /// <summary>
      /// Thrown by FieldByName when the reader has no column with the requested name.
      /// </summary>
      public class GSDatabaseInvalidFieldName : Exception
      {
        public GSDatabaseInvalidFieldName() : base() {}
      }
  #endregion
}
