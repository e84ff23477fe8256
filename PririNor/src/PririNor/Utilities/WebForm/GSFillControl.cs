/*
 * Binds web list controls and data-list controls to the result of a database command. Each static
 * Fill gets a command from the database, starts it with the command text, adds any parameters, and
 * opens it. It then assigns the returned data set as DataSource, closes the command in a finally
 * block and calls DataBind. The instance side only creates a GSParameters in its constructor.
 */
namespace PririNor.Utilities.WebForm {
    using PririNor.Database;
    using System.Collections;
    using System.Web.UI.WebControls;

    public class GSFillControl {
        /// <summary>
        /// If Open or GetDataSet throws, Close still runs and the exception propagates before
        /// DataBind, so the control is not rebound.
        /// </summary>
        public static void Fill(ListControl objControlName, GSIDatabase objDatabase, string sCommand) {
            GSIDatabaseCommand objCommand = objDatabase.GetCommand();
            objCommand.StartCommand(sCommand);
            
            try {
                objCommand.Open();
                objControlName.DataSource = objCommand.GetDataSet();
            } finally {
                objCommand.Close();
            }
            // DataBind runs after Close, so binding reads only the data set already returned.
            objControlName.DataBind();
        }
        
        public static void Fill(ListControl objControlName, GSIDatabase objDatabase, string sCommand, ArrayList objParameters) {
            GSIDatabaseCommand objCommand = objDatabase.GetCommand();
            objCommand.StartCommand(sCommand);
            
            int iCount = objParameters.Count;
            // Every element must be a GSParameters, or the cast throws InvalidCastException.
            // Parameters are added in list order, before Open.
            for (int i = 0; i < iCount; i++) {
                GSParameters objParameter = (GSParameters)objParameters[i];
                objCommand.AddParameter(objParameter.Name, objParameter.Value);
            }
            
            try {
                objCommand.Open();
                objControlName.DataSource = objCommand.GetDataSet();
            } finally {
                objCommand.Close();
            }
            objControlName.DataBind();
        }
        
        /// <summary>
        /// Same flow for BaseDataList controls such as DataGrid or DataList.
        /// </summary>
        public static void Fill(BaseDataList objControlName, GSIDatabase objDatabase, string sCommand) {
            GSIDatabaseCommand objCommand = objDatabase.GetCommand();
            objCommand.StartCommand(sCommand);
            
            try {
                objCommand.Open();
                objControlName.DataSource = objCommand.GetDataSet();
            } finally {
                objCommand.Close();
            }
            objControlName.DataBind();
        }
        
        public static void Fill(BaseDataList objControlName, GSIDatabase objDatabase, string sCommand, ArrayList objParameters) {
            GSIDatabaseCommand objCommand = objDatabase.GetCommand();
            objCommand.StartCommand(sCommand);
            
            int iCount = objParameters.Count;
            for (int i = 0; i < iCount; i++) {
                GSParameters objParameter = (GSParameters)objParameters[i];
                objCommand.AddParameter(objParameter.Name, objParameter.Value);
            }
            
            try {
                objCommand.Open();
                objControlName.DataSource = objCommand.GetDataSet();
            } finally {
                objCommand.Close();
            }
            objControlName.DataBind();
        }
        
        private GSParameters _objParameter;

        /// <summary>
        /// Creates _objParameter through InitializeObjects; Clear has no effect.
        /// </summary>
        public GSFillControl() {
            InitializeObjects();
            Clear();
        }
        
        private void InitializeObjects() {
            _objParameter = new GSParameters();
        }
        
        private void Clear() {}
    }
}
