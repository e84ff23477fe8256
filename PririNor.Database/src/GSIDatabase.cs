using System.Web;

namespace PririNor.Database
{
	/// <summary>
	/// Abstraction over a database back end. Implementations hand out commands through GetCommand
	/// and report which GSDatabaseType they target, so callers can stay independent of the
	/// provider.
	/// </summary>
	public interface GSIDatabase
	{
		/// <summary>
		/// Cria e retorna um novo comando para consulta das informações do
		/// banco de dados. A classe GSCommand é a classe padrão da aplicação.
		/// Porém, pode ser criada uma descendente que seja adequada para o
		/// uso específico.
		/// </summary>
		/// <returns>A instância do comando criado</returns>
		GSIDatabaseCommand GetCommand();

		/// <summary>
		/// Retorna o tipo de banco de dados, entre GSDatabaseType.MSAccess,
		/// GSDatabaseType.SQLServer e GSDatabaseType.MySQL.
		/// </summary>
		/// <returns>O tipo de banco de dados (MSAccess, SQLServer ou MySQL)</returns>
		GSDatabaseType GetDatabaseType();

		/// <summary>
		/// Retorna a string de conexão com o banco de dados, de acordo com o
		/// tipo de banco de dados.
		/// </summary>
		/// <returns>
		/// (ACCESS) Conexão utilizando o microsoft.jet.oledb.4.0 provider.
		///		Server="localhost";UID="user_id";PWD="password";Database="database_name"
		///
		/// (SQL SERVER) Conexão utilizando o sqlclient.
		///		Data\ Source=localhost;Integrated\ Security=SSPI;Initial\ Catalog=banco
		///
		/// (MY SQL) Conexão utilizando o mysql.
		///		Server="localhost";UID="user_id";PWD="password";Database="database_name"
		/// </returns>
		string GetConnectionString();

        /// <summary>
        /// Valores de configuração de acesso ao banco de dados.
        /// </summary>
        string DatabaseConfigArgs
        {
            get;
        }

        /// <summary>
        /// Unlike DatabaseConfigArgs, this flag can be set through the interface, so any holder of
        /// a GSIDatabase can change it after creation.
        /// </summary>
        bool MultiConnection
        {
            get;
            set;
        }
	}
}
