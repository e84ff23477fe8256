/*
 * Shows the report that ReportService currently holds and lets the user close it, export it, zoom
 * to the elements a selected message refers to, and optionally paint the elements named in message
 * codes. Each message Code is a comma-separated list of ids. The constructor scans these codes to
 * decide whether to show the paint checkbox. For ElectricalAutoWire reports the checkbox state is
 * only kept in PaintChecked. For other reports each click raises the static OnPaintClicked event
 * with the parsed ids.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace PELRIMEX.MEP.Interface {
    /// <summary>
    ///     Interaction logic for MEP_Report.xaml
    /// </summary>
    public partial class MEP_Report {
        #region Public Delegates

        /// <summary>
        /// Receives the checkbox's checked state and the integer ids collected from all message
        /// codes.
        /// </summary>
        public delegate void PaintElementsError(bool bPaint, ArrayList arrIntIds);

        #endregion

        #region Atributos

        /// <summary>
        /// Ids parsed from every message code; it is only allocated for non-ElectricalAutoWire
        /// reports when bColorRed is set, and stays null otherwise.
        /// </summary>
        private ArrayList _arrIdsInMessages;
        private readonly ReportType type;
        /// <summary>
        /// Starts from the checkbox's initial state and is flipped on each click.
        /// </summary>
        private bool _bPaintChecked;

        #endregion

        #region Eventos

        /// <summary>
        /// Static, so subscribers get clicks from every report window, not from one instance.
        /// </summary>
        public static event PaintElementsError OnPaintClicked;

        #endregion

        #region Constructors and Destructors

        public MEP_Report(bool bIsFreeMode, ReportType type, bool bColorRed = false) {
            InitializeComponent();
            // ElectricalAutoWire reports get their own title and caption and start checked, so
            // PaintChecked reads true unless the user unchecks the box.
            if (type == ReportType.ElectricalAutoWire) {
                Title = Properties.Resources.txtTitleMEPElectric;
                chboxRed.IsChecked = true;
                chboxRed.Content = Properties.Resources.dlgMEP_ReportPaintRedForAutoWire;
            }
            // Read after the type-specific setup, so the flag matches the initial check state.
            _bPaintChecked = (bool) chboxRed.IsChecked;

            // Binds to the view ReportService holds at construction time.
            DataContext = ReportService.CurrentReportView;
            if (bIsFreeMode) {
                btnExport.Visibility = Visibility.Hidden;
            }
            this.type = type;
            // Hidden by default; it is shown only when bColorRed is set and the messages carry
            // codes.
            chboxRed.Visibility = Visibility.Hidden;
            if (bColorRed) {
                // Auto-wire only needs to know that some code exists; other types need the parsed
                // ids because they are sent with the event.
                if (type == ReportType.ElectricalAutoWire) {
                    if (ExistIDsInMessages()) {
                        chboxRed.Visibility = Visibility.Visible;
                    }
                }
                else {
                    // Must be allocated first, because GetIdsInMessages does nothing while the
                    // list is null.
                    _arrIdsInMessages = new ArrayList();
                    GetIdsInMessages();
                    if (_arrIdsInMessages != null && _arrIdsInMessages.Count > 0) {
                        chboxRed.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        public bool PaintChecked {
            get { return _bPaintChecked; }
        }

        #endregion

        #region Event Handling

        /// <summary>
        ///     Evento para el botón cerrar
        /// </summary>
        /// <param name="sender">Botón</param>
        /// <param name="e">Información del evento</param>
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        ///     Evento para deseleccionar las coordenadas seleccionadas
        /// </summary>
        /// <param name="sender">ListView</param>
        /// <param name="e">Información del evento</param>
        private void listBox1_Unloaded(object sender, RoutedEventArgs e) {
            ReportService.ClearReports();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e) {
            ReportService.ExportData(type);
        }

        private void chboxRed_Click(object sender, RoutedEventArgs e) {
            // Auto-wire reports raise no event; callers read PaintChecked instead.
            if (type != ReportType.ElectricalAutoWire && _arrIdsInMessages != null && _arrIdsInMessages.Count > 0) {
                if (chboxRed.IsChecked == true) {
                    OnPaintClicked(true, _arrIdsInMessages);
                }
                else {
                    OnPaintClicked(false, _arrIdsInMessages);
                }
            }

            // Toggled rather than read from IsChecked, so it stays in step only while every change
            // comes through a click.
            _bPaintChecked = !_bPaintChecked;
        }

        /// <summary>
        /// Appends ids from all messages in order and keeps duplicates; for example, the codes
        /// "12,40" and "40" add 12, 40 and 40.
        /// </summary>
        private void GetIdsInMessages() {
            if (_arrIdsInMessages != null) {
                ReportView oReportView = ReportService.CurrentReportView;
                foreach (ReportMessageProxy message in oReportView.Reports) {
                    string code = message.Code;
                    if (code != "") {
                        // Codes are comma-separated integer ids; a part that is not numeric,
                        // such as an empty part from "1,,2", makes Convert.ToInt32 throw.
                        var arrCodes = code.Split(',');
                        foreach (string codeId in arrCodes) {
                            int iCodeId = Convert.ToInt32(codeId);
                            _arrIdsInMessages.Add(iCodeId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first non-empty code without parsing it.
        /// </summary>
        private bool ExistIDsInMessages() {
            ReportView oReportView = ReportService.CurrentReportView;
            foreach (ReportMessageProxy message in oReportView.Reports) {
                string code = message.Code;
                if (code != "") {
                    return true;
                }
            }
            return false;
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The zoom callback is optional, and only the first newly selected item is used; its
            // code is passed as unparsed strings, so "12,40" becomes ["12","40"].
            if (ReportService.DoZoomBoundingBox != null && e.AddedItems.Count > 0) {
                var message = e.AddedItems[0] as ReportMessageProxy;
                if (message != null) {
                    ReportService.DoZoomBoundingBox(new List<string>(message.Code.Split(',')));
                }
            }
        }

        #endregion
    }
}
