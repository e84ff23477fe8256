using System;
namespace PririNor.Database
{
	/// <summary>
	/// Summary description for GSDatabaseFactory.
	/// </summary>
	public class GSDatabaseFactory
	{
		public static GSIDatabase GetInstance(GSDatabaseType DBType, string ConnectionArgs)
		{
			return GetGenericDatabase(DBType,ConnectionArgs);
		}
		public static GSIDatabase GetInstance(string DBType, string ConnectionArgs)
		{
			return GetGenericDatabase(DBType,ConnectionArgs);
		}
		/// <summary>
		/// Obtient une instance de connection base de donnée.
		/// 2005-12-11	Retourne une connection sur un type de base de donnée donné.
		/// </summary>
		/// <param name="DBType">Type de la base de donnée</param>
		/// <param name="ConnectionArgs">Argument spécifiques pour la connection sur la base de donnée.</param>
		/// <param name="bMultiConnection">Détermine 1 ou plusieurs connections par base de donnée.</param>
		/// <returns>Base de donnée connectée.</returns>
		public static GSIDatabase GetInstance(GSDatabaseType DBType, string ConnectionArgs, bool bMultiConnection)
		{
			// GetInstance returns null for an unknown type, so this line throws
			// NullReferenceException for one.
			GSIDatabase objDatabase = GetInstance(DBType,ConnectionArgs);
			objDatabase.MultiConnection = bMultiConnection;
			return objDatabase;
		}
		/// <summary>
		/// Obtient une instance de connection base de donnée.
		/// 2005-12-11	Retourne une connection sur un type de base de donnée donné.
		/// </summary>
		/// <param name="DBType">Type de la base de donnée</param>
		/// <param name="ConnectionArgs">Argument spécifiques pour la connection sur la base de donnée.</param>
		/// <param name="bMultiConnection">Détermine 1 ou plusieurs connections par base de donnée.</param>
		/// <returns>Base de donnée connectée.</returns>
		public static GSIDatabase GetInstance(string DBType, string ConnectionArgs, bool bMultiConnection)
		{
			GSIDatabase objDatabase = GetInstance(DBType,ConnectionArgs);
			objDatabase.MultiConnection = bMultiConnection;
			return objDatabase;
		}

		/// <summary>
		/// Cette classe Retourne une instence de la base de donnée demandée.
		/// </summary>
		/// <param name="DBType">Type de bbase de donnée désirée.</param>
		/// <param name="Args">Argument pour la connection.</param>
		/// <returns></returns>
		private static GSIDatabase GetGenericDatabase(GSDatabaseType DBType,string ConnectionArgs)
		{
			// An unrecognised enum value falls through to null.
			if (DBType == GSDatabaseType.SQLServer)
				return new GSDatabaseFactory.GSSQLServerDatabase(ConnectionArgs);

			if (DBType == GSDatabaseType.MySQL)
				return new GSDatabaseFactory.GSMySQLServerDatabase(ConnectionArgs);
			
			if (DBType == GSDatabaseType.MSAccess)
				return new GSDatabaseFactory.GSMSAccessDatabase(ConnectionArgs);

			if (DBType == GSDatabaseType.WebService)
				return new GSDatabaseFactory.GSWebServiceDatabase(ConnectionArgs);

			return null;
		}
		/// <summary>
		/// Cette classe Retourne une instence de la base de donnée demandée.
		/// </summary>
		/// <param name="DBType">Type de bbase de donnée désirée.</param>
		/// <param name="Args">Argument pour la connection.</param>
		/// <returns></returns>
		private static GSIDatabase GetGenericDatabase(string DBType,string ConnectionArgs)
		{
			// Keys must match exactly, case included: "SQL_Server" is not recognised and yields
			// null.
			if (DBType=="sql_server")
				return new GSDatabaseFactory.GSSQLServerDatabase(ConnectionArgs);
			
			if (DBType=="mysql")
				return new GSDatabaseFactory.GSMySQLServerDatabase(ConnectionArgs);
			
			if (DBType=="access")
				return new GSDatabaseFactory.GSMSAccessDatabase(ConnectionArgs);
			
			if (DBType=="webservice")
				return new GSDatabaseFactory.GSWebServiceDatabase(ConnectionArgs);

			return null;
		}

