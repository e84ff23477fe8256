/*
 * Fills a Windows Forms DataGrid from a database command. It gets the command, starts it with the
 * text, adds any GSParameters from the list in order, opens it, reads the data set and closes the
 * command in a finally block.
 */
namespace PririNor.Utilities.WindowsForm {
    using PririNor.Database;
    using System.Collections;
    using System.Windows.Forms;

    public class GSFillControl {
        
        public static void Fill(DataGrid objControlName, GSIDatabase objDatabase, string sCommand) {
            GSIDatabaseCommand objCommand = objDatabase.GetCommand();
            objCommand.StartCommand(sCommand);
            
            try {
                objCommand.Open();
                // Only the first table is shown. Assigning DataSource is enough for the grid to
                // display it, so no bind call follows.
                objControlName.DataSource = objCommand.GetDataSet().Tables[0];
            } finally {
                objCommand.Close();
            }
        }
        
        public static void Fill(DataGrid objControlName, GSIDatabase objDatabase, string sCommand, ArrayList objParameters) {
            GSIDatabaseCommand objCommand = objDatabase.GetCommand();
            objCommand.StartCommand(sCommand);

            int iCount = objParameters.Count;
            for (int i = 0; i < iCount; i++) {
                GSParameters objParameter = (GSParameters)objParameters[i];
                objCommand.AddParameter(objParameter.Name, objParameter.Value);
            }

            try {
                objCommand.Open();
                objControlName.DataSource = objCommand.GetDataSet().Tables[0];
            } finally {
                objCommand.Close();
            }
        }
    }
}
