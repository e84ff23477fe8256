namespace PririNor.Utilities
{
	using PririNor.Database;
	using PririNor.Collections;

	/// <summary>
	/// Classe estática para a implementação do método "FillList".
	/// </summary>
	public class GSFillList
	{
        // Preenche a lista, recebe a lista a ser preenchida e o Comando a ser executado em banco é o item a ser peenchido ao ser percorrido.
		public static void FillList(GSList objList, GSIDatabaseCommand objSourceCommand, GSAItem objItemInstance)
		{
			// The list is cleared before Open, so if the query fails the list ends up empty rather
			// than keeping its old items.
			objList.Clear();
			
			try
			{
				// Only the ID column is read. Every other field of each item comes from the Copy
				// of objItemInstance.
				objSourceCommand.Open();

				// para cada item da lista
				while (objSourceCommand.Read())
				{
					// faz uma cópia do objeto de instância
					GSAItem objItem = objItemInstance.Copy();

					// carrega os dados no item devem estar na instância.
					objItem.ID = objSourceCommand.FieldByName("ID").AsInteger;

					// Adiciona o item na lista.
					objList.Add(objItem);
				}
			}
			finally
			{
				// Close runs even when Open, Read or Copy throws.
				objSourceCommand.Close();
			}
		}
	}
}