		/// <summary>
		/// Classe abstraite d'accès à une base de donnée.
		/// 2005-12-11	Rajout des propriétés MultiConnection et DatabaseConfigArgs
		///				Si MultiConnection est à true alors chaque commande à sa propre connection.
		///				Si MultiConnection est à false alors toutes les commandes utilisent la même connection.
		///				DatabaseConfigArgs est le ConnectionString de la connection à la base de donnée.
		/// </summary>
		internal abstract class GSADatabase : GSIDatabase
		{
			/// <summary>
			/// Only GSSQLServerDatabase overrides the change hook, so MultiConnection has no effect
			/// on the Access, MySQL and Web service classes.
			/// </summary>
			protected string _sDatabaseConfigArgs;														//Argument de configuration liés à la bae de donnée : Connection String pour les bases de données classiques.
			public abstract GSIDatabaseCommand GetCommand();											//Retourne la commande liée à la base de donnée.
			protected bool _bMultiConnection = true;													//True : Chaque commande à sa propre connection. False : toutes les commandes utilisent la même connection.
			public abstract GSDatabaseType GetDatabaseType();											//Retourn le type de base de donnée.
			public bool MultiConnection																	//Propriété déterminant 1 ou N connections
			{ 
				set
				{
					bool bHasChanged;																	//Si une valeur est changé
					// The creator is rebuilt only on a real change, so setting the same value
					// keeps the current creator and its shared connection.
					bHasChanged  = _bMultiConnection != value;											//C'est que c'est nouvelle.
					_bMultiConnection = value;															//Affecte la nouvelle valeur.
					if (bHasChanged)																	//Si une nouvelle valeur est réaffectée
					 	this.OnDatabaseConnectionConfigChange();										//Prévient les classes dérivées que la connection à changée. Si besoins de faire des traitements particuliers.
				}
				get{return _bMultiConnection;}															//Retourne la valeur actuelle.
			}
			public string DatabaseConfigArgs															//Propriété liée à la connection de la base de donnée.
			{ 
				get{return _sDatabaseConfigArgs;}														//Retourn l'argument de connection vers la base de donnée.
			}
			/// <summary>
			/// Called only when MultiConnection actually changes, so derived classes must set up
			/// their initial state themselves.
			/// </summary>
			protected virtual void OnDatabaseConnectionConfigChange()									//Méthode invoquée dans le cas ou la configuration de connection à changée.
			{
			}
			public virtual string GetConnectionString()													//Retourne la chaine de connection à la base de donnée.
			{
				return _sDatabaseConfigArgs;
			}
		}

		/// <summary>
		/// Accès à une base de donnée MS Access en générique.
		/// </summary>
		[Serializable]
		class GSMSAccessDatabase : GSADatabase
		{
			public GSMSAccessDatabase(string sDatabaseConfigArgs)										//Constructeur : Sauvegarde l'argument de connection du client.
			{
				_sDatabaseConfigArgs=sDatabaseConfigArgs;
			}
			public override GSIDatabaseCommand GetCommand()												//Retourne une instance de commande pour l'accès à la base de données.
			{
				// The whole argument string is handed to the command unsplit; the '|' timeout
				// syntax applies to SQL Server only.
				return new GSMSAccessDatabaseCommand(this._sDatabaseConfigArgs);
			}
			public override GSDatabaseType GetDatabaseType()											//Retourne le type MS Access.
			{
				return GSDatabaseType.MSAccess;
			}
		}

