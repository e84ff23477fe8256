using System;
using System.Windows.Forms;

namespace ZenleRix
{
    /// <summary>
    /// Summary description for OFCBaseForm.
    /// </summary>
    public class OFCBaseForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The culture name is kept before InitializeComponent and only exposed through
        /// CultureName; this form does not apply it.
        /// </summary>
        public OFCBaseForm(string sCulture)
        {
            //
            // Required for Windows Form Designer support
            //
            _sCultureName = sCulture;

            InitializeComponent();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // OFCBaseForm
            // 
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "OFCBaseForm";
            this.Load += new System.EventHandler(this.OFCBaseForm_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private void OFCBaseForm_Load(object sender, EventArgs e)
        {
        }

        #region Properties

        /// <summary>
        /// Read-only; set once in the constructor for dialogs that derive from this form.
        /// </summary>
        public string CultureName
        {
            get { return _sCultureName; }
        }

        #endregion

        private string _sCultureName;

    }   
}
