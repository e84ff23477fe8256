using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using PELRIMEX.Common.Interface;
using PELRIMEX.Common.Interface.Services;

using ZenleRix.Auditorium.Controler;
using ZenleRix.Auditorium.Model;

namespace ZenleRix.Auditorium.View
{
    /// <summary>
    /// Interaction logic for OFCAudIlumId.xaml: the lighting and identification of the chairs (what the
    /// chair and each accessory carry, and how rows and seats are numbered). It edits copies; OK hands them
    /// to the main chair and the service, and the main dialog's preview is numbered again.
    /// </summary>
    public partial class OFCAudIlumId : Window
    {
        private OFCAudChair _objChair;
        private BRAVAFENAudConfigIluId _objCfgIluId;

        public OFCAudIlumId()
        {
            DialogAutoPositioner.AttachPositionerToWindow(this, ServiceMain.UserSettings);

            InitializeComponent();

            _objChair = BRAVAFENAudService.MainChair.Clone();

            BRAVAFENAudConfigIluId objCfgIluId = BRAVAFENAudService.CfgIluId;
            _objCfgIluId = new BRAVAFENAudConfigIluId();
            _objCfgIluId.HalIdPre = objCfgIluId.HalIdPre;
            _objCfgIluId.HalIdInitVal = objCfgIluId.HalIdInitVal;
            _objCfgIluId.HalIdSu = objCfgIluId.HalIdSu;
            _objCfgIluId.SeatIdPre = objCfgIluId.SeatIdPre;
            _objCfgIluId.SeatIdInitVal = objCfgIluId.SeatIdInitVal;
            _objCfgIluId.SeatIdSu = objCfgIluId.SeatIdSu;

            GridMain.DataContext = this;
        }

        public OFCAudChair Chair
        {
            get { return _objChair; }
        }

        public BRAVAFENAudConfigIluId CfgIluId
        {
            get { return _objCfgIluId; }
        }

        /// <summary>
        /// The examples are worked out from the texts: they are read again after each change.
        /// </summary>
        private void tbId_TextChanged(object sender, TextChangedEventArgs e)
        {
            BindingExpression objBinding = lbExHalId?.GetBindingExpression(TextBlock.TextProperty);
            objBinding?.UpdateTarget();
            objBinding = lbExSeatId?.GetBindingExpression(TextBlock.TextProperty);
            objBinding?.UpdateTarget();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

            OFCAudChair objMainChair = BRAVAFENAudService.MainChair;
            objMainChair.ConfIluIdChair = _objChair.ConfIluIdChair;
            objMainChair.ConfIluIdLeft = _objChair.ConfIluIdLeft;
            objMainChair.ConfIluIdCenter = _objChair.ConfIluIdCenter;
            objMainChair.ConfIluIdRight = _objChair.ConfIluIdRight;
            BRAVAFENAudService.CfgIluId = _objCfgIluId;

            BRAVAFENAudService.DlgAudit.ObjAudiView.AtualizePreview();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
