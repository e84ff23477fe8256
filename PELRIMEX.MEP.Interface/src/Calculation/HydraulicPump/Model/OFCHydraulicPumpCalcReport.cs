using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model
{
    /// <summary>
    /// The calculation memorial of OFCHydraulicPumpCalc (WPF FlowDocument), kept beside the calculation so that the
    /// calculation itself names no WPF type.
    /// </summary>
    public static class OFCHydraulicPumpCalcReport
    {
        /// <summary>
        /// Tamanho da fonte dos títulos.
        /// </summary>
        private static double TITLE_FONT_SIZE = 16.00;

        /// <summary>
        /// Tamanho da fonte do corpo.
        /// </summary>
        private static double BODY_FONT_SIZE = 13.50;
        /// <summary>
        /// Create default style for a body paragraph.
        /// </summary>
        /// <returns>Paragraph</returns>
        private static Paragraph CreateBodyParagraph()
        {
            // KeepTogether stops a body paragraph from being split across pages. KeepWithNext is
            // false, so a page break may follow it.
            return new Paragraph
            {
                TextAlignment = TextAlignment.Justify,
                FontFamily = new FontFamily("Arial"),
                FontSize = BODY_FONT_SIZE,
                FontWeight = FontWeights.Normal,
                KeepTogether = true,
                KeepWithNext = false
            };
        }

        /// <summary>
        /// Create default style for a title paragraph.
        /// </summary>
        /// <returns>Paragraph</returns>
        private static Paragraph CreateTitleParagraph()
        {
            // KeepWithNext keeps each section title on the same page as the paragraph that follows
            // it.
            return new Paragraph
            {
                TextAlignment = TextAlignment.Justify,
                FontFamily = new FontFamily("Arial"),
                FontSize = TITLE_FONT_SIZE,
                FontWeight = FontWeights.Bold,
                KeepTogether = true,
                KeepWithNext = true
            };
        }

        /// <summary>
        /// Generates a new text with the final report.
        /// </summary>
        /// <returns>Text with the final report</returns>
        public static FlowDocument GenerateFinalReport(this OFCHydraulicPumpCalc objCalc)
        {
            // Materials and material classes for both pipes must be set before calling this
            // method, because their Name, Coefficient and diameter tables are dereferenced
            // unguarded. Sections must stay in this order: section 3 computes RepressionDiameter
            // and sets RepressionInternalDiameter, section 4 then uses that to set
            // SuctionInternalDiameter, and sections 6 and 9 print those internal diameters.
            FlowDocument oPreviewCalculo = new FlowDocument();

            // Titulo.
            Paragraph oMainTitle = CreateTitleParagraph();
            // Only the main title is centered. Every other title keeps the justified alignment
            // from CreateTitleParagraph.
            oMainTitle.TextAlignment = TextAlignment.Center;
            oMainTitle.Inlines.Add(new Run("MEMÓRIA DE CÁLCULO DE BOMBAS "));
            oMainTitle.Inlines.Add(new LineBreak());
            oMainTitle.Inlines.Add(new Run("PARA SISTEMAS PREDIAIS E RESIDENCIAIS"));
            oMainTitle.Inlines.Add(new LineBreak());
            oMainTitle.Inlines.Add(new LineBreak());
            // Each spacer below is a fresh CreateBodyParagraph call. A WPF block can have only one
            // parent, so adding the same Paragraph instance twice throws
            // InvalidOperationException, and empty paragraphs must never be shared.
            oPreviewCalculo.Blocks.Add(oMainTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Consumo         
            Paragraph oConsumptionTitle = CreateTitleParagraph();
            // Section numbers are fixed text, from 1 to 16. Inserting or removing a section means
            // renumbering every later title by hand. The text of sections 8, 11, 12 and 15 refers
            // to earlier quantities by symbol, not by section number.
            oConsumptionTitle.Inlines.Add(new Run("1. CONSUMO DE ÁGUA POTÁVEL EM UM DIA"));
            oPreviewCalculo.Blocks.Add(oConsumptionTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph oConsumptionParagraph = CreateBodyParagraph();
            string sText = string.Empty;

            // "{0}" formats with the current culture, so the decimal separator follows the
            // machine's settings.
            sText = "Foi considerado, no período de um dia, o consumo de água potável de " + string.Format("{0}", objCalc.DailyConsumption) + " m³.";

            oConsumptionParagraph.Inlines.Add(new Run(sText));
            oPreviewCalculo.Blocks.Add(oConsumptionParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Tipo de funcionamento.
            Paragraph oTypeTitle = CreateTitleParagraph();
            oTypeTitle.Inlines.Add(new Run("2. TIPO DE FUNCIONAMENTO DA BOMBA"));
            oPreviewCalculo.Blocks.Add(oTypeTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Tipo de Funcionamento.
            Paragraph oTypeParagraph = CreateBodyParagraph();
            // Only the discontinuous wording prints OperationRegime. The continuous wording states
            // 24 h as fixed text, whatever OperationRegime holds.
            if (objCalc.IsContinuous)
            {
                // Contínuo.
                oTypeParagraph.Inlines.Add(new Run("O sistema elevatório terá o funcionamento contínuo, ou seja, as instalações irão funcionar 24h por dia."));
                oTypeParagraph.Inlines.Add(new LineBreak());
            }
            else
            {
                // Descontínuo.
                oTypeParagraph.Inlines.Add(new Run("O sistema elevatório terá o funcionamento descontínuo, ou seja, as instalações irão funcionar no período de "
                                                   + string.Format("{0}", objCalc.OperationRegime) + "h por dia."));
                oTypeParagraph.Inlines.Add(new LineBreak());
            }

            oPreviewCalculo.Blocks.Add(oTypeParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Diâmetro de Recalque.
            Paragraph oRepressionDiameterTitle = CreateTitleParagraph();
            oRepressionDiameterTitle.Inlines.Add(new Run("3. DIÂMETRO DA TUBULAÇÃO DE RECALQUE"));
            oPreviewCalculo.Blocks.Add(oRepressionDiameterTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph oRepressionDiameterParagraph = CreateBodyParagraph();
            // Rounded to 4 decimals with Math.Round's default to-even mode for exact midpoints.
            // For example, 32.123456 prints as 32.1235.
            oRepressionDiameterParagraph.Inlines.Add(new Run(
                string.Format("O diâmetro comercial da tubulação de recalque é igual à Dr = {0} mm.",
                Math.Round(objCalc.RepressionDiameter, 4))));
            oRepressionDiameterParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(oRepressionDiameterParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Diâmetro de Sucção.
            Paragraph oSuctionDiameterTitle = CreateTitleParagraph();
            oSuctionDiameterTitle.Inlines.Add(new Run("4. DIÂMETRO DA TUBULAÇÃO DE SUCÇÃO"));
            oPreviewCalculo.Blocks.Add(oSuctionDiameterTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph oSuctionDiameterParagraph = CreateBodyParagraph();
            // Ds prints unrounded, unlike Dr above, so every digit of the stored value appears.
            oSuctionDiameterParagraph.Inlines.Add(new Run(
                string.Format("O diâmetro comercial da tubulação de sucção é igual à Ds = {0} mm.",
                objCalc.SuctionDiameter)));
            oSuctionDiameterParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(oSuctionDiameterParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Material da Tubulação.
            Paragraph oMaterialTitle = CreateTitleParagraph();
            oMaterialTitle.Inlines.Add(new Run("5. MATERIAL DA TUBULAÇÃO"));
            oPreviewCalculo.Blocks.Add(oMaterialTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Tipo de Material.
            Paragraph oMaterialParagraph = CreateBodyParagraph();
            // The four names are joined as they are: the suction pair first, then the repression
            // pair.
            oMaterialParagraph.Inlines.Add(new Run("O material da tubulação de sucção será de " + objCalc.SuctionMaterial.Name + " classe "
                                                   + objCalc.SuctionMaterialClass.Name + " e o da tubulação recalque "
                                                   + objCalc.RepressionMaterial.Name + " classe " + objCalc.RepressionMaterialClass.Name + "."));
            oMaterialParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(oMaterialParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Perda de carga continua na sucção.
            Paragraph hsLineTitle = CreateTitleParagraph();
            hsLineTitle.Inlines.Add(new Run("6. PERDA DE CARGA CONTÍNUA NA SUCÇÃO Δh's"));
            oPreviewCalculo.Blocks.Add(hsLineTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph hsLineParagraph = CreateBodyParagraph();
            hsLineParagraph.Inlines.Add(new Run("Equação de Hanzen-Williams"));
            hsLineParagraph.Inlines.Add(new LineBreak());
            hsLineParagraph.Inlines.Add(new LineBreak());
            // This symbolic line is fixed text with comma decimals. The substituted line below
            // formats its numbers with the current culture, so under a culture with a dot
            // separator the two lines show different separators.
            hsLineParagraph.Inlines.Add(new Run("Δh's = 10,64 * Q^1,85*Ls/(C^(1,85)*Ds^(4,87))"));
            hsLineParagraph.Inlines.Add(new LineBreak());
            hsLineParagraph.Inlines.Add(new LineBreak());
            hsLineParagraph.Inlines.Add(new Run("Sendo que:"));
            hsLineParagraph.Inlines.Add(new LineBreak());
            hsLineParagraph.Inlines.Add(new Run("Δh's → em metros "));
            hsLineParagraph.Inlines.Add(new LineBreak());
            hsLineParagraph.Inlines.Add(new Run("Q → em m³/s "));
            hsLineParagraph.Inlines.Add(new LineBreak());
            hsLineParagraph.Inlines.Add(new Run("Ls → comprimento da tubulação de sucção em metro"));
            hsLineParagraph.Inlines.Add(new LineBreak());
            hsLineParagraph.Inlines.Add(new Run("C → coeficiente de perda de carga"));
            hsLineParagraph.Inlines.Add(new LineBreak());
            hsLineParagraph.Inlines.Add(new Run("Ds → diâmetro interno da tubulação em metro"));
            hsLineParagraph.Inlines.Add(new LineBreak());

            // Worked Q: 20 m³ a day over an 8 h regime gives 20 / (8 · 3600) = 20 / 28800 ≈
            // 0.000694 m³/s, and a 50 mm internal diameter prints as 0.05. An OperationRegime of 0
            // is a double division by zero, so Q prints as Infinity, or NaN when consumption is
            // also 0.
            hsLineParagraph.Inlines.Add(new LineBreak());
            // The printed Q repeats the flow formula used by PhW, daily volume / (Tb·3600), and
            // the diameter is converted from mm to m. These are display values only; the result
            // line reads DeltaLine from the head-loss object.
            hsLineParagraph.Inlines.Add(new Run(
                string.Format(
                "Δh's= 10,64 * {0}^1,85*{1}/({2}^(1,85)*{3}^(4,87))", objCalc.DailyConsumption / (objCalc.OperationRegime * 60.00 * 60.00), objCalc.HeadLossSuction.Length, objCalc.SuctionMaterial.Coefficient, objCalc.SuctionInternalDiameter / 1000.00)));
            hsLineParagraph.Inlines.Add(new LineBreak());
            // The result is rounded to 4 decimals, so 0.123456 m prints as 0.1235 m. The
            // substituted line above is not rounded.
            hsLineParagraph.Inlines.Add(new Run(
                string.Format(
                "Δh's = {0} m.", Math.Round(objCalc.HeadLossSuction.DeltaLine, 4))));
            hsLineParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(hsLineParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Perda de carga localizada na sucção.
            Paragraph hsTitle = CreateTitleParagraph();
            hsTitle.Inlines.Add(new Run("7. PERDA DE CARGA LOCALIZADA NA SUCÇÃO Δh''s"));
            oPreviewCalculo.Blocks.Add(hsTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Tabela.
            Table hsLineTable = objCalc.CreateHeadLossTable(objCalc.HeadLossSuction);
            // CreateHeadLossTable serves both pipes, and only the head-loss object passed in
            // changes: suction here, repression in section 10.
            oPreviewCalculo.Blocks.Add(hsLineTable);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph hsParagraph = CreateBodyParagraph();
            hsParagraph.Inlines.Add(new Run("Δh''s = ∑K * (U²/(2*g))"));
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new Run("Sendo que:"));
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new Run("Δh''s → em metros "));
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new Run("K → somatória dos valores de K"));
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new Run("U → velocidade em (m/s) = Q/A"));
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new Run("Q → em m³/s "));
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new Run("A (m²) → π * (Ds/2)²"));
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new Run("Ds → diâmetro interno da tubulação em metro"));
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new Run("g → 9,81 m/s"));
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new LineBreak());
            hsParagraph.Inlines.Add(new Run("Δh''s = ∑K * (U²/(2*g)) "));
            hsParagraph.Inlines.Add(new LineBreak());
            // This section prints no substituted values, only the symbolic formula and the
            // DeltaTwoLine result from the head-loss object.
            hsParagraph.Inlines.Add(new Run(
                string.Format(
                "Δh''s = {0} m.", Math.Round(objCalc.HeadLossSuction.DeltaTwoLine, 4))));
            hsParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(hsParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Perda de carga total na sucção.
            Paragraph hsFinalTitle = CreateTitleParagraph();
            hsFinalTitle.Inlines.Add(new Run("8. PERDA DE CARGA TOTAL NA SUCÇÃO Δhs "));
            oPreviewCalculo.Blocks.Add(hsFinalTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph hsFinalParagraph = CreateBodyParagraph();
            hsFinalParagraph.Inlines.Add(new Run("Δhs = Δh's + Δh''s"));
            hsFinalParagraph.Inlines.Add(new LineBreak());
            hsFinalParagraph.Inlines.Add(new LineBreak());
            hsFinalParagraph.Inlines.Add(new Run("Sendo que:"));
            hsFinalParagraph.Inlines.Add(new LineBreak());
            hsFinalParagraph.Inlines.Add(new Run("Δh's → perda de carga contínua na sucção "));
            hsFinalParagraph.Inlines.Add(new LineBreak());
            hsFinalParagraph.Inlines.Add(new Run("Δh''s → perda de carga localizada na sucção"));
            hsFinalParagraph.Inlines.Add(new LineBreak());
            hsFinalParagraph.Inlines.Add(new Run("Δh's + Δh''s "));
            hsFinalParagraph.Inlines.Add(new LineBreak());
            // Each printed value is rounded on its own, so a total can differ in the last digit
            // from adding the printed parts. For example, 0.12344 and 0.12344 each print as
            // 0.1234, while 0.24688 prints as 0.2469.
            hsFinalParagraph.Inlines.Add(new Run(
                string.Format(
                "Δhs = {0} m.", Math.Round(objCalc.HeadLossSuction.Delta, 4))));
            hsFinalParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(hsFinalParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Perda de carga continua no recalque.
            Paragraph hrLineTitle = CreateTitleParagraph();
            hrLineTitle.Inlines.Add(new Run("9. PERDA DE CARGA CONTÍNUA NO RECALQUE Δh'r"));
            oPreviewCalculo.Blocks.Add(hrLineTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph hrLineParagraph = CreateBodyParagraph();
            hrLineParagraph.Inlines.Add(new Run("Equação de Hanzen-Williams"));
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new Run("Δh'r= 10,64 * Q^1,85*Ls/(C^(1,85)*Ds^(4,87))"));
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new Run("Sendo que:"));
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new Run("Δh'r → em metros "));
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new Run("Q → em m³/s "));
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new Run("Ls → comprimento da tubulação de sucção em metro"));
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new Run("C → coeficiente de perda de carga"));
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new Run("Ds → diâmetro interno da tubulação em metro"));
            hrLineParagraph.Inlines.Add(new LineBreak());
           
            // Example: with the same 20 m³ over 8 h, Q prints as 0.0006944, and a 50 mm internal
            // diameter prints as 0.05000.
            hrLineParagraph.Inlines.Add(new LineBreak());

            // Same substitution as the suction line, but with fixed decimal formats. Q shows 7
            // places and the diameter 5 places, so very small flows can print as zeros.
            hrLineParagraph.Inlines.Add(new Run(
                string.Format(
                "Δh'r = 10,64 * {0:0.0000000}^1,85*{1}/({2}^(1,85)*{3:0.00000}^(4,87))", objCalc.DailyConsumption / (objCalc.OperationRegime * 60.00 * 60.00), objCalc.HeadLossRepression.Length, objCalc.RepressionMaterial.Coefficient, objCalc.RepressionInternalDiameter / 1000.00)));
            hrLineParagraph.Inlines.Add(new LineBreak());
            hrLineParagraph.Inlines.Add(new Run(
                string.Format(
                "Δh'r = {0} m.", Math.Round(objCalc.HeadLossRepression.DeltaLine, 4))));
            hrLineParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(hrLineParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Perda de carga localizada no recalque.
            Paragraph hrTitle = CreateTitleParagraph();
            hrTitle.Inlines.Add(new Run("10. PERDA DE CARGA LOCALIZADA NO RECALQUE Δh''r"));
            oPreviewCalculo.Blocks.Add(hrTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Tabela.
            Table hrLineTable = objCalc.CreateHeadLossTable(objCalc.HeadLossRepression);
            // Built by the same method as the suction table, so both share the same title, header
            // and sum rows.
            oPreviewCalculo.Blocks.Add(hrLineTable);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph hrParagraph = CreateBodyParagraph();
            hrParagraph.Inlines.Add(new Run("Δh''r = ∑K * (U²/(2*g))"));
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run("Sendo que:"));
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run("Δh''r → em metros "));
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run("K → somatória dos valores de K"));
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run("U → velocidade em (m/s) = Q/A"));
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run("Q → em m³/s "));
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run("A (m²) → π * (Ds/2)²"));
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run("Ds → diâmetro interno da tubulação em metro"));
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run("g → 9,81 m/s"));
            hrParagraph.Inlines.Add(new LineBreak());

            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run("Δh''r = ∑K * (U²/(2*g)) "));
            hrParagraph.Inlines.Add(new LineBreak());
            hrParagraph.Inlines.Add(new Run(
                string.Format(
                "Δh''r = {0} m.", Math.Round(objCalc.HeadLossRepression.DeltaTwoLine, 4))));
            hrParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(hrParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Perda de carga total no recalque.
            Paragraph hrFinalTitle = CreateTitleParagraph();
            hrFinalTitle.Inlines.Add(new Run("11.	PERDA DE CARGA TOTAL NO RECALQUE Δhr "));
            oPreviewCalculo.Blocks.Add(hrFinalTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph hrFinalParagraph = CreateBodyParagraph();
            hrFinalParagraph.Inlines.Add(new Run("Δhr = Δh'r + Δh''r"));
            hrFinalParagraph.Inlines.Add(new LineBreak());
            hrFinalParagraph.Inlines.Add(new LineBreak());
            hrFinalParagraph.Inlines.Add(new Run("Sendo que:"));
            hrFinalParagraph.Inlines.Add(new LineBreak());
            hrFinalParagraph.Inlines.Add(new Run("Δh'r → perda de carga contínua no recalque "));
            hrFinalParagraph.Inlines.Add(new LineBreak());
            hrFinalParagraph.Inlines.Add(new Run("Δh''r → perda de carga localizada no recalque"));
            hrFinalParagraph.Inlines.Add(new LineBreak());
            hrFinalParagraph.Inlines.Add(new Run("Δh'r + Δh''r "));
            hrFinalParagraph.Inlines.Add(new LineBreak());
            hrFinalParagraph.Inlines.Add(new Run(
                string.Format(
                "Δhr = {0} m.", Math.Round(objCalc.HeadLossRepression.Delta, 4))));
            hrFinalParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(hrFinalParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Perda de carga total.
            Paragraph hFinalTitle = CreateTitleParagraph();
            hFinalTitle.Inlines.Add(new Run("12.	PERDA DE CARGA TOTAL DO SISTEMA Δh"));
            oPreviewCalculo.Blocks.Add(hFinalTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph hFinalParagraph = CreateBodyParagraph();
            // The printed value is TotalSystemLoss from the calculation, not a sum of the Δhs and
            // Δhr printed earlier.
            hFinalParagraph.Inlines.Add(new Run("Δh = Δhs + Δhr"));
            hFinalParagraph.Inlines.Add(new LineBreak());
            hFinalParagraph.Inlines.Add(new LineBreak());
            hFinalParagraph.Inlines.Add(new Run("Sendo que:"));
            hFinalParagraph.Inlines.Add(new LineBreak());
            hFinalParagraph.Inlines.Add(new Run("Δhs → perda de carga total na sucção "));
            hFinalParagraph.Inlines.Add(new LineBreak());
            hFinalParagraph.Inlines.Add(new Run("Δhr → perda de carga total no recalque "));
            hFinalParagraph.Inlines.Add(new LineBreak());
            hFinalParagraph.Inlines.Add(new Run("Δh = Δhs + Δhr "));
            hFinalParagraph.Inlines.Add(new LineBreak());
            // TotalSystemLoss is rounded on its own, so the same last-digit difference from the
            // printed Δhs and Δhr can appear.
            hFinalParagraph.Inlines.Add(new Run(
                string.Format(
                "Δh = {0} m.", Math.Round(objCalc.TotalSystemLoss, 4))));
            hFinalParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(hFinalParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Posição da bomba(sucção positiva ou negativa).
            Paragraph headLossTitle = CreateTitleParagraph();
            headLossTitle.Inlines.Add(new Run("13.	POSIÇÃO DA BOMBA EM RELAÇÃO AO POÇO DE SUCÇÃO"));
            oPreviewCalculo.Blocks.Add(headLossTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Texto.
            Paragraph positionParagraph = CreateBodyParagraph();
            string sResult = string.Empty;
            // The wording follows IsPositiveSuction, which is the negation of the flag that Hg
            // uses, so the text and the formula sign in section 14 stay consistent.
            if (objCalc.IsPositiveSuction)
            {
                sResult = "A bomba terá sucção positiva";
            }
            else
            {
                sResult = "A bomba terá sucção negativa";
            }

            positionParagraph.Inlines.Add(new Run(sResult));
            oPreviewCalculo.Blocks.Add(positionParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Altura Geométrica.
            Paragraph hG = CreateTitleParagraph();
            hG.Inlines.Add(new Run("14. ALTURA GEOMÉTRICA Hg"));
            oPreviewCalculo.Blocks.Add(hG);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph hGParagraph = CreateBodyParagraph();
            // The printed formula sign must match the branch in the Hg property: a plus sign for
            // positive suction, a minus sign for negative.
            if (objCalc.IsPositiveSuction)
            {
                hGParagraph.Inlines.Add(new Run("Hg = hr + hs"));
            }
            else
            {
                hGParagraph.Inlines.Add(new Run("Hg = hr - hs"));
            }
            hGParagraph.Inlines.Add(new LineBreak());
            hGParagraph.Inlines.Add(new LineBreak());
            hGParagraph.Inlines.Add(new Run("Sendo que:"));
            hGParagraph.Inlines.Add(new LineBreak());
            hGParagraph.Inlines.Add(new Run("Hg, hs e hr → em metros"));
            hGParagraph.Inlines.Add(new LineBreak());
            hGParagraph.Inlines.Add(new LineBreak());
            hGParagraph.Inlines.Add(new Run(string.Format("Hg = {0}", Math.Round(objCalc.Hg, 4))));
            oPreviewCalculo.Blocks.Add(hGParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Altura manométrica.
            Paragraph hMano = CreateTitleParagraph();
            hMano.Inlines.Add(new Run("15. ALTURA MANOMÉTRICA Hm"));
            oPreviewCalculo.Blocks.Add(hMano);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph hManoParagraph = CreateBodyParagraph();
            hManoParagraph.Inlines.Add(new Run("Hm = Hg + Δh"));
            hManoParagraph.Inlines.Add(new LineBreak());
            hManoParagraph.Inlines.Add(new LineBreak());
            hManoParagraph.Inlines.Add(new Run("Sendo que:"));
            hManoParagraph.Inlines.Add(new LineBreak());
            hManoParagraph.Inlines.Add(new Run("Hg → altura geométrica"));
            hManoParagraph.Inlines.Add(new LineBreak());
            hManoParagraph.Inlines.Add(new Run("Δh → perda de carga total do sistema"));
            hManoParagraph.Inlines.Add(new LineBreak());
            hManoParagraph.Inlines.Add(new LineBreak());
            // Hm is read from the calculation, not recomputed from the printed Hg and Δh, so the
            // same rounding difference can appear.
            hManoParagraph.Inlines.Add(new Run(string.Format("Hm = {0}", Math.Round(objCalc.Hm, 4))));
            hManoParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(hManoParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Potência.
            Paragraph phTitle = CreateTitleParagraph();
            phTitle.Inlines.Add(new Run("16. POTÊNCIA HIDRÁULICA"));
            oPreviewCalculo.Blocks.Add(phTitle);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // Valor.
            Paragraph phParagraph = CreateBodyParagraph();
            // Power is printed twice, in watts and in cv, each rounded to 4 decimals. For example,
            // 123.456789 W prints as 123.4568.
            phParagraph.Inlines.Add(new Run("Potência hidráulica em Watts"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("Ph → γ * Q * Hm"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("Sendo que:"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("γ → peso específico da água em N/m³ (γ~9806 N/m³)"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("Q → vazão em m³/s"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("Hm → altura manométrica"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new LineBreak());
            // PhW and PhCv both come from the calculation. The formulas, γ values and the division
            // by 75 shown around them are text only and do not enter the numbers.
            phParagraph.Inlines.Add(new Run(string.Format("Ph = {0} Watts", Math.Round(objCalc.PhW, 4))));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("Potência hidráulica em cv"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("Ph → γ * Q * Hm/75"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("Sendo que:"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("γ → peso específico da água em kgf/m³ (γ~1000 kgf/m³)"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("Q → vazão em m³/s"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run("Hm → altura manométrica"));
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new LineBreak());
            phParagraph.Inlines.Add(new Run(string.Format("Ph = {0} cv", Math.Round(objCalc.PhCv, 4))));
            phParagraph.Inlines.Add(new LineBreak());
            oPreviewCalculo.Blocks.Add(phParagraph);

            // Espaço.
            oPreviewCalculo.Blocks.Add(CreateBodyParagraph());

            // A new document is built on every call and nothing is cached, so calling again after
            // the inputs change gives a report with the new values.
            return oPreviewCalculo;
        }

        /// <summary>
        ///  Create default style for a Head Loss table.
        /// </summary>
        /// <param name="oHeadLoss">Head Loss </param>
        /// <returns>Table</returns>
        private static Table CreateHeadLossTable(this OFCHydraulicPumpCalc objCalc, OFCHeadLoss oHeadLoss)
        {
            // Criar a tabela.
            Table oTable = new Table();
            // Builds the fittings table: a title row, a header row, one row per fitting, and a
            // final row with the sum of K. Three columns are declared, and cells are laid out with
            // spans of 3, 1 and 2.
            oTable.CellSpacing = 10;
            // The title and header rows also set white explicitly. Data rows set no background and
            // show this one.
            oTable.Background = Brushes.White;

            // Criar Colunas.
            oTable.Columns.Add(new TableColumn());
            oTable.Columns.Add(new TableColumn());
            oTable.Columns.Add(new TableColumn());

            // Criar grupo rows.
            oTable.RowGroups.Add(new TableRowGroup());

            // Linha Principal.
            oTable.RowGroups[0].Rows.Add(new TableRow());
            // The row group was just created, so the row just added is Rows[0].
            TableRow oLine = oTable.RowGroups[0].Rows[0];
            oLine.Background = Brushes.White;
            oLine.FontSize = TITLE_FONT_SIZE;
            oLine.FontWeight = FontWeights.UltraBold;
            oLine.Cells.Add(new TableCell(new Paragraph(
                                                        new Run("Valores aproximados do coeficiente de perda de carga localizada K")
                                                    )));
            // The title cell spans all six logical column units used by the rows below, which are
            // 3 + 1 + 2.
            oLine.Cells[0].ColumnSpan = 6;
            oLine.Cells[0].BorderBrush = Brushes.Black;
            oLine.Cells[0].BorderThickness = new Thickness(1);

            // Primeira Linha.
            oTable.RowGroups[0].Rows.Add(new TableRow());
            // The header is Rows[1], directly after the title row.
            oLine = oTable.RowGroups[0].Rows[1];
            oLine.Background = Brushes.White;
            oLine.FontSize = BODY_FONT_SIZE;
            oLine.FontWeight = FontWeights.UltraBold;
            oLine.Cells.Add(new TableCell(new Paragraph(
                                                        new Run("Peça")
                                                    )));
            oLine.Cells.Add(new TableCell(new Paragraph(
                                                        new Run("K")
                                                    )));
            oLine.Cells.Add(new TableCell(new Paragraph(
                                                        new Run("Quantidade")
                                                    )));
            // The header cells span 3 + 1 + 2 = 6 units, the same total as the title cell above
            // and the sum row below.
            oLine.Cells[0].ColumnSpan = 3;
            oLine.Cells[0].BorderBrush = Brushes.Black;
            oLine.Cells[0].BorderThickness = new Thickness(1);
            oLine.Cells[1].ColumnSpan = 1;
            oLine.Cells[1].BorderBrush = Brushes.Black;
            oLine.Cells[1].BorderThickness = new Thickness(1);
            oLine.Cells[2].ColumnSpan = 2;
            oLine.Cells[2].BorderBrush = Brushes.Black;
            oLine.Cells[2].BorderThickness = new Thickness(1);

            // iCounter tracks the current fitting. Data rows start at index 2 because of the title
            // and header rows, so the row for fitting n is Rows[n + 2].
            int iCounter = 0;
            // Cell values are read through Fittings[iCounter], which is the current foreach
            // element as long as the collection enumerates in index order. An empty Fittings skips
            // the loop entirely.
            foreach (OFCFitting oFitting in oHeadLoss.Fittings)
            {
                // Linha Secundarias.
                oTable.RowGroups[0].Rows.Add(new TableRow());
                // The freshly added row is fetched back by index. This relies on rows being
                // appended strictly in order, with nothing inserted between.
                oLine = oTable.RowGroups[0].Rows[iCounter + 2];
                oLine.FontSize = BODY_FONT_SIZE;
                oLine.FontWeight = FontWeights.Normal;

                // Peça
                Paragraph hName = CreateBodyParagraph();
                hName.Inlines.Add(new Run(
                                 string.Format(
                                 "{0}", oHeadLoss.Fittings[iCounter].Name)));
                oLine.Cells.Add(new TableCell(hName));
                // Each data row repeats the header spans of 3, 1 and 2, so name, K and quantity
                // line up under Peça, K and Quantidade.
                oLine.Cells[0].ColumnSpan = 3;
                oLine.Cells[0].BorderBrush = Brushes.Black;
                oLine.Cells[0].BorderThickness = new Thickness(1);

                // K.
                Paragraph hCoefficient = CreateBodyParagraph();
                // "{0}" formats K and the quantity with the current culture, like the numbers in
                // the report text.
                hCoefficient.Inlines.Add(new Run(
                                 string.Format(
                                 "{0}", oHeadLoss.Fittings[iCounter].Coefficient)));
                oLine.Cells.Add(new TableCell(hCoefficient));
                oLine.Cells[1].ColumnSpan = 1;
                oLine.Cells[1].BorderBrush = Brushes.Black;
                oLine.Cells[1].BorderThickness = new Thickness(1);

                // Quantidade.
                Paragraph hQuantity = CreateBodyParagraph();
                hQuantity.Inlines.Add(new Run(
                                 string.Format(
                                 "{0}", oHeadLoss.Fittings[iCounter].Quantity)));
                oLine.Cells.Add(new TableCell(hQuantity));
                oLine.Cells[2].ColumnSpan = 2;
                oLine.Cells[2].BorderBrush = Brushes.Black;
                oLine.Cells[2].BorderThickness = new Thickness(1);

                iCounter++; // Contador.
            }

            oTable.RowGroups[0].Rows.Add(new TableRow());
            // After the loop iCounter equals the number of fittings, so this sum row sits directly
            // after the last fitting. With no fittings it becomes Rows[2], immediately below the
            // header.
            oLine = oTable.RowGroups[0].Rows[iCounter + 2];
            oLine.FontSize = BODY_FONT_SIZE;
            oLine.FontWeight = FontWeights.Normal;

            // Somatória.
            Paragraph iLine = CreateBodyParagraph();
            iLine.Inlines.Add(new Run("∑K = "));
            oLine.Cells.Add(new TableCell(iLine));
            // The ∑K label spans 3 units, like the Peça column.
            oLine.Cells[0].ColumnSpan = 3;
            oLine.Cells[0].BorderBrush = Brushes.Black;
            oLine.Cells[0].BorderThickness = new Thickness(1);

            // Valor da somatória.
            Paragraph iLine1 = CreateBodyParagraph();
            // The value shown is the head-loss object's stored K, unrounded, not a sum computed
            // from the rows above.
            iLine1.Inlines.Add(new Run(
                             string.Format(
                             "{0}", oHeadLoss.K)));
            oLine.Cells.Add(new TableCell(iLine1));
            // The sum value spans 3 units so that this row also totals 6, matching the 3 + 1 + 2
            // layout of the other rows.
            oLine.Cells[1].ColumnSpan = 3;
            oLine.Cells[1].BorderBrush = Brushes.Black;
            oLine.Cells[1].BorderThickness = new Thickness(1);

            // The table is returned detached, and the caller adds it to the document.
            return oTable;
        }
    }
}
