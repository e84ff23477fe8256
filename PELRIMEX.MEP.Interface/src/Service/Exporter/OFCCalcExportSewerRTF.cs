using System;
using System.ComponentModel;
using System.IO;
using System.Drawing.Drawing2D;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using PELRIMEX.Common.Interface.Classes;

namespace PELRIMEX.MEP.Interface.Service.Exporter
{
    /// <summary>
    /// Exportador de arquivo .RTF do OFC - Gera a memória de cálculo de esgoto
    /// </summary>
    public class OFCCalcExportSewerRTF : OFCCalcExporterFile, IEXPORTABLE<OFCCalcSegment>
    {
		private static double TITLE_FONT_SIZE  = 16;
		private static double BODY_FONT_SIZE  = 13.5;

        /// <summary>
        /// Exportador de arquivos para sistema de esgoto. - Construtor da classe
        /// </summary>
        /// <param name="objCalcResult">Resultado de cálculos do sistema de esgoto</param>
		public OFCCalcExportSewerRTF(OFCCalcResult objCalcResult)
		{
			Result = objCalcResult;
		}

        /// <summary>
        /// filtro para o exporter
        /// </summary>
        public string Filter
        {
            get
            {
                return "RTF Files|*.rtf";
            }
        }

        /// <summary>
        /// flag que determina que dentro da exportação do report ele deve salvar o arquivo automaticamente
        /// </summary>
        public bool AutoSave
        {
            get
            {
                // True means this exporter writes the RTF file itself in SaveDocument, and
                // OFCCalcExporter must not write the returned string.
                return true;
            }
        }

		/// <summary>
		/// Flag que determina se esse exportador pode exportar os dados disponiveis na classe na qual está inserido
		/// </summary>
		/// <returns></returns>
        public bool CanExport()
        {
            return true;
        }


		/// <summary>
		/// exporta arquivo para o caminho sFullPath [c:\...\...]
		/// </summary>
		/// <param name="sFullPath"></param>
		/// <returns></returns>
        public string Export(string sFullPath)
        {
            return Export(new CustomFormatter<OFCCalcResult>(RTFFormat), sFullPath);
        }

		/// <summary>
		/// exporta o calculo para o padrão de formatação do formatter
		/// </summary>
		/// <param name="exportFormatter"></param>
		/// <param name="sFullPath"></param>
		/// <returns></returns>
        public string Export(CustomFormatter<OFCCalcResult> exportFormatter, string sFullPath)
        {
            if (exportFormatter == null)
                throw new ArgumentNullException("exportFormat");

            return exportFormatter(Result, sFullPath);
        }

