using System.Drawing;
using System.Windows.Forms;
using PelreNor.Utilities.Packager;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Asks the user whether to take the updates listed: the product of a package header, or the
    /// products of a batch of requests. Yes means proceed; any other result declines.
    /// </summary>
    public class BRAVAFENVersionWarningForm : PelreNor.Windows.Controls.BasicForm
    {
        #region Fields

        private PictureBox picUpdate;
        private Label lblWarning;
        private ListBox lstProducts;
        private Button btnYes;
        private Button btnNo;

        #endregion

        #region Constructors

        internal BRAVAFENVersionWarningForm(OFCPckgHeader objHeader)
        {
            InitializeComponent();

            // One list entry is added per header.
            this.AddProduct(objHeader);
        }

        internal BRAVAFENVersionWarningForm(OFCUpdateRequest[] arrUpdateRequests)
        {
            InitializeComponent();

            // Each request adds one entry, with no de-duplication; an empty array leaves the list
            // empty.
            foreach (OFCUpdateRequest objRequest in arrUpdateRequests)
            {
                this.AddProduct(objRequest.UpdateHeader);
            }
        }

        #endregion

        #region Functions

        private void AddProduct(OFCPckgHeader objHeader)
        {
            // An entry is the product name and major version separated by a space.
            this.lstProducts.Items.Add(objHeader.ProductName + " " + objHeader.VersionMajorCode);
        }

        #endregion

        #region Designer

        /// <summary>
        /// Enter picks Yes and Escape picks No; closing the window returns Cancel, which also
        /// declines.
        /// </summary>
        private void InitializeComponent()
        {
            this.picUpdate = new PictureBox();
            this.lblWarning = new Label();
            this.lstProducts = new ListBox();
            this.btnYes = new Button();
            this.btnNo = new Button();
            this.SuspendLayout();
            // 
            // picUpdate
            // 
            this.picUpdate.Image = Properties.Resources.UpdatePELRIMEXLarge;
            this.picUpdate.Location = new Point(12, 12);
            this.picUpdate.Name = "picUpdate";
            this.picUpdate.Size = new Size(48, 48);
            this.picUpdate.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // lblWarning
            // 
            this.lblWarning.Location = new Point(72, 12);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new Size(300, 48);
            this.lblWarning.Text = Properties.Resources.msgNewProductWarning;
            // 
            // lstProducts
            // 
            this.lstProducts.Location = new Point(12, 68);
            this.lstProducts.Name = "lstProducts";
            this.lstProducts.Size = new Size(360, 80);
            this.lstProducts.TabIndex = 0;
            // 
            // btnYes
            // 
            this.btnYes.DialogResult = DialogResult.Yes;
            this.btnYes.Location = new Point(216, 160);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(75, 26);
            this.btnYes.TabIndex = 1;
            this.btnYes.Text = "Yes";
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = DialogResult.No;
            this.btnNo.Location = new Point(297, 160);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(75, 26);
            this.btnNo.TabIndex = 2;
            this.btnNo.Text = "No";
            // 
            // BRAVAFENVersionWarningForm
            // 
            this.AcceptButton = this.btnYes;
            this.CancelButton = this.btnNo;
            this.ClientSize = new Size(384, 198);
            this.Controls.Add(this.picUpdate);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.lstProducts);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnNo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = Properties.Resources.icoLiveUpdater;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BRAVAFENVersionWarningForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Properties.Resources.nmMessageBoxTitle;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
