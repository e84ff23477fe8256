using System.Data;

namespace PririNor.Database
{
	/// <summary>
	/// Representa um comando de banco de dados.
	/// </summary>
	public interface GSIDatabaseCommand
	{
		/// <summary>
		/// Inicia a execução de um comando.
		/// </summary>
		void Start(string Table);
        /// <summary>
        /// Command is read according to objCommandType: SQL text for Query, a procedure name for
        /// Procedure, or a system-standard procedure for UniqueCommand, which follows the naming
        /// rule given on that enum member. The enum starts at 1, so a default value of 0 matches no
        /// type.
        /// </summary>
        void Start(string Command, GSCommandType objCommandType);
        /// <summary>
        /// Comando genérico (pode ser query ou SP)
        /// </summary>
        void StartCommand(string Command);

		/// <summary>
		/// Habilita a alteração dos campos do comando atual.
		/// </summary>
		bool Edit();

		/// <summary>
		/// Deleta o registro corrente do comando atual.
		/// Prepara o comando para ser utilizado com o método Post()
		/// </summary>
		bool Delete();

		/// <summary>
		/// Prepara o comando para fazer inclusão de um registro.
		/// </summary>
		bool Insert();

		/// <summary>
		/// Obtém uma instância do campo passado
		/// </summary>
		GSADatabaseField FieldByName(string FieldName);

		/// <summary>
		/// Open the commando (caution: opens de connection too!)
		/// </summary>
		/// <returns>return true if command was opened, or false if was not</returns>
		bool Open();

		/// <summary>
		/// Fecha o comando ativo.
		/// </summary>
		void Close();

		/// <summary>
		/// Lê o comando ativo.
		/// </summary>
		bool Read();

		/// <summary>
		/// Salva o comando ativo.
		/// </summary>
		bool Post();

		/// <summary>
		/// Adiciona um parâmetro.
		/// Parâmetro nao existente é criado
		/// </summary>
		void AddParameter(string Name, object Value);

		/// <summary>
		/// Obtém o identificador do registro.
		/// </summary>
		object GetIdentity();

		/// <summary>
		/// Obtém o DataSet corrente da Stored Procedure ativa.
		/// </summary>
		/// <returns>Um DataSet contendo as informações da SP</returns>
		DataSet GetDataSet();
	}
}
