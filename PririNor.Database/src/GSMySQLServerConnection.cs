using System;

namespace PririNor.Database
{
	/// <summary>
	/// Cette classe gère les connections à une base de donnée.
	/// </summary>
	internal class GSMySQLServerConnection
	{
		private MySql.Data.MySqlClient.MySqlConnection _scConnection;
		private string _sServer;									//Nom du serveur.
		private string _sDatabase;									//Nom de la base.
		private string _sUserID;									//Login.
		private string _sPassword;									//Mot de passe de l'accès.
		/// <summary>
		/// Constructeur par défaut.
		/// </summary>
		public GSMySQLServerConnection()
		{
			ClearFields();
		}
		/// <summary>
		///	Constructeur qui initialise la chaine de connection avec celle passée en paramètre.
		/// </summary>
		/// <param name="sConnectionString"></param>
		public GSMySQLServerConnection(string sConnectionString)
		{
			ClearFields();
			this.ConnectionString = sConnectionString;
		}

		/// <summary>
		///	Constructeur qui initialise la connection avec celle passée en paramètre.
		/// </summary>
		/// <param name="sConnectionString"></param>
		public GSMySQLServerConnection(MySql.Data.MySqlClient.MySqlConnection scConnection)
		{
			ClearFields();
			this.Connection = scConnection;
		}
		/// <summary>
		/// Nettoie les valeurs des champs.
		/// </summary>
		private void ClearFields()
		{
			_scConnection = new MySql.Data.MySqlClient.MySqlConnection();
			_sServer = "";
			_sDatabase = "";
			_sUserID = "";
			_sPassword = "";
		}
		/// <summary>
		/// Construit la chaine de connection à la base de donnée selon les paramètres.
		/// </summary>
		/// <returns>Raise Exception si les paramètres ne sont pas valides.</returns>
		private string GetConnectionString()
		{
			if(_sServer == "" || _sDatabase == "" || _sUserID == "")
				return "";
			else
                return "Persist Security Info=False;User Id=" + this._sUserID + ";Password=" + this._sPassword + ";Database=" + this._sDatabase + ";Server=" + this._sServer + ";";

		}
		/// <summary>
		/// Renvoit le serveur d'une chaine de connection.
		/// </summary>
		/// <param name="sConnectionString">Chaine de connection à la base de donnée.</param>
		/// <returns>Nom du serveur.</returns>
		private string GetServer(string sConnectionString)
		{
			int i1 = -1, i2 = -1;
			string sUpperConnection = sConnectionString.ToUpper();
			i1 = sUpperConnection.IndexOf("SERVER=");
			if (i1 == -1)
			{
				i1 = sUpperConnection.IndexOf("DATA SOURCE=");
				if (i1 == -1)
					return "";
				else
					i1 = i1 + 12;
			}
			else
			{
				i1 = i1 + 7;
			}
			i2 = sUpperConnection.IndexOf(";",i1);
			if (i2 == -1)
				i2 = sConnectionString.Length;
			return sConnectionString.Substring(i1, i2 - i1);
			
		}
		/// <summary>
		/// Renvoit la base de donnée d'une chaine de connection.
		/// </summary>
		/// <param name="sConnectionString">Chaine de connection à la base de donnée.</param>
		/// <returns>Nom de la base de donnée.</returns>
		private string GetDatabase(string sConnectionString)
		{
			int i1 = -1, i2 = -1;
			string sUpperConnection = sConnectionString.ToUpper();
			i1 = sUpperConnection.IndexOf("DATABASE=");
			if (i1 == -1)
			{
				i1 = sUpperConnection.IndexOf("INITIAL CATALOG=");
				if (i1 == -1)
					return "";
				else
					i1 = i1 + 16;
			}
			else
			{
				i1 = i1 + 9;
			}
			i2 = sUpperConnection.IndexOf(";",i1);
			if (i2 == -1)
				i2 = sConnectionString.Length;
			return sConnectionString.Substring(i1,i2-i1);

		}
		/// <summary>
		/// Si c'est une connection sécurisée ou non.
		/// </summary>
		/// <param name="sConnectionString">Chaine de connection à la base de donnée.</param>
		/// <returns>True si c'est sécurisée.</returns>
		private bool GetTrustedConnection(string sConnectionString)
		{
			int i1 = -1;
			string sUpperConnection = sConnectionString.ToUpper();
			i1 = sUpperConnection.IndexOf("USER ID=");
			return i1 == -1;
		
		}
		/// <summary>
		/// Renvoit le login d'une chaine de connection.
		/// </summary>
		/// <param name="sConnectionString">Chaine de connection à la base de donnée.</param>
		/// <returns>Login.</returns>
		private string GetUserID(string sConnectionString)
		{
			int i1 = -1,i2 = -1;
			string sUpperConnection = sConnectionString.ToUpper();
			i1 = sUpperConnection.IndexOf("USER ID=",0);
			if(i1 == -1)
				return "";
			else
			{
				i2 = sUpperConnection.IndexOf(";",i1);
				if (i2 == -1)
					i2 = sConnectionString.Length;
				return sConnectionString.Substring(i1 + 8, i2 - i1 - 8);
			}
		
		}
		/// <summary>
		/// Renvoit le mot de passe d'une chaine de connection.
		/// </summary>
		/// <param name="sConnectionString">Chaine de connection à la base de donnée.</param>
		/// <returns>Mot de passe.</returns>
		private string GetPassword(string sConnectionString)
		{
			int i1 = -1,i2 = -1;
			string sUpperConnection = sConnectionString.ToUpper();
			i1 = sUpperConnection.IndexOf("PASSWORD=",0);
			if(i1 == -1)
				return "";
			i2 = sUpperConnection.IndexOf(";", i1);
			if (i2 == -1)
				i2 = sConnectionString.Length;
			return sConnectionString.Substring(i1 + 9, i2 - i1 - 9);
		}
		/// <summary>
		/// Met à jour l'objet connection.
		/// </summary>
		public void ResetConnection()
		{
			if(this._scConnection.State == System.Data.ConnectionState.Open)
				this._scConnection.Close();
			this._scConnection.ConnectionString = GetConnectionString();
		}
		/// <summary>
		/// Propriété Connection.
		/// </summary>
		public MySql.Data.MySqlClient.MySqlConnection Connection
		{
			get{return this._scConnection; }
			set
			{
				this._scConnection = value;
				this._sServer = GetServer(value.ConnectionString);
				this._sDatabase = GetDatabase(value.ConnectionString);
				this._sUserID = GetUserID(value.ConnectionString);
				this._sPassword = GetPassword(value.ConnectionString);
			}
		}
		/// <summary>
		/// Propriété connection string
		/// </summary>
		public string ConnectionString
		{
			get{return GetConnectionString(); }
			set
			{
				this._sServer = GetServer(value);
				this._sDatabase = GetDatabase(value);
				this._sUserID = GetUserID(value);
				this._sPassword = GetPassword(value);
			}
		}
		/// <summary>
		/// Propriété Server
		/// </summary>
		public string Server
		{
			get{return this._sServer; }
			set{this._sServer = value;}
		}
		/// <summary>
		/// Propriété Database.
		/// </summary>
		public string Database
		{
			get{return this._sDatabase; }
			set{this._sDatabase = value;}
		}
		/// <summary>
		/// Propriété UserID.
		/// </summary>
		public string UserID
		{
			get{return this._sUserID; }
			set{this._sUserID = value;}
		}
		/// <summary>
		/// Propriété Password.
		/// </summary>
		public string Password
		{
			get{return this._sPassword; }
			set{this._sPassword = value;}
		}
	}
}
