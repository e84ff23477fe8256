namespace PririNor.Database
{
	/// <summary>
	/// Define os tipos de comandos de banco de dados.
	/// </summary>
	public enum GSCommandType
	{
		/// <summary>
		/// Define o comando como um texto de SQL para execução.
		/// </summary>
		Query = 1,

		/// <summary>
		/// Define o comando como uma procedure para execução
		/// </summary>
		Procedure = 2,

		/// <summary>
		/// Define o comando como um comando padrão do sistema.
        /// Comandos ou Procedures que atendem a este tipo precisam de
        /// regras especiais, como por exemplo, para o SQL Server
        /// a Procedure de seleção (uma das redefinidas como padrão do sistema)
        /// no seguinte formato PRODUTOSP_PRODUTOS_BY_ID, onde o parâmetro
        /// de entrada é o ID de identificação no formato #\@ID.
		/// </summary>
		UniqueCommand = 3
	}
}