		/// <summary>
		/// Accès à une base de donnée SQL Server en générique.
		/// 2005-12-11	Prise en compte d'un argument supplémentaire sur les connections pour SQL Server.
		/// </summary>
		[Serializable]
		internal class GSSQLServerDatabase : GSADatabase
		{
			private interface GSISQLServerConnectionCreator												//Interface des spécialiste en connection à une base de donnée SQL Server.
			{
				GSSQLServerConnection GetConnection();													//Retourne une connection.
				void CloseNonDefaultConnection(GSSQLServerConnection objConnection);					//Ferme une connection fabriquée.
			}
			private class GSSQLServerMultiConnectionCreator : GSISQLServerConnectionCreator				//Création une nouvelle connection pour chaque commande.
			{
				private GSSQLServerDatabase _objDatabase;
				public GSSQLServerMultiConnectionCreator(GSSQLServerDatabase objDatabase)				//Constructeur : Sauvegarde la propre base de donnée créatrice.
				{
					_objDatabase = objDatabase;
				}
				public GSSQLServerConnection GetConnection()											//Retourne une nouvelle connection.
				{
					return _objDatabase.GetNewConnection();
				}
				public void CloseNonDefaultConnection(GSSQLServerConnection objConnection)				//Ferme une connection fabriquée.
				{
					// In multi mode every connection handed out is closed here, and a failure to
					// close propagates to the caller.
					objConnection.GetConnection().Close();
				}
			}
			private class GSSQLServerSingleConnectionCreator : GSISQLServerConnectionCreator			//Gestion une seule connection pour l'ensemble des commandes.
			{
				private readonly object objSyncController = new object();								// Object that can be monitored, no matter what is in it
				private GSSQLServerConnection _objDefaultConnection;									//Connection unique des commandes.
				private GSSQLServerDatabase _objDatabase;												//Base de donnée créatrice.
				public GSSQLServerSingleConnectionCreator(GSSQLServerDatabase objDatabase)				//Constructeur.
				{
					_objDatabase = objDatabase;
				}
				public GSSQLServerConnection GetConnection()											//Retourne une nouvelle connection.
				{
					try
					{
						// The first call finds the field null and raises NullReferenceException,
						// which the catch below turns into creating the shared connection.
						lock(objSyncController)
						{
							if(_objDefaultConnection.GetConnection().State == System.Data.ConnectionState.Open)
								return _objDefaultConnection;
						}
					}
					catch(NullReferenceException)																	//Erreur si première fois pas de connection
					{
						_objDefaultConnection = _objDatabase.GetNewConnection();					//Crée une nouvelle connection
						return _objDefaultConnection;												//Retourne celle nouvellement créée.
					}
					// When the shared connection exists but is not open, a fresh one is returned
					// each time and the closed one stays as the default.
					return _objDatabase.GetNewConnection();											//Sinon retourne une autre fraichement créée.
				}
				public void CloseNonDefaultConnection(GSSQLServerConnection objConnection)				//Ferme une connection si elle n'est pas celle par défaut.
				{
					try
					{
						// The shared connection stays open across commands, and errors while
						// closing any other connection are swallowed.
						if(objConnection != _objDefaultConnection)										//Regarde si elle n'est pas la connection par défaut.
							objConnection.GetConnection().Close();										//Si elle n'est pas la connection par défaut ferme la.
					}
					catch(Exception)
					{
					}
				}
				~GSSQLServerSingleConnectionCreator()
				{
					try
					{
						// The shared connection is closed only when this creator is finalized,
						// including after a MultiConnection change has replaced it.
						_objDefaultConnection.GetConnection().Close();									//Ferme la connection
					}
					catch(Exception)
					{
					}
				}
			}																							//Fin des classes connection creator.


			private const int CONST_I_DEFAULT_TIMEOUT_VALUE = 600;
			private const char CONST_C_CONFIG_SEPARATOR = '|';
			private int _iTimeoutSeconds;
			private string _sConnectionString;
			private GSISQLServerConnectionCreator _objConnectionCreator;
			public GSSQLServerDatabase(string sDatabaseConfigArgs)
			{
				Initialize(sDatabaseConfigArgs);
				// Needed because the base default is true and the setter fires only on change;
				// without it _objConnectionCreator would stay null.
				OnDatabaseConnectionConfigChange();
			}
			protected override void OnDatabaseConnectionConfigChange()									//Gère le type de connection des commandes selon configuration.
			{
				if (_bMultiConnection)																	//Si une connection par commande
					this._objConnectionCreator = new GSSQLServerMultiConnectionCreator(this);				//Créatrice multi connection.
				else
					this._objConnectionCreator = new GSSQLServerSingleConnectionCreator(this);				//Sinon créatrice de connection unique.
			}

			private void Initialize(string sDatabaseConfigArgs)
			{
				try
				{
					this._sDatabaseConfigArgs = sDatabaseConfigArgs;
					// Format "connection string|timeout seconds". For example
					// "Server=a;Database=b|30" gives a 30-second timeout.
					string[] sParts = _sDatabaseConfigArgs.Split(CONST_C_CONFIG_SEPARATOR);
					// The connection string is stored before the timeout is parsed, so it is kept
					// even when the timeout falls back to 600.
					this.SetConnectionString(sParts[0]);
					this._iTimeoutSeconds = Convert.ToInt32(sParts[1]);
				}
				catch(IndexOutOfRangeException)
				{
					// No '|' in the arguments leaves sParts with one element, so the timeout
					// becomes 600 seconds.
					this._iTimeoutSeconds = CONST_I_DEFAULT_TIMEOUT_VALUE;
				}
				catch(ArgumentException)
				{
					this._iTimeoutSeconds = CONST_I_DEFAULT_TIMEOUT_VALUE;
				}
				catch(FormatException)
				{
					// A non-numeric or out-of-range timeout, such as "abc" or "99999999999", also
					// falls back to 600.
					this._iTimeoutSeconds = CONST_I_DEFAULT_TIMEOUT_VALUE;
				}
				catch(OverflowException)
				{
					this._iTimeoutSeconds = CONST_I_DEFAULT_TIMEOUT_VALUE;
				}
			}
			private void SetConnectionString(string sConnectString)
			{
				this._sConnectionString = sConnectString;
			}
			public override GSIDatabaseCommand GetCommand()
			{
				// Every command receives the timeout parsed in Initialize.
				return new GSSQLServerDatabaseCommand(this,this._iTimeoutSeconds);
			}
			public override GSDatabaseType GetDatabaseType()											//Retourne le type SQL Server.
			{
				return GSDatabaseType.SQLServer;
			}
			public override string GetConnectionString()												//Retourn la chaine de connection à une base de donnée.
			{
				return this._sConnectionString;
			}
			internal GSSQLServerConnection GetConnection()												//Retourne la connection pour les commandes internes à cette dll.
			{
 				return _objConnectionCreator.GetConnection() ;
			}
			internal GSSQLServerConnection GetNewConnection()											//Retourne toujours une nouvelle connection pour les commandes internes à cette dll.
			{
				GSSQLServerConnection objConnection = new GSSQLServerConnection(_sConnectionString);
				// Callers always receive an open connection; a failure to open propagates out of
				// this method.
				objConnection.GetConnection().Open();
				return objConnection;
			}
			internal void CloseConnection(GSSQLServerConnection objConnection)							//Ferme une connection non partagée pour une interdépendance entre requêtes.
			{		
				// A null connection is ignored. In single mode the shared connection is left open.
				if (objConnection != null)
				  _objConnectionCreator.CloseNonDefaultConnection(objConnection);
			}
		}

