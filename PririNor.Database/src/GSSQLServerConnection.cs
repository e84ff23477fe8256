/*
 * Keeps SQL Server connection settings (server, database, trusted login or user and password,
 * multiple active result sets) as separate fields and rebuilds one SqlConnection from them.
 * Assigning ConnectionString parses each setting out of the given text, and each public setter
 * changes one field; both then call ResetConnection, which closes an open connection and writes a
 * freshly composed string into it. GetConnection hands out that same SqlConnection object, so
 * callers share it and see each reset.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace PririNor.Database
{
	/// <summary>
	/// Summary description for GSSQLServerConnection.
	/// </summary>
	[Serializable]
	internal class GSSQLServerConnection
	{
		/// <summary>
		/// The single SqlConnection owned here; ResetConnection updates its string in place rather
		/// than replacing the object.
		/// </summary>
		private SqlConnection _scConnection;

		private string _sServer;

		private string _sDatabase;

		private bool _bTrustedConnection;

		private string _sUserID;

		private string _sPassword;

		/// <summary>
		/// Starts true; ClearFields leaves it alone, and parsing a connection string overwrites it.
		/// </summary>
		private bool _bMultipleResults = true;

		/// <param name="sConnectionString">Parâmetros da connection string do acesso ao 
		/// banco de dados.</param>
		public GSSQLServerConnection(string sConnectionString)
		{
			// ClearFields must run first so _scConnection exists before the ConnectionString
			// setter calls ResetConnection on it.
			ClearFields();
			ConnectionString = sConnectionString;

			ResetConnection();
		}

		~GSSQLServerConnection()
		{
			try {_scConnection.Close();} catch {}
		}

		private void ClearFields()
		{
			_scConnection = new SqlConnection();

			_sServer = "";
			_sDatabase = "";
			// Defaults to an integrated login until a connection string or setter says otherwise.
			_bTrustedConnection = true;
			_sUserID = "";
			_sPassword = "";
		}

		private string GetConnectionString()
		{
			// Returns an empty string when server or database is missing, or when a non-trusted
			// login has no user ID, so the SqlConnection is then given an empty connection string.
			if ((_sServer =="") || (_sDatabase == "") || ((_bTrustedConnection == false) && (_sUserID == "")))
			{
				return "";
			}

			string sPooling = null;
			if (_bMultipleResults == true)
			{
				sPooling = string.Format("MultipleActiveResultSets={0};", "True");
			}
			else
			{
				sPooling = string.Format("MultipleActiveResultSets={0};", "False");
			}

			if (_bTrustedConnection == true)
			{
				// Trusted logins leave out User Id and Password entirely.
				return "Persist Security Info=False;Trusted_Connection=True;Database=" + _sDatabase + ";Server=" + _sServer + ";" + sPooling;
			}
			else
			{
				return "Persist Security Info=False;Trusted_Connection=False;User Id=" + _sUserID + ";Password=" + _sPassword + ";Database=" + _sDatabase + ";Server=" + _sServer + ";" + sPooling;
			}
		}

		private string GetServer(string sConnectionString)
		{
			// Keys are searched in an upper-cased copy so matching ignores case, while the value
			// is cut from the original string and keeps its case. For "Server=db1;Database=app",
			// "SERVER=" is found at 0, the start moves to 7, ";" is at 10, giving "db1".
			string sTemp = sConnectionString.ToUpper();

			int iStartPos = sTemp.IndexOf("SERVER=");
			if (iStartPos == -1)
			{
				iStartPos = sTemp.IndexOf("DATA SOURCE=");
				if (iStartPos == -1)
				{
					return "";
				}
				// 12 is the length of "DATA SOURCE=", so the start lands on the first character of
				// the value.
				iStartPos+=12;
			}
			else
			{
				iStartPos+=7;
			}

			int iEndPos = sTemp.IndexOf(";", iStartPos);
			if (iEndPos == -1)
			{
				// With no trailing semicolon the value runs to the end of the string.
				iEndPos = sConnectionString.Length;
			}

			return (sConnectionString.Substring(iStartPos, iEndPos-iStartPos));
		}

		private string GetDatabase(string sConnectionString)
		{
			string sTemp = sConnectionString.ToUpper();

			int iStartPos = sTemp.IndexOf("DATABASE=");
			if (iStartPos == -1)
			{
				iStartPos = sTemp.IndexOf("INITIAL CATALOG=");
				if (iStartPos == -1)
				{
					return "";
				}
				// 16 is the length of "INITIAL CATALOG=" and 9 that of "DATABASE=".
				iStartPos+=16;
			}
			else
			{
				iStartPos+=9;
			}

			int iEndPos = sTemp.IndexOf(";", iStartPos);
			if (iEndPos == -1)
			{
				iEndPos = sConnectionString.Length;
			}

			return (sConnectionString.Substring(iStartPos, iEndPos-iStartPos));
		}

		private bool GetTrustedConnection(string sConnectionString)
		{
			string sTemp = sConnectionString.ToUpper();
			int iStartPos = sTemp.IndexOf("USER ID=");

			// Any "USER ID=" key means a SQL login; without one the connection counts as trusted.
			return (iStartPos == -1);
		}

		private bool IsMultipleResults(string sConnectionString)
		{
			string sTemp = sConnectionString.ToUpper();
			// Only the exact text MULTIPLEACTIVERESULTSETS=FALSE, with no spaces, turns the option
			// off; anything else leaves it on.
			return (sTemp.IndexOf("MULTIPLEACTIVERESULTSETS=FALSE") == -1);
		}

		private string GetUserID(string sConnectionString)
		{
			string sTemp = sConnectionString.ToUpper();

			int iStartPos = sTemp.IndexOf("USER ID=", 0);
			if (iStartPos == -1)
			{
				return "";
			}

			int iEndPos = sTemp.IndexOf(";", iStartPos);
			if (iEndPos == -1)
			{
				iEndPos = sConnectionString.Length;
			}

			// 8 is the length of "USER ID=".
			return sConnectionString.Substring(iStartPos+8, iEndPos-iStartPos-8);
		}

		private string GetPassword(string sConnectionString)
		{
			string sTemp = sConnectionString.ToUpper();

			int iStartPos = sTemp.IndexOf("PASSWORD=", 0);
			if (iStartPos == -1)
			{
				return "";
			}

			int iEndPos = sTemp.IndexOf(";", iStartPos);
			if (iEndPos == -1)
			{
				iEndPos = sConnectionString.Length;
			}
		
			// 9 is the length of "PASSWORD="; the value stops at the first semicolon after the
			// key.
			return (sConnectionString.Substring(iStartPos+9, iEndPos-iStartPos-9));
		}

		private void ResetConnection()
		{
			// SqlConnection does not accept a new ConnectionString while open, so an open
			// connection is closed first.
			if (_scConnection.State == ConnectionState.Open)
			{
				_scConnection.Close();
			}
			_scConnection.ConnectionString = GetConnectionString();
		}

		public SqlConnection GetConnection()
		{
			return _scConnection;
		}

		private SqlConnection Connection
		{
			get
			{
				return _scConnection;
			}
			set
			{
				// Unlike the ConnectionString setter, this only parses the fields and does not
				// call ResetConnection, so the SqlConnection keeps its old string until the next
				// reset; the passed connection object itself is not stored.
				_sServer = GetServer(value.ConnectionString);
				_sDatabase = GetDatabase(value.ConnectionString);
				_bTrustedConnection = GetTrustedConnection(value.ConnectionString);
				_bMultipleResults = IsMultipleResults(value.ConnectionString);

				_sUserID = GetUserID(value.ConnectionString);
				_sPassword = GetPassword(value.ConnectionString);
			}
		}

		public string ConnectionString
		{
			get
			{
				return (GetConnectionString());
			}
			set
			{
				_sServer = GetServer(value);
				_sDatabase = GetDatabase(value);
				_bTrustedConnection = GetTrustedConnection(value);
				_bMultipleResults = IsMultipleResults(value);

				_sUserID = GetUserID(value);
				_sPassword = GetPassword(value);
				ResetConnection();
			}
		}

		public string Server
		{
			get
			{
				return _sServer;
			}
			set
			{
				_sServer = value;
				// Each setter resets so the SqlConnection string matches the current fields,
				// closing any open connection.
				ResetConnection();
			}
		}

		public string Database
		{
			get
			{
				return _sDatabase;
			}
			set
			{
				_sDatabase = value;
				ResetConnection();
			}
		}

		public bool TrustedConnection
		{
			get
			{
				return _bTrustedConnection;
			}
			set
			{
				_bTrustedConnection = value;
				ResetConnection();
			}
		}

		public bool MultipleResults
		{
			get
			{
				return _bMultipleResults;
			}
			set
			{
				_bMultipleResults = value;
				ResetConnection();
			}
		}

		public string UserID
		{
			get
			{
				return _sUserID;
			}
			set
			{
				_sUserID = value;
				ResetConnection();
			}
		}

		public string Password
		{
			get
			{
				return _sPassword;
			}
			set
			{
				_sPassword = value;
				ResetConnection();
			}
		}	
	}
}