        public string Export(CustomFormatter<OFCCalcSegment> exportFormatter, string sFullPath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The document comes from ReportService state, the current view's messages and
        /// UHCEquipment, rather than from objCalcResult. ReportService.Initialize must have run
        /// first or CurrentReportView is null.
        /// </summary>
        private string RTFFormat(OFCCalcResult objCalcResult, string fullPath)
        {
            ReportView obj = ReportService.CurrentReportView;

            FlowDocument document = new FlowDocument();

            AddTitle(document, "MEMÓRIA DE CÁLCULO DE ESGOTO");

            #region UHC
            AddBodyParagraph(document, "Neste sistema estão conectados os seguintes equipamentos: ");
            // The empty body paragraphs added after blocks throughout serve as blank-line spacing
            // in the RTF.
            document.Blocks.Add(CreateBodyParagraph());
            
            // The table must be built before the total line because building it is what sums the
            // UHC.
            double f = AddTableParagraph(document);

            AddBodyParagraph(document, "Total de unidades do sistema UHC = " + f);
            document.Blocks.Add(CreateBodyParagraph());
            #endregion UHC

            // Messages are numbered from 1 in the order they were added to the view.
            for (int i = 0; i < obj.Reports.Count; i++)
            {
                AddBodyParagraph(document, obj.Reports[i], i+1);
            }

            SaveDocument(document, fullPath);

            // Returns empty because the file is already written; OFCCalcExporter ignores the text
            // when AutoSave is true.
            return string.Empty;
        }

        /// <summary>
        /// Grava o documento localmente
        /// </summary>
        /// <param name="document">documento que será salvo</param>
        /// <param name="fullPath">localização onde será salvo</param>
        private void SaveDocument(FlowDocument document, string fullPath)
        {
            TextRange range = new TextRange(document.ContentStart, 
                                        document.ContentEnd);

            // If the range cannot be saved as RTF no file is written and no error is raised, yet
            // the export is still reported as successful.
            if (range.CanSave(DataFormats.Rtf))
            {
                using (Stream str = new FileStream(fullPath, FileMode.Create))
                {
                    range.Save(str, DataFormats.Rtf);
                }
            }
        }


		/// <summary>
		/// Cria Parágrafo de título no Report
		/// </summary>
		/// <returns></returns>
		private Paragraph CreateTitleParagraph()
		{
			Paragraph para = new Paragraph();
			para.TextAlignment = TextAlignment.Center;
			para.FontFamily = new FontFamily("Arial");
			para.FontSize = TITLE_FONT_SIZE;
			para.FontWeight = FontWeights.Bold;

			// KeepWithNext keeps the title on the same page as the paragraph that follows it.
			para.KeepTogether = true;
			para.KeepWithNext = true;

			return para;
		}

		/// <summary>
		/// Cria Parágrafo de Corpo no Report
		/// </summary>
		/// <returns></returns>
		private Paragraph CreateBodyParagraph()
		{
			Paragraph para = new Paragraph();
			para.TextAlignment = TextAlignment.Justify;
			para.FontFamily = new FontFamily("Arial");
			para.FontSize = BODY_FONT_SIZE;
			para.FontWeight = FontWeights.Normal;

			para.KeepTogether = true;
			para.KeepWithNext = false;

			return para;
		}

        /// <summary>
        /// Acrescenta parágrafo de corpo ao documento report
        /// </summary>
        /// <param name="document">documento report</param>
        /// <param name="text">texto contido no parágrafo</param>
        private void AddBodyParagraph(FlowDocument document, string text)
        {
            Paragraph paragraph = CreateBodyParagraph();
            paragraph.Inlines.Add(new Run(text));
            document.Blocks.Add(paragraph);
        }


        /// <summary>
        /// Acrescenta um parágrafo de corpo no documento report
        /// </summary>
        /// <param name="document">documento report</param>
        /// <param name="msgProxy">Proxy de report a ser acrescentado no report atual</param>
        /// <param name="i">número de ordem da memória de cálculo</param>
        private void AddBodyParagraph(FlowDocument document, ReportMessageProxy msgProxy, int i)
        {
            Paragraph paragraph = CreateBodyParagraph();

            paragraph.Inlines.Add(i + " - " + msgProxy.Description);

            // Type 2 is the error type (see ReportMessageProxy.Type); those lines are printed in
            // red.
            if (msgProxy.Type == 2)
            {
                paragraph.Foreground = Brushes.Red;
            }

            document.Blocks.Add(paragraph);
            document.Blocks.Add(CreateBodyParagraph());
        }

        /// <summary>
        /// Insere Tabela de report na visão de report
        /// </summary>
        /// <param name="document">documento atual</param>
        /// <returns>UHC total do sistema</returns>
        private double AddTableParagraph(FlowDocument document)
        {
            // Table control
            Table objTable = new Table();
            objTable.TextAlignment = TextAlignment.Center;
            objTable.BorderBrush = Brushes.Black;
            objTable.BorderThickness = new Thickness(1.0);

			//Adiciona as 3 colunas 
			//Quantidade  |  Descrição  |  UHC (Unitário)
            AddColumns(objTable, 3);

            // adiciona linha de título
            AddTableTitleRow(objTable);

            double y = AddTableContent(objTable);

            document.Blocks.Add(objTable);
            document.Blocks.Add(CreateBodyParagraph());

            return y;
        }

        /// <summary>
        /// Insere conteúdo na tabela de acordo com o UHC utilizado
        /// </summary>
        /// <param name="table">Tabela com o UHC através do equipamento</param>
        /// <returns>UHC total do sistema</returns>
        private double AddTableContent(Table table)
        {

            double fTotalUHC = 0;

            if (ReportService.UHCEquipment != null)
            {
                // Each value must be a string array with at least three items: quantity,
                // description and unit UHC, which fill the three columns. A shorter array throws
                // IndexOutOfRangeException.
                foreach (string[] array_string in ReportService.UHCEquipment.Values) 
                {
                    TableRow objRow;
                    TableRowGroup objGroup;
                    Paragraph p;

                    objRow = new TableRow();

                    p = CreateBodyParagraph();
                    p.Inlines.Add(new Run(array_string[0]));
                    objRow.Cells.Add(new TableCell(p));

                    p = CreateBodyParagraph();
                    p.Inlines.Add(new Run(array_string[1]));
                    objRow.Cells.Add(new TableCell(p));

                    p = CreateBodyParagraph();
                    p.Inlines.Add(new Run(array_string[2]));
                    objRow.Cells.Add(new TableCell(p));

                    objGroup = new TableRowGroup();
                    objGroup.Rows.Add(objRow);

                    table.RowGroups.Add(objGroup);

                    // A quantity or UHC that does not parse counts as 0, so that row still shows
                    // but adds nothing. Example: quantity "3" and UHC "2" add 6. double.TryParse
                    // uses the current culture, so the decimal separator must match it.
                    double fTemp = 0;
                    int iCount = 0;
                    int.TryParse(array_string[0], out iCount);
                    double.TryParse(array_string[2], out fTemp);


                    fTotalUHC += (fTemp * iCount);
                }
            }

            return fTotalUHC;
        }

        /// <summary>
        /// Insere a quantidade de colunas de acordo com o parametro
        /// </summary>
        /// <param name="table">tabela atual</param>
        /// <param name="count">quantidade de colunas a inserir</param>
        private void AddColumns(Table table, int count)
        {
            for(int i = 0; i < count; i++)
            {
                table.Columns.Add(new TableColumn());
            }
        }

        /// <summary>
        /// Insere a linha de titulo da tabela de acordo com o parametro
        /// </summary>
        /// <param name="table">Tabela do report</param>
        private void AddTableTitleRow(Table table)
        {
            TableRow objRow = new TableRow();

            TableRowGroup objGroup;

            Paragraph p = CreateBodyParagraph();
            p.FontWeight = FontWeights.Bold;
            p.Inlines.Add(new Run("Quantidade"));
            p.TextAlignment = TextAlignment.Center;
            objRow.Cells.Add(new TableCell(p));

            p = CreateBodyParagraph();
            p.FontWeight = FontWeights.Bold;
            p.Inlines.Add(new Run("Descrição"));
            p.TextAlignment = TextAlignment.Center;
            objRow.Cells.Add(new TableCell(p));

            p = CreateBodyParagraph();
            p.FontWeight = FontWeights.Bold;
            p.Inlines.Add(new Run("UHC (unitário)"));
            p.TextAlignment = TextAlignment.Center;
            objRow.Cells.Add(new TableCell(p));

            objGroup = new TableRowGroup();
            objGroup.Rows.Add(objRow);

            table.RowGroups.Add(objGroup);
        }


        /// <summary>
        /// Cria Titulo do Report na visão de Report
        /// </summary>
        /// <param name="document">Documento reporto atual</param>
        /// <param name="text">Título do Report a ser Criado</param>
        private void AddTitle(FlowDocument document, string text)
        {
            Paragraph paragraph = CreateTitleParagraph();

            paragraph.Inlines.Add(new Run(text));
            document.Blocks.Add(paragraph);
            document.Blocks.Add(CreateBodyParagraph());
        }
    }
}