		/// <summary>
		/// Accès à une base de donnée MySQL en générique.
		/// </summary>
		[Serializable]
		private class GSMySQLServerDatabase : GSADatabase
		{
			public GSMySQLServerDatabase(string sDatabaseConfigArgs)										//Constructeur : Sauvegarde l'argument de connection du client.
			{
				_sDatabaseConfigArgs=sDatabaseConfigArgs;
			}
			public override GSIDatabaseCommand GetCommand()													//Retourne une instance de commande pour l'accès à la base de données.
			{
				return new GSMySQLServerDatabaseCommand(this._sDatabaseConfigArgs);
			}
			public override GSDatabaseType GetDatabaseType()												//Retourne le type MySQL.
			{
				return GSDatabaseType.MySQL;
			}
		}
		/// <summary>
		/// Accès à une base de donnée Web Service en générique.
		/// </summary>
		[Serializable]
		private class GSWebServiceDatabase : GSADatabase
		{
			string _sUrl;					//URL du service web de centralisation DB.
			string _sEncryptedKey;			//Clef de cryptage.

			public GSWebServiceDatabase(string sDatabaseConfigArgs)											//Constructeur : Sauvegarde l'argument de connection du client.
			{
				LoadConnectionArgs(sDatabaseConfigArgs);
			}
			private void LoadConnectionArgs(string sDatabaseConfigArgs)
			{
				// The raw arguments are stored before parsing, so DatabaseConfigArgs is set even
				// when parsing throws.
				this._sDatabaseConfigArgs = sDatabaseConfigArgs;
				// Expected form "ServiceURL=U;EncryptedKey=K", in this order. Only the whole
				// string is trimmed, so the names themselves must match exactly.
				string[] strArgs = sDatabaseConfigArgs.Trim().Split(';');
				try
				{
					string[] argParts = strArgs[0].Split('=');
					string sArgName = argParts[0];
					// The value is the text between the first and second '='.
					string sArgValue = argParts[1].Trim();
					if(sArgName == "ServiceURL" && sArgValue != null && sArgValue!="")
						this._sUrl = sArgValue;
					else
						throw new Exception("There is no Web service ServiceURL argument in connection args supplied.");
				}
				catch
				{
					// Any failure, including the exception thrown just above, surfaces as this
					// single generic message.
					throw new Exception("There is no Web service URL argument in connection args supplied.");
				}
				try
				{
					// The key is split at the first '=' only, so "EncryptedKey=ab=" gives the
					// value "ab=".
					int iPos = strArgs[1].IndexOf("=");
					string sArgName = strArgs[1].Substring(0,iPos);
					string sArgValue = strArgs[1].Substring(iPos + 1,strArgs[1].Length - (iPos+1));
					if(sArgName == "EncryptedKey" && sArgValue != null && sArgValue!="")
						this._sEncryptedKey = sArgValue;
					else
						throw new Exception("There is no Web service EncryptedKey argument in connection args supplied.");
				}
				catch
				{
					// A missing second segment or a missing '=' makes Substring throw, which ends
					// up here as well.
					throw new Exception("There is no Web service EncryptedKey argument in connection args supplied.");
				}
			}
			public override GSIDatabaseCommand GetCommand()													//Retourne une instance de commande pour l'accès à la base de données.
			{
				return new GSWebServiceDatabaseCommand(_sUrl,_sEncryptedKey);
			}
			public override GSDatabaseType GetDatabaseType()												//Retourne le type WebService.
			{
				return GSDatabaseType.WebService;
			}
		}
	}
}
