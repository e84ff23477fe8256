using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
	/// <summary>
	/// The calculation memorial of OFCRainwaterCalc (WPF FlowDocument), kept beside the calculation so that the
	/// calculation itself names no WPF type.
	/// </summary>
	public static class OFCRainwaterCalcReport
	{
		/// <summary>
		/// These fields are static and not readonly, so any assignment changes the fonts of every
		/// report built after it.
		/// </summary>
		private static double TITLE_FONT_SIZE = 16;
		private static double BODY_FONT_SIZE = 13.5;
		/// <summary>
		/// Each call returns a new Paragraph because a WPF block can have only one parent. Reusing
		/// one instance for several spacers would throw when it is added a second time.
		/// </summary>
		private static Paragraph CreateBodyParagraph()
		{
			Paragraph oRetorno = new Paragraph()
			{
				TextAlignment = TextAlignment.Justify,
				FontFamily = new FontFamily("Arial"),
				FontSize = BODY_FONT_SIZE,
				FontWeight = FontWeights.Normal,
				KeepTogether = true,
				KeepWithNext = false,
			};

			return oRetorno;
		}

		/// <summary>
		/// KeepWithNext keeps each heading on the same page as the content that follows it.
		/// </summary>
		private static Paragraph CreateTitleParagraph()
		{
			Paragraph oRetorno = new Paragraph()
			{
				TextAlignment = TextAlignment.Justify,
				FontFamily = new FontFamily("Arial"),
				FontSize = TITLE_FONT_SIZE,
				FontWeight = FontWeights.Bold,
				KeepTogether = true,
				KeepWithNext = true,
			};

			return oRetorno;
		}

		/// <summary>
		/// Builds the Portuguese calculation report, sections 1 to 9. Every per-outlet section
		/// walks RainwaterOutputs in the same order, so the label "AP-n" points to the same outlet
		/// in every section. Each output is expected to carry Surface, RunoffCoefficient, Gutter
		/// and Conductor, since these are dereferenced without null checks.
		/// </summary>
		public static FlowDocument GenerateFinalReport(this OFCRainwaterCalc objCalc)
		{
			FlowDocument oFlowRetorno = new FlowDocument();

			//Criação do Título
			Paragraph objParagraph1 = CreateTitleParagraph();
			// The helper's Justify is overridden here, so only the main title is centred.
			objParagraph1.TextAlignment = TextAlignment.Center;
			objParagraph1.Inlines.Add(new Run("MEMÓRIA DE CÁCULO DA CANALETA, CONDUTOR "));
			objParagraph1.Inlines.Add(new LineBreak());
			objParagraph1.Inlines.Add(new Run("HORIZONTAL E VERTICAL DE ÁGUAS PLUVIAIS"));
			objParagraph1.Inlines.Add(new LineBreak());
			objParagraph1.Inlines.Add(new LineBreak());
			oFlowRetorno.Blocks.Add(objParagraph1);

			// Empty body paragraphs are used throughout as vertical spacers between blocks.
			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			#region ITEM 1

			Paragraph objParagraph2 = CreateTitleParagraph();
			objParagraph2.Inlines.Add(new Run("1. TEMPO DE RETORNO"));
			oFlowRetorno.Blocks.Add(objParagraph2);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			Paragraph objParagraph3 = CreateBodyParagraph();
			string sTempoRetorno = string.Empty;
			// This chooses between the singular and plural of "year" in Portuguese.
			if (objCalc.ReturnTime == 1)
				sTempoRetorno = "O período de retorno considerado para o índice pluviométrico é de " + string.Format("{0}", objCalc.ReturnTime) + " ano.";
			else
				sTempoRetorno = "O período de retorno considerado para o índice pluviométrico é de " + string.Format("{0}", objCalc.ReturnTime) + " anos.";

			objParagraph3.Inlines.Add(new Run(sTempoRetorno));
			oFlowRetorno.Blocks.Add(objParagraph3);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			#endregion

			#region ITEM 2

			Paragraph objParagraph4 = CreateTitleParagraph();
			objParagraph4.Inlines.Add(new Run("2. INTENSIDADE PLUVIOMÉTRICA"));
			oFlowRetorno.Blocks.Add(objParagraph4);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			Paragraph objParagraph5 = CreateBodyParagraph();
			if (objCalc.ReferenceCity != null)
			{
				objParagraph5.Inlines.Add(new Run("Cidade: " + objCalc.ReferenceCity.Name));
				objParagraph5.Inlines.Add(new LineBreak());
				objParagraph5.Inlines.Add(new Run(string.Format("Intensidade pluviométrica: {0} mm/h", objCalc.ReferenceCity.RainwaterIntensity)));
			}
			else
			{
				objParagraph5.Inlines.Add(new Run("Cidade: Outra"));
				objParagraph5.Inlines.Add(new LineBreak());
				// Here Intensity falls back to the manually entered value, because no city is set.
				objParagraph5.Inlines.Add(new Run(string.Format("Intensidade pluviométrica: {0} mm/h", objCalc.Intensity)));
			}

			oFlowRetorno.Blocks.Add(objParagraph5);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			#endregion

			#region ITEM 3

			Paragraph objParagraph6 = CreateTitleParagraph();
			objParagraph6.Inlines.Add(new Run("3. ÁREA DE CONTRIBUIÇÃO E QUANTIDADE DE PRUMADAS"));
			oFlowRetorno.Blocks.Add(objParagraph6);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			// The counter restarts at 1 in every section so that outlet numbering lines up across
			// sections.
			int iCont = 1;
			// A null RainwaterOutputs throws here. An empty one still prints every later section
			// heading, but no outlet entries under any of them.
			foreach (OFCRainwaterOutput oRainwaterOutput in objCalc.RainwaterOutputs)
			{
				Paragraph oParagraph11 = CreateBodyParagraph();
				oParagraph11.Inlines.Add(new Run(string.Format("{0}º ", iCont) +  "Saída - AP-" + string.Format("{0}:", iCont)));
				oParagraph11.Inlines.Add(new LineBreak());
				oFlowRetorno.Blocks.Add(oParagraph11);

				Table oTable = new Table();
				// The table joins the document before it is filled. The document holds the same
				// object, so the rows added below still appear in it.
				oFlowRetorno.Blocks.Add(oTable);
				oTable.CellSpacing = 10;
				oTable.Background = Brushes.White;

				// Only one column is defined; the ColumnSpan below widens each cell across it.
				oTable.Columns.Add(new System.Windows.Documents.TableColumn());

				oTable.RowGroups.Add(new TableRowGroup());
				oTable.RowGroups[0].Rows.Add(new TableRow());

				TableRow currentRow = oTable.RowGroups[0].Rows[0];
				currentRow.Background = Brushes.White;
				currentRow.FontSize = BODY_FONT_SIZE;
				currentRow.FontWeight = FontWeights.Bold;
				// C# treats a null Name as empty in concatenation, so a nameless surface prints
				// only " - Área".
				currentRow.Cells.Add(new TableCell(new Paragraph(new Run(oRainwaterOutput.Surface.Name + " - Área"))));
				// A ColumnSpan of 6 on a table with a single defined column stretches the cell
				// across the table width.
				currentRow.Cells[0].ColumnSpan = 6;
				currentRow.Cells[0].BorderBrush = Brushes.Black;
				currentRow.Cells[0].BorderThickness = new Thickness(1);
				oTable.RowGroups[0].Rows.Add(new TableRow());
				// Index 1 is the row just added. From here on, Cells[0] refers to this second
				// row's cell, not the header cell.
				currentRow = oTable.RowGroups[0].Rows[1];
				currentRow.FontSize = BODY_FONT_SIZE;
				currentRow.FontWeight = FontWeights.Normal;

				// GetParagraphArea builds a new paragraph on every call, so it can be placed in
				// this cell without taking a parent from another cell.
				Paragraph uParagraph = objCalc.GetParagraphArea(oRainwaterOutput);

				currentRow.Cells.Add(new TableCell(uParagraph));
				currentRow.Cells[0].ColumnSpan = 6;
				currentRow.Cells[0].BorderBrush = Brushes.Black;
				currentRow.Cells[0].BorderThickness = new Thickness(1);

				// Two spacers separate one outlet's table from the next outlet's label.
				oFlowRetorno.Blocks.Add(CreateBodyParagraph());
				oFlowRetorno.Blocks.Add(CreateBodyParagraph());

				iCont++;
			}
			#endregion

			#region ITEM 4
			Paragraph objParagraph7 = CreateTitleParagraph();
			objParagraph7.Inlines.Add(new Run("4. COEFICIENTE DE DEFLÚVIO"));
			oFlowRetorno.Blocks.Add(objParagraph7);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());
			iCont = 1;
			Paragraph objParagraph8 = CreateBodyParagraph();
			objParagraph8.Inlines.Add(new Run("O coeficiente de deflúvio corresponde ao grau de impermeabilização da seprfície que neste projeto foram adotados:"));
			objParagraph8.Inlines.Add(new LineBreak());
			oFlowRetorno.Blocks.Add(objParagraph8);
			// The loop dereferences RunoffCoefficient, so an output without one stops the whole
			// report.
			foreach (OFCRainwaterOutput oRainwaterOutput in objCalc.RainwaterOutputs)
			{
				Paragraph oParagraph12 = CreateBodyParagraph();
				oParagraph12.Inlines.Add(new Run(string.Format("{0}º ", iCont) + "Saída - AP-" + string.Format("{0}: C= {1}", iCont, oRainwaterOutput.RunoffCoefficient.Value)));
				oParagraph12.Inlines.Add(new LineBreak());
				oFlowRetorno.Blocks.Add(oParagraph12);
				iCont++;
			}

			#endregion

			#region ITEM 5
			Paragraph objParagraph9 = CreateTitleParagraph();
			objParagraph9.Inlines.Add(new Run("5. COEFICIENTE MULTIPLICATIVO DA VAZÃO DE PROJETO"));
			oFlowRetorno.Blocks.Add(objParagraph9);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			iCont = 1;
			// This converter turns enum values into localized display names for the current UI
			// culture. A non-string result becomes null through the "as" cast, and ToLower then
			// throws.
			PELRIMEX.Common.Interface.General.FriendlyEnumValues.EnumResourceNameConverter translator = new PELRIMEX.Common.Interface.General.FriendlyEnumValues.EnumResourceNameConverter();
			foreach (OFCRainwaterOutput oRainwaterOutput in objCalc.RainwaterOutputs)
			{
				Paragraph oParagraph13 = CreateBodyParagraph();
				oParagraph13.Inlines.Add(new Run(string.Format("{0}º ", iCont) + "Saída - AP-" + string.Format("{0}:", iCont)));
				oParagraph13.Inlines.Add(new LineBreak());
				oFlowRetorno.Blocks.Add(oParagraph13);

				#region LISTA 1
				// Each bullet is a separate one-item List, so each line gets its own circle
				// marker. MarkerOffset is in device-independent units (1/96 inch).
				List list1 = new List();
				list1.MarkerOffset= 25;
				list1.MarkerStyle = TextMarkerStyle.Circle;
				ListItem listItem1 = new ListItem();
				list1.ListItems.Add(listItem1);
				Paragraph oParagraph10 = CreateBodyParagraph();

				// The converter gets the current UI culture, so enum names follow the UI language
				// while the surrounding sentence stays in fixed Portuguese.
				string sNomeTraduzido = translator.Convert(oRainwaterOutput.Gutter.Distance, typeof(OFCGutterDistance), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
				listItem1.Blocks.Add(oParagraph10);
				// The translated text is lower-cased so it reads inside the sentence.
				oParagraph10.Inlines.Add(new Run("A saída da calha está " + sNomeTraduzido.ToLower() + " de uma mudança de direção;"));
				oParagraph10.Inlines.Add(new LineBreak());
				oFlowRetorno.Blocks.Add(list1);
				#endregion

				#region LISTA 2
				List list2 = new List();
				list2.MarkerOffset = 25;
				list2.MarkerStyle = TextMarkerStyle.Circle;
				ListItem listItem2 = new ListItem();
				list2.ListItems.Add(listItem2);
				Paragraph oParagraph11 = CreateBodyParagraph();
				listItem2.Blocks.Add(oParagraph11);

				string sNomeTraduzido2 = translator.Convert(oRainwaterOutput.Gutter.CurveType, typeof(OFCGutterCurveType), null, System.Globalization.CultureInfo.CurrentUICulture) as string;

				oParagraph11.Inlines.Add(new Run("Curva de mudança de direção com o formato de "+ sNomeTraduzido2.ToLower() + ";"));
				oParagraph11.Inlines.Add(new LineBreak());
				oFlowRetorno.Blocks.Add(list2);
				#endregion

				#region LISTA 3
				List list3 = new List();
				list3.MarkerOffset = 25;
				list3.MarkerStyle = TextMarkerStyle.Circle;
				ListItem listItem3 = new ListItem();
				list3.ListItems.Add(listItem3);
				Paragraph oParagraph12 = CreateBodyParagraph();
				listItem3.Blocks.Add(oParagraph12);

				// string.Format without a provider uses the current culture, so Cm's decimal
				// separator follows the machine settings rather than the report's Portuguese text.
				oParagraph12.Inlines.Add(new Run(string.Format("Cm= {0}", oRainwaterOutput.Gutter.MultiplicativeCoefficient)));
				oParagraph12.Inlines.Add(new LineBreak());
				oFlowRetorno.Blocks.Add(list3);
				#endregion

				iCont++;
			}
			#endregion

			#region ITEM 6
			Paragraph objParagraph10 = CreateTitleParagraph();
			objParagraph10.Inlines.Add(new Run("6. VAZÃO PARA CADA ÁREA DE CONTRIBUIÇÃO"));
			oFlowRetorno.Blocks.Add(objParagraph10);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			iCont = 1;
			Paragraph oParagraph2 = CreateBodyParagraph();
			// The formula and its legend print once, ahead of the per-outlet substitutions below.
			oParagraph2.Inlines.Add(new Run("Q = (C*I*Ac*Cm)/60"));
			oParagraph2.Inlines.Add(new LineBreak());
			oParagraph2.Inlines.Add(new LineBreak());
			oParagraph2.Inlines.Add(new Run("Sendo:"));
			oParagraph2.Inlines.Add(new LineBreak());
			oParagraph2.Inlines.Add(new Run("Q= vazão de dimensionamento, em l/min;"));
			oParagraph2.Inlines.Add(new LineBreak());
			oParagraph2.Inlines.Add(new Run("C= coeficiente de deflúvio;"));
			oParagraph2.Inlines.Add(new LineBreak());
			oParagraph2.Inlines.Add(new Run("I=intensidade pluviométrica, em mm/h;"));
			oParagraph2.Inlines.Add(new LineBreak());
			oParagraph2.Inlines.Add(new Run("Ac= área de contribuição, em m2;"));
			oParagraph2.Inlines.Add(new LineBreak());
			oParagraph2.Inlines.Add(new Run("Cm= coeficiente multiplicativo;"));
			oParagraph2.Inlines.Add(new LineBreak());
			oParagraph2.Inlines.Add(new LineBreak());
			oFlowRetorno.Blocks.Add(oParagraph2);

			foreach (OFCRainwaterOutput oRainwaterOutput in objCalc.RainwaterOutputs)
			{
				Paragraph oParagraph14 = CreateBodyParagraph();
				oParagraph14.Inlines.Add(new Run(string.Format("{0}º ", iCont) + "Saída - AP-" + string.Format("{0}:", iCont) ));
				oParagraph14.Inlines.Add(new LineBreak());
				oParagraph14.Inlines.Add(new Run("Q = (C*I*Ac*Cm)/60"));
				oParagraph14.Inlines.Add(new LineBreak());
				// The reported Q comes from the output's Throughput and is not recomputed from the
				// terms printed here, so the two can disagree if Throughput uses other inputs.
				oParagraph14.Inlines.Add(new Run(string.Format("Q = ({0}*{1}*{2}*{3})/60",
					oRainwaterOutput.RunoffCoefficient.Value,
					objCalc.Intensity,
					oRainwaterOutput.Surface.Area,
					oRainwaterOutput.Gutter.MultiplicativeCoefficient)));
				oParagraph14.Inlines.Add(new LineBreak());
				// Throughput is printed with its default formatting, so its precision may differ
				// from the terms printed above it.
				oParagraph14.Inlines.Add(new Run(string.Format("Q ={0}", oRainwaterOutput.Throughput)));
				oParagraph14.Inlines.Add(new LineBreak());
				oFlowRetorno.Blocks.Add(oParagraph14);
				iCont++;
			}


			#endregion

			#region ITEM 7
			Paragraph objParagraph11 = CreateTitleParagraph();
			objParagraph11.Inlines.Add(new Run("7. DEFINIÇÃO DA SEÇÃO TRANSVERSAL DA CANALETA EM: PVC, FIBROCIMENTO AÇO OU METAIS NÃO FERROSOS"));
			oFlowRetorno.Blocks.Add(objParagraph11);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			iCont = 1;

			PELRIMEX.Common.Interface.General.FriendlyEnumValues.EnumNameConverter translator2 = new PELRIMEX.Common.Interface.General.FriendlyEnumValues.EnumNameConverter();
			foreach (OFCRainwaterOutput oRainwaterOutput in objCalc.RainwaterOutputs)
			{
				Paragraph oParagraph15 = CreateBodyParagraph();
				// Gutter type uses the resource-based translator. Slope and diameter use the plain
				// name converter, translator2.
				string sNomeTraduzido2 = translator.Convert(oRainwaterOutput.Gutter.Type, typeof(OFCGutterType), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
				// Slope and Diameter names are resolved for every gutter, before the type check,
				// even though a non-semicircular gutter never prints the diameter.
				string sNomeTraduzido3 = translator2.Convert(oRainwaterOutput.Gutter.Slope, typeof(OFCGutterSlope), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
				string sNomeTraduzido4 = translator2.Convert(oRainwaterOutput.Gutter.Diameter, typeof(OFCSemicircularGutterDiameter), null, System.Globalization.CultureInfo.CurrentUICulture) as string;

				oParagraph15.Inlines.Add(new Run(string.Format("{0}º ", iCont) + "Saída - AP-" + string.Format("{0}:", iCont)));
				oParagraph15.Inlines.Add(new LineBreak());

				// Semicircular gutters are described by diameter. Every other type is treated as
				// rectangular and described by height and width in metres.
				if (oRainwaterOutput.Gutter.Type == OFCGutterType.SEMICIRCULAR)
					oParagraph15.Inlines.Add(new Run("A calha terá a seção " + sNomeTraduzido2 + " com diâmetro de " + sNomeTraduzido4 + " e inclinação de " + sNomeTraduzido3 +"."));
				else
					oParagraph15.Inlines.Add(new Run("A calha terá a seção " + sNomeTraduzido2 + " com as seguintes dimensões: altura = " + oRainwaterOutput.Gutter.Height + "m, largura = " + oRainwaterOutput.Gutter.Width + "m e inclinação de " + sNomeTraduzido3 + "."));

				oParagraph15.Inlines.Add(new LineBreak());
				oFlowRetorno.Blocks.Add(oParagraph15);
				iCont++;
			}
			#endregion

			#region ITEM 8

			Paragraph objParagraph12 = CreateTitleParagraph();
			objParagraph12.Inlines.Add(new Run("8. DIÂMETRO E INCLINAÇÃO DOS CONDUTORES HORIZONTAIS "));
			oFlowRetorno.Blocks.Add(objParagraph12);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			iCont = 1;
			foreach (OFCRainwaterOutput oRainwaterOutput in objCalc.RainwaterOutputs)
			{
				Paragraph oParagraph16 = CreateBodyParagraph();

				// Horizontal slope and diameter go through the plain name converter, the same one
				// used for the gutter slope.
				string sNomeTraduzido2 = translator2.Convert(oRainwaterOutput.Conductor.HorizontalSlope, typeof(OFCConductorHorizontalSlope), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
				string sNomeTraduzido3 = translator2.Convert(oRainwaterOutput.Conductor.HorizontalDiameter, typeof(OFCConductorHorizontalDiameter), null, System.Globalization.CultureInfo.CurrentUICulture) as string;

				oParagraph16.Inlines.Add(new Run(string.Format("{0}º ", iCont) + "Saída - AP-" + string.Format("{0}: ", iCont)));
				oParagraph16.Inlines.Add(new LineBreak());
				oParagraph16.Inlines.Add(new Run("O condutor horizontal terá a inclinação de " + sNomeTraduzido2 + " e diâmetro de " + sNomeTraduzido3 +"."));
				oParagraph16.Inlines.Add(new LineBreak());

				oFlowRetorno.Blocks.Add(oParagraph16);
				iCont++;
			}
			#endregion

			#region ITEM 9

			Paragraph objParagraph13 = CreateTitleParagraph();
			objParagraph13.Inlines.Add(new Run("9. DIÂMETRO DOS CONDUTORES VERTICAIS"));
			oFlowRetorno.Blocks.Add(objParagraph13);

			oFlowRetorno.Blocks.Add(CreateBodyParagraph());

			iCont = 1;
			foreach (OFCRainwaterOutput oRainwaterOutput in objCalc.RainwaterOutputs)
			{
				Paragraph oParagraph17 = CreateBodyParagraph();
				oParagraph17.Inlines.Add(new Run(string.Format("{0}º ", iCont) + "Saída - AP-" + string.Format("{0}: ", iCont)));
				oParagraph17.Inlines.Add(new LineBreak());
				// The "mm" label assumes VerticalDiameter is in millimetres. The value is printed
				// as it is, with no conversion.
				oParagraph17.Inlines.Add(new Run(string.Format("Será adotado o diâmetro de {0}", oRainwaterOutput.Conductor.VerticalDiameter) + "mm para o condutor vertical."));
				oParagraph17.Inlines.Add(new LineBreak());
				oFlowRetorno.Blocks.Add(oParagraph17);
				iCont++;
			}

			#endregion
			// The document is returned unpaginated. Page size and layout are left to whatever
			// hosts or prints it.
			return oFlowRetorno;
		}

		/// <summary>
		/// Builds the area-breakdown cell from the lines that Surface.FormattedArea fills in. The
		/// leading line break separates it from the bold header row above it.
		/// </summary>
		public static Paragraph GetParagraphArea(this OFCRainwaterCalc objCalc, OFCRainwaterOutput objOutput)
		{
			Paragraph uParagraph = CreateBodyParagraph();

			List<string> listaResultado= new List<string>();
			// Because the list is passed by ref, FormattedArea may replace it. The loop reads
			// whatever listaResultado refers to afterwards, and a null there makes the foreach
			// throw.
			objOutput.Surface.FormattedArea(ref listaResultado);
			uParagraph.Inlines.Add(new LineBreak());
			foreach (string sMensagem in listaResultado)
			{
				// The leading space slightly indents each area line inside the bordered cell.
				uParagraph.Inlines.Add(new Run(" " + sMensagem));
				uParagraph.Inlines.Add(new LineBreak());
			}
			return uParagraph;
		}
	}
}
