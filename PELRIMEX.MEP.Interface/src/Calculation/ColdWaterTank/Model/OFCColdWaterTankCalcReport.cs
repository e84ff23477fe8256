using System;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.SiteNatures;

namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model
{
    /// <summary>
    /// The calculation memorial of OFCColdWaterTankCalc (WPF FlowDocument), kept beside the calculation so that the
    /// calculation itself names no WPF type.
    /// </summary>
    public static class OFCColdWaterTankCalcReport
    {
        /// <summary>
        /// Body text paragraphs are kept whole across page breaks. An empty body paragraph is also
        /// used as a blank spacer line between sections.
        /// </summary>
        private static System.Windows.Documents.Paragraph CreateBodyParagraph()
        {
            System.Windows.Documents.Paragraph oParagraph = new System.Windows.Documents.Paragraph()
            {
                TextAlignment = System.Windows.TextAlignment.Justify,
                FontFamily = new System.Windows.Media.FontFamily("Arial"),
                FontSize = OFCColdWaterTankCalcReport.BODY_FONT_SIZE,
                FontWeight = System.Windows.FontWeights.Normal,
                KeepTogether = true,
                KeepWithNext = false
            };
            return oParagraph;
        }

        /// <summary>
        /// KeepWithNext keeps each heading on the same page as the block that follows it.
        /// </summary>
        private static System.Windows.Documents.Paragraph CreateTitleParagraph()
        {
            System.Windows.Documents.Paragraph oParagraph = new System.Windows.Documents.Paragraph()
            {
                TextAlignment = System.Windows.TextAlignment.Justify,
                FontFamily = new System.Windows.Media.FontFamily("Arial"),
                FontSize = OFCColdWaterTankCalcReport.TITLE_FONT_SIZE,
                FontWeight = System.Windows.FontWeights.Bold,
                KeepTogether = true,
                KeepWithNext = true
            };
            return oParagraph;
        }

        /// <summary>
        /// Builds a new document on each call from the current state. Every getter that clamps a
        /// value may write that value back into the instance while the report is being built.
        /// </summary>
        public static System.Windows.Documents.FlowDocument GenerateFinalReport(this OFCColdWaterTankCalc objCalc, bool bJustifyTitle)
        {
            System.Windows.Documents.FlowDocument oFinalReport = new System.Windows.Documents.FlowDocument();

            System.Windows.Documents.Paragraph oTitle = CreateTitleParagraph();
            // The title helper already justifies, so only the centred case actually changes the
            // alignment.
            if (bJustifyTitle)
            {
                oTitle.TextAlignment = System.Windows.TextAlignment.Justify;
            }
            else
            {
                oTitle.TextAlignment = System.Windows.TextAlignment.Center;
            }
            oTitle.Inlines.Add(new System.Windows.Documents.Run("MEMÓRIA DE CÁCULO DO VOLUME DE RESERVA DE ÁGUA POTÁVEL"));
            oFinalReport.Blocks.Add(oTitle);            

            oFinalReport.Blocks.Add(CreateBodyParagraph());

            System.Windows.Documents.Paragraph oDistType = CreateTitleParagraph();
            oDistType.Inlines.Add(new System.Windows.Documents.Run("1. TIPO DE DISTRIBUIÇÃO DA ÁGUA POTÁVEL"));
            oFinalReport.Blocks.Add(oDistType);
            System.Windows.Documents.Paragraph oDistTypeMemorial = CreateBodyParagraph();
            string strDistMemo = string.Empty;
            // A distribution type other than these three leaves the paragraph empty.
            if(objCalc.DistributionType == ColdWaterTankDistributionType.DIRECT)
            {
                strDistMemo = "A distribuição da água potável nessa edificação será do tipo direta. Nesse caso não haverá reservatório.";
            }
            else if(objCalc.DistributionType == ColdWaterTankDistributionType.INDIRECT_WITH_PUMP)
            {
                // Truncate drops fractional percent points before formatting, so the printed
                // shares can add up to less than 100. For example, a lower share of 0.575 prints
                // as 57.00%.
                strDistMemo = "A distribuição da água potável nessa edificação será do tipo indireta com bombeamento. Nesse caso o volume reservado será dividido entre o reservatório inferior e superior, sendo que " + string.Format("{0:0.00}", System.Math.Truncate(objCalc.UpperReservatoryPercentage * 100)) + "% ficará no reservatório superior e " + string.Format("{0:0.00}", System.Math.Truncate(objCalc.BottomReservatoryPercentage * 100)) + "% ficará no inferior.";
            }
            else if(objCalc.DistributionType == ColdWaterTankDistributionType.INDIRECT_WITHOUT_PUMP)
            {
                strDistMemo = "A distribuição da água potável nessa edificação será do tipo indireta sem bombeamento. Nesse caso todo o volume reservado irá para o reservatório superior.";
            }
            oDistTypeMemorial.Inlines.Add(new System.Windows.Documents.Run(strDistMemo));
            oFinalReport.Blocks.Add(oDistTypeMemorial);

            oFinalReport.Blocks.Add(CreateBodyParagraph());

            // Sets the number of the closing distribution section. Direct distribution skips
            // sections 2 to 6, so the closing section becomes 2; every other type prints sections
            // 2 to 6 first, so it becomes 7.
            int iCapsCountIndex = 2;

            // Direct distribution has no reservoir, so consumption, reserve time, fire and tank
            // sizing are all omitted.
            if (objCalc.DistributionType != ColdWaterTankDistributionType.DIRECT)
            {
                iCapsCountIndex = 7;
                System.Windows.Documents.Paragraph oDailyUse = CreateTitleParagraph();
                oDailyUse.Inlines.Add(new System.Windows.Documents.Run("2. CÁLCULO DO CONSUMO DIÁRIO (Cd) l/dia"));
                oFinalReport.Blocks.Add(oDailyUse);
                // A calculation mode other than these two prints only the section heading.
                if (objCalc.DailyUseCalcMode == DailyUseCalcMode.SITE_NATURE)
                {
                    System.Windows.Documents.Paragraph oDailyUseNature = CreateBodyParagraph();
                    oDailyUseNature.Inlines.Add(new System.Windows.Documents.Run("Natureza do Local: "));
                    string strDailyUseNatureName = string.Empty;
                    // When DailyUse does not implement ISiteNature, the "as" cast yields null and
                    // reading Name throws. The catch turns that into an empty name, so the report
                    // is still produced.
                    try
                    {
                        strDailyUseNatureName = (objCalc.DailyUse as ISiteNature).Name;
                    }
                    catch
                    {
                        strDailyUseNatureName = string.Empty;
                    }
                    oDailyUseNature.Inlines.Add(new System.Windows.Documents.Run(strDailyUseNatureName));
                    oFinalReport.Blocks.Add(oDailyUseNature);

                    // A DailyUse whose runtime class does not match its Type makes the cast throw.
                    // The catch then appends "Cálculo inválido". Any blocks the detail helper
                    // added before the exception stay in the document. A Type not listed in the
                    // switch adds no detail at all.
                    try
                    {
                        switch((objCalc.DailyUse as ISiteNature).Type)
                        {
                            case SiteNatureType.SIMPLE_INTEGER:
                                {
                                    objCalc.AddSimpleIntegerCalcDataDetails((SimpleInteger)objCalc.DailyUse, oFinalReport);
                                    break;
                                }
                            case SiteNatureType.SIMPLE_DOUBLE:
                                {
                                    objCalc.AddSimpleDoubleCalcDataDetails((SimpleDouble)objCalc.DailyUse, oFinalReport);
                                    break;
                                }
                            case SiteNatureType.APARTMENT_BUILDING:
                                {
                                    objCalc.AddApartmentBuildingCalcDataDetails((ApartmentBuilding)objCalc.DailyUse, oFinalReport);
                                    break;
                                }
                            case SiteNatureType.RESIDENCE:
                                {
                                    objCalc.AddResidenceCalcDataDetails((Residence)objCalc.DailyUse, oFinalReport);
                                    break;
                                }
                            case SiteNatureType.SLAUGHTERHOUSE:
                                {
                                    objCalc.AddSlaughterhouseCalcDataDetails((Slaughterhouse)objCalc.DailyUse, oFinalReport);
                                    break;
                                }
                        }
                    }
                    catch
                    {
                        System.Windows.Documents.Paragraph oInvalidCalc = CreateBodyParagraph();
                        oInvalidCalc.Inlines.Add(new System.Windows.Documents.Run("Cálculo inválido"));
                        oFinalReport.Blocks.Add(oInvalidCalc);
                    }
                }
                else if (objCalc.DailyUseCalcMode == DailyUseCalcMode.MANUAL)
                {
                    System.Windows.Documents.Paragraph oDailyUseType = CreateBodyParagraph();
                    oDailyUseType.Inlines.Add(new System.Windows.Documents.Run("Cálculo Manual"));
                    oFinalReport.Blocks.Add(oDailyUseType);
                    System.Windows.Documents.Paragraph oDailyUseCalc = CreateBodyParagraph();
                    oDailyUseCalc.Inlines.Add(new System.Windows.Documents.Run("Cd = P x q, aonde:"));
                    oFinalReport.Blocks.Add(oDailyUseCalc);

                    System.Windows.Documents.Paragraph oCdDescCalc = CreateBodyParagraph();
                    oCdDescCalc.Inlines.Add(new System.Windows.Documents.Run("Cd - consumo diário, em l/dia"));
                    oFinalReport.Blocks.Add(oCdDescCalc);
                    System.Windows.Documents.Paragraph oPDescCalc = CreateBodyParagraph();
                    oPDescCalc.Inlines.Add(new System.Windows.Documents.Run("P - população"));
                    oFinalReport.Blocks.Add(oPDescCalc);
                    System.Windows.Documents.Paragraph oQDescCalc = CreateBodyParagraph();
                    oQDescCalc.Inlines.Add(new System.Windows.Documents.Run("q - consumo “per capita”, em l/dia"));
                    oFinalReport.Blocks.Add(oQDescCalc);

                    oFinalReport.Blocks.Add(CreateBodyParagraph());

                    // The cast throws when DailyUse reports the manual mode but is not a
                    // ManualCalc. The catch replaces the worked line with an invalid-calculation
                    // note.
                    try
                    {
                        ManualCalc oManual = ((ManualCalc)objCalc.DailyUse);
                        System.Windows.Documents.Paragraph oManualCalcCompleteP = CreateBodyParagraph();
                        // P is concatenated using the current culture's default format, while q
                        // and Cd use two decimals.
                        oManualCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run("Cd = " + oManual.P + " X " + string.Format("{0:0.00}", oManual.Q)));
                        oManualCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(" = " + string.Format("{0:0.00}", oManual.Capacity) + " l/dia"));
                        oFinalReport.Blocks.Add(oManualCalcCompleteP);
                    }
                    catch
                    {
                        System.Windows.Documents.Paragraph oInvalidCalc = CreateBodyParagraph();
                        oInvalidCalc.Inlines.Add(new System.Windows.Documents.Run("Cálculo Manual inválido"));
                        oFinalReport.Blocks.Add(oInvalidCalc);
                    }
                }
                // calcula o consumo diário: fim

                oFinalReport.Blocks.Add(CreateBodyParagraph());

                System.Windows.Documents.Paragraph oReserveDaysTitle = CreateTitleParagraph();
                oReserveDaysTitle.Inlines.Add(new System.Windows.Documents.Run("3. TEMPO DE RESERVA"));
                oFinalReport.Blocks.Add(oReserveDaysTitle);
                System.Windows.Documents.Paragraph oReserveDaysP = CreateBodyParagraph();
                oReserveDaysP.Inlines.Add(new System.Windows.Documents.Run("De acordo com a NBR 5626:1998, o volume de água reservado para uso doméstico deve ser, "));
                oReserveDaysP.Inlines.Add(new System.Windows.Documents.Run("no mínimo, o necessário para 24 h de consumo normal na edificação, sem considerar o "));
                oReserveDaysP.Inlines.Add(new System.Windows.Documents.Run("volume de água para combate a incêndio."));
                oFinalReport.Blocks.Add(oReserveDaysP);

                // Exactly one day of reserve prints no margin paragraph.
                if (objCalc.ReserveDays > 1)
                {
                    double accessDays = objCalc.ReserveDays - 1.0;
                    System.Windows.Documents.Paragraph oAccessDaysP = CreateBodyParagraph();
                    oAccessDaysP.Inlines.Add(new System.Windows.Documents.Run("Para que haja uma margem de segurança será adotado um acréscimo de "));
                    // The P2 format multiplies by 100, so extra days are shown as a percentage of
                    // one day's volume. For example, 2 reserve days gives 1 extra day, printed as
                    // 100.00 %, and 1.5 days gives 50.00 %.
                    oAccessDaysP.Inlines.Add(new System.Windows.Documents.Run(string.Format("{0:P2}", accessDays) + " sobre o volume calculado."));
                    oFinalReport.Blocks.Add(oAccessDaysP);
                }

                oFinalReport.Blocks.Add(CreateBodyParagraph());

                System.Windows.Documents.Paragraph oFireTitle = CreateTitleParagraph();
                oFireTitle.Inlines.Add(new System.Windows.Documents.Run("4. RESERVA DE INCÊNDIO"));
                oFinalReport.Blocks.Add(oFireTitle);
                System.Windows.Documents.Paragraph oFireP = CreateBodyParagraph();
                // The fire volume is described as shared with drinking water only when there is a
                // fire reserve and it is not independent. Every other combination prints the same
                // text saying there is no reserve or it is kept separate.
                if (objCalc.HasFireReservation && !objCalc.HasIndependentReservation)
                {
                    oFireP.Inlines.Add(new System.Windows.Documents.Run("A reserva de de água para o sistema de prevensão e combate ao incêndio fornecida pelo"));
                    oFireP.Inlines.Add(new System.Windows.Documents.Run(" profissional responsável foi de " + string.Format("{0:0.00}", objCalc.FireWaterReservedLiters)));
                    oFireP.Inlines.Add(new System.Windows.Documents.Run(" litros e o volume será reservado no mesmo compartimento da reserva de água potável."));
                }
                else
                {
                    oFireP.Inlines.Add(new System.Windows.Documents.Run("O profissional responsável informou que não haverá reserva de água para o sistema de prevenção"));
                    oFireP.Inlines.Add(new System.Windows.Documents.Run(" e combate ao incêndio ou esta reserva estará em reservatório separado da água para consumo."));
                }
                oFinalReport.Blocks.Add(oFireP);

                oFinalReport.Blocks.Add(CreateBodyParagraph());

                System.Windows.Documents.Paragraph oTankReserveTitleP = CreateTitleParagraph();
                oTankReserveTitleP.Inlines.Add(new System.Windows.Documents.Run("5. CÁLCULO DO RESERVATÓRIO DE ÁGUA POTÁVEL PARA CONSUMO"));
                oFinalReport.Blocks.Add(oTankReserveTitleP);
                System.Windows.Documents.Paragraph oTankReserveTitleCalcP = CreateBodyParagraph();
                // Shows the daily use, the reserve days and their product. ReserveDays here is
                // already raised to at least 1.
                oTankReserveTitleCalcP.Inlines.Add(new System.Windows.Documents.Run("Capacidade do reservatório = Cd x Tempo de reserva = "));
                oTankReserveTitleCalcP.Inlines.Add(new System.Windows.Documents.Run(string.Format("{0:0.00}", objCalc.DailyUse.Capacity)));
                oTankReserveTitleCalcP.Inlines.Add(new System.Windows.Documents.Run(" x " + string.Format("{0:0.00}", objCalc.ReserveDays)));
                oTankReserveTitleCalcP.Inlines.Add(new System.Windows.Documents.Run(" = " + string.Format("{0:0.00}", objCalc.Volume)));
                oFinalReport.Blocks.Add(oTankReserveTitleCalcP);
                System.Windows.Documents.Paragraph oTankReserveTitleLiteP = CreateBodyParagraph();
                oTankReserveTitleLiteP.Inlines.Add(new System.Windows.Documents.Run("Volume para o reservatório de água potável dado em litros."));
                oFinalReport.Blocks.Add(oTankReserveTitleLiteP);

                oFinalReport.Blocks.Add(CreateBodyParagraph());

                System.Windows.Documents.Paragraph oTitleTankDimensions = CreateTitleParagraph();
                oTitleTankDimensions.Inlines.Add(new System.Windows.Documents.Run("6. DIMENSIONAMENTO DOS RESERVATÓRIOS"));
                oFinalReport.Blocks.Add(oTitleTankDimensions);
                System.Windows.Documents.Paragraph oCompleteVolumeP = CreateBodyParagraph();
                oCompleteVolumeP.Inlines.Add(new System.Windows.Documents.Run("Volume reservado para o consumo = " + string.Format("{0:0.00}", objCalc.Volume) + " litros"));
                oFinalReport.Blocks.Add(oCompleteVolumeP);
                System.Windows.Documents.Paragraph oFireVolumeP = CreateBodyParagraph();
                // Prints the stored fire litres regardless of the two fire flags.
                oFireVolumeP.Inlines.Add(new System.Windows.Documents.Run("Volume reservado para incêndio = " + string.Format("{0:0.00}", objCalc.FireWaterReservedLiters) + " litros"));
                oFinalReport.Blocks.Add(oFireVolumeP);

                if (objCalc.DistributionType == ColdWaterTankDistributionType.INDIRECT_WITH_PUMP)
                {
                    // The upper tank holds its share of the consumption volume plus the fire
                    // volume. For example, a volume of 2000 l, an upper share of 0.4 and 5000 l
                    // for fire give 800 + 5000 = 5800 l. The stored fire litres are added here
                    // without checking HasFireReservation or HasIndependentReservation.
                    double upVol = objCalc.FireWaterReservedLiters + (objCalc.UpperReservatoryPercentage * objCalc.Volume);
                    System.Windows.Documents.Paragraph oUpTank = CreateBodyParagraph();
                    oUpTank.Inlines.Add(new System.Windows.Documents.Run("Total a ser reservado no reservatório superior = ("));
                    oUpTank.Inlines.Add(new System.Windows.Documents.Run(string.Format("{0:0.00}", objCalc.Volume)));
                    oUpTank.Inlines.Add(new System.Windows.Documents.Run(" x " + string.Format("{0:0.00}", objCalc.UpperReservatoryPercentage)));
                    oUpTank.Inlines.Add(new System.Windows.Documents.Run(") + " + string.Format("{0:0.00}", objCalc.FireWaterReservedLiters)));
                    oUpTank.Inlines.Add(new System.Windows.Documents.Run(" = " + string.Format("{0:0.00}", upVol) + " litros"));
                    oFinalReport.Blocks.Add(oUpTank);

                    // The lower tank holds only its share of the consumption volume and no fire
                    // water. For example, 2000 l × 0.6 = 1200 l. Together with the upper share,
                    // this covers the whole volume whenever the lower share has at most two
                    // decimals.
                    double bottomVol = objCalc.BottomReservatoryPercentage * objCalc.Volume;
                    System.Windows.Documents.Paragraph oBottomTank = CreateBodyParagraph();
                    oBottomTank.Inlines.Add(new System.Windows.Documents.Run("Total a ser reservado no reservatório inferior = "));
                    oBottomTank.Inlines.Add(new System.Windows.Documents.Run(string.Format("{0:0.00}", objCalc.Volume)));
                    oBottomTank.Inlines.Add(new System.Windows.Documents.Run(" x " + string.Format("{0:0.00}", objCalc.BottomReservatoryPercentage)));
                    oBottomTank.Inlines.Add(new System.Windows.Documents.Run(" = " + string.Format("{0:0.00}", bottomVol) + " litros"));
                    oFinalReport.Blocks.Add(oBottomTank);

                    oFinalReport.Blocks.Add(CreateBodyParagraph());
                }
                else if (objCalc.DistributionType == ColdWaterTankDistributionType.INDIRECT_WITHOUT_PUMP)
                {
                    // Without a pump, the whole consumption volume and the fire volume go into a
                    // single figure. For example, 2000 l + 5000 l = 7000 l.
                    double compVol = objCalc.FireWaterReservedLiters + objCalc.Volume;
                    System.Windows.Documents.Paragraph oTankReserveVolume = CreateBodyParagraph();
                    oTankReserveVolume.Inlines.Add(new System.Windows.Documents.Run("Total a ser reservado = " + string.Format("{0:0.00}", compVol) + " litros"));
                    oFinalReport.Blocks.Add(oTankReserveVolume);

                    oFinalReport.Blocks.Add(CreateBodyParagraph());
                }
            }

            System.Windows.Documents.Paragraph oColdDist = CreateTitleParagraph();
            // The subsection numbers below reuse the same index, for example 7.1 to 7.3, or 2.1 to
            // 2.3 for direct distribution.
            oColdDist.Inlines.Add(new System.Windows.Documents.Run(iCapsCountIndex.ToString() + ". DISTRIBUIÇÃO DE ÁGUA FRIA POTÁVEL"));
            oFinalReport.Blocks.Add(oColdDist);

            oFinalReport.Blocks.Add(CreateBodyParagraph());

            System.Windows.Documents.Paragraph oMaxPress = CreateTitleParagraph();
            oMaxPress.Inlines.Add(new System.Windows.Documents.Run(iCapsCountIndex.ToString() + ".1. PRESSÃO MÁXIMA"));
            oFinalReport.Blocks.Add(oMaxPress);
            System.Windows.Documents.Paragraph oMaxPressP = CreateBodyParagraph();
            oMaxPressP.Inlines.Add(new System.Windows.Documents.Run("Em condições estáticas (sem escoamento),"));
            oMaxPressP.Inlines.Add(new System.Windows.Documents.Run(" a pressão da água em qualquer ponto de"));
            oMaxPressP.Inlines.Add(new System.Windows.Documents.Run(" utilização da rede predial de distribuição"));
            oMaxPressP.Inlines.Add(new System.Windows.Documents.Run(" não deve ser superior a 400 kPa (40,00 mH2O)."));
            oFinalReport.Blocks.Add(oMaxPressP); 

            oFinalReport.Blocks.Add(CreateBodyParagraph());

            System.Windows.Documents.Paragraph oMinPress = CreateTitleParagraph();
            oMinPress.Inlines.Add(new System.Windows.Documents.Run(iCapsCountIndex.ToString() + ".2. PRESSÃO MÍNIMA"));
            oFinalReport.Blocks.Add(oMinPress);
            System.Windows.Documents.Paragraph oMinPressP = CreateBodyParagraph();
            oMinPressP.Inlines.Add(new System.Windows.Documents.Run("Para que as peças de utilização tenham um funcionamento"));
            oMinPressP.Inlines.Add(new System.Windows.Documents.Run(" perfeito, necessitam de uma pressão mínima de serviço"));
            oMinPressP.Inlines.Add(new System.Windows.Documents.Run(" que varia entre 5 kPa a 10 KPa. "));
            oFinalReport.Blocks.Add(oMinPressP);

            oFinalReport.Blocks.Add(CreateBodyParagraph());

            System.Windows.Documents.Paragraph oMaxFlux = CreateTitleParagraph();
            oMaxFlux.Inlines.Add(new System.Windows.Documents.Run(iCapsCountIndex.ToString() + ".3. VELOCIDADE MÁXIMA DE FLUXO"));
            oFinalReport.Blocks.Add(oMaxFlux);
            System.Windows.Documents.Paragraph oMaxFluxP = CreateBodyParagraph();
            oMaxFluxP.Inlines.Add(new System.Windows.Documents.Run("De acordo com a NBR 5626/98, as tubulações devem ser dimensionadas "));
            oMaxFluxP.Inlines.Add(new System.Windows.Documents.Run("de modo que a velocidade da água, em qualquer trecho de tubulação, "));
            oMaxFluxP.Inlines.Add(new System.Windows.Documents.Run("não atinja valores superiores a 3 m/s."));
            oFinalReport.Blocks.Add(oMaxFluxP);

            return oFinalReport;
        }

        private static void AddSimpleIntegerCalcDataDetails(this OFCColdWaterTankCalc objCalc, SimpleInteger oSimpleInteger, System.Windows.Documents.FlowDocument oFlowDoc)
        {
            System.Windows.Documents.Paragraph oCalc = CreateBodyParagraph();
            oCalc.Inlines.Add(new System.Windows.Documents.Run("Cd = P x q, aonde:"));
            oFlowDoc.Blocks.Add(oCalc);

            System.Windows.Documents.Paragraph oCdDescCalc = CreateBodyParagraph();
            oCdDescCalc.Inlines.Add(new System.Windows.Documents.Run("Cd - consumo diário, em l/dia"));
            oFlowDoc.Blocks.Add(oCdDescCalc);
            System.Windows.Documents.Paragraph oPDescCalc = CreateBodyParagraph();
            oPDescCalc.Inlines.Add(new System.Windows.Documents.Run("P - número de " + oSimpleInteger.PElement));
            oFlowDoc.Blocks.Add(oPDescCalc);
            System.Windows.Documents.Paragraph oQDescCalc = CreateBodyParagraph();
            oQDescCalc.Inlines.Add(new System.Windows.Documents.Run("q - consumo “per capita”, em l/dia"));
            oFlowDoc.Blocks.Add(oQDescCalc);

            oFlowDoc.Blocks.Add(CreateBodyParagraph());

            System.Windows.Documents.Paragraph oSimpleIntegerCalcCompleteP = CreateBodyParagraph();
            oSimpleIntegerCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run("Cd = " + oSimpleInteger.P + " x " + oSimpleInteger.Q));
            oSimpleIntegerCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(" = " + string.Format("{0:0.00}", oSimpleInteger.Capacity) + " l/dia"));
            oFlowDoc.Blocks.Add(oSimpleIntegerCalcCompleteP);
        }

        private static void AddSimpleDoubleCalcDataDetails(this OFCColdWaterTankCalc objCalc, SimpleDouble oSimpleDouble, System.Windows.Documents.FlowDocument oFlowDoc)
        {
            System.Windows.Documents.Paragraph oCalc = CreateBodyParagraph();
            oCalc.Inlines.Add(new System.Windows.Documents.Run("Cd = P x q"));
            // The factor appears in the formula line only in the reverse case and only when it
            // differs from 1. This matches the reverse branch of the worked line further down.
            if(oSimpleDouble.Factor != 1 && oSimpleDouble.IsFactorReverse)
            {
                oCalc.Inlines.Add(new System.Windows.Documents.Run(" x " + string.Format("{0:0.00}", oSimpleDouble.Factor)));
            }
            oCalc.Inlines.Add(new System.Windows.Documents.Run(", aonde:"));
            oFlowDoc.Blocks.Add(oCalc);

            System.Windows.Documents.Paragraph oCdDescCalc = CreateBodyParagraph();
            oCdDescCalc.Inlines.Add(new System.Windows.Documents.Run("Cd - consumo diário, em l/dia"));
            oFlowDoc.Blocks.Add(oCdDescCalc);
            System.Windows.Documents.Paragraph oPDescCalc = CreateBodyParagraph();
            oPDescCalc.Inlines.Add(new System.Windows.Documents.Run("P - População"));
            oFlowDoc.Blocks.Add(oPDescCalc);
            System.Windows.Documents.Paragraph oQDescCalc = CreateBodyParagraph();
            oQDescCalc.Inlines.Add(new System.Windows.Documents.Run("q - consumo “per capita”, em l/dia"));
            oFlowDoc.Blocks.Add(oQDescCalc);

            oFlowDoc.Blocks.Add(CreateBodyParagraph());

            System.Windows.Documents.Paragraph oSimpleDoubleCalcCompleteP = CreateBodyParagraph();
            // When not reversed, the factor divides P, and the quotient is shown in place of P.
            // For example, P = 500 and Factor = 10 print "Cd = 50.00 x q". Because this is double
            // division, a Factor of 0 prints an infinite or NaN value instead of throwing.
            if(!oSimpleDouble.IsFactorReverse)
            {
                // Only the text is built here; the total printed after it comes from Capacity, not
                // from this quotient.
                double dTotal = oSimpleDouble.P / oSimpleDouble.Factor;
                oSimpleDoubleCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run("Cd = " + string.Format("{0:0.00}", dTotal) + " x " + oSimpleDouble.Q));
            }
            else
            {
                oSimpleDoubleCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run("Cd = " + string.Format("{0:0.00}", oSimpleDouble.P) + " x " + oSimpleDouble.Q));
                if(oSimpleDouble.Factor != 1)
                {
                    oSimpleDoubleCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(" x " + string.Format("{0:0.00}", oSimpleDouble.Factor)));
                }
            }
            oSimpleDoubleCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(" = " + string.Format("{0:0.00}", oSimpleDouble.Capacity) + " l/dia"));
            oFlowDoc.Blocks.Add(oSimpleDoubleCalcCompleteP);
        }

        private static void AddSlaughterhouseCalcDataDetails(this OFCColdWaterTankCalc objCalc, Slaughterhouse oSlaughterhouse, System.Windows.Documents.FlowDocument oFlowDoc)
        {
            System.Windows.Documents.Paragraph oCalc = CreateBodyParagraph();
            oCalc.Inlines.Add(new System.Windows.Documents.Run("Cd = (P1 x q1) + (P2 x q2), aonde:"));
            oFlowDoc.Blocks.Add(oCalc);

            System.Windows.Documents.Paragraph oCdDescCalc = CreateBodyParagraph();
            oCdDescCalc.Inlines.Add(new System.Windows.Documents.Run("Cd - consumo diário, em l/dia"));
            oFlowDoc.Blocks.Add(oCdDescCalc);
            System.Windows.Documents.Paragraph oP1DescCalc = CreateBodyParagraph();
            oP1DescCalc.Inlines.Add(new System.Windows.Documents.Run("P1 - quantidade de animais de grande porte"));
            oFlowDoc.Blocks.Add(oP1DescCalc);
            System.Windows.Documents.Paragraph oQ1DescCalc = CreateBodyParagraph();
            oQ1DescCalc.Inlines.Add(new System.Windows.Documents.Run("q1 - consumo “per capita” dos animais de grande porte, em l/dia"));
            oFlowDoc.Blocks.Add(oQ1DescCalc);
            System.Windows.Documents.Paragraph oP2DescCalc = CreateBodyParagraph();
            oP2DescCalc.Inlines.Add(new System.Windows.Documents.Run("P2 - quantidade de animais de pequeno porte"));
            oFlowDoc.Blocks.Add(oP2DescCalc);
            System.Windows.Documents.Paragraph oQ2DescCalc = CreateBodyParagraph();
            oQ2DescCalc.Inlines.Add(new System.Windows.Documents.Run("q2 - consumo “per capita” dos animais de pequeno porte, em l/dia"));
            oFlowDoc.Blocks.Add(oQ2DescCalc);

            oFlowDoc.Blocks.Add(CreateBodyParagraph());

            System.Windows.Documents.Paragraph oSlaughterhouseCalcCompleteP = CreateBodyParagraph();
            oSlaughterhouseCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run("Cd = (" + oSlaughterhouse.LargeAnimal));
            oSlaughterhouseCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(" x " + oSlaughterhouse.Q1));
            oSlaughterhouseCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(") + (" + oSlaughterhouse.SmallAnimal));
            oSlaughterhouseCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(" x " + oSlaughterhouse.Q2));
            oSlaughterhouseCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(") = " + string.Format("{0:0.00}", oSlaughterhouse.Capacity) + " l/dia"));
            oFlowDoc.Blocks.Add(oSlaughterhouseCalcCompleteP);
        }

        private static void AddApartmentBuildingCalcDataDetails(this OFCColdWaterTankCalc objCalc, ApartmentBuilding oApartmentBuilding, System.Windows.Documents.FlowDocument oFlowDoc)
        {

            // Only the non-luxury form states the occupancy rate, because only that form counts
            // people. The luxury form counts rooms.
            if (!oApartmentBuilding.IsLuxury)
            {
                System.Windows.Documents.Paragraph oOccupationP = CreateBodyParagraph();
                oOccupationP.Inlines.Add(new System.Windows.Documents.Run("Taxa de ocupação: Duas pessoas por quarto e uma pessoa para quarto de empregada"));
                oFlowDoc.Blocks.Add(oOccupationP);
            }

            System.Windows.Documents.Paragraph oInfo = CreateBodyParagraph();
            oInfo.Inlines.Add(new System.Windows.Documents.Run("Informações adicionais: " + oApartmentBuilding.BedroomsByApartments));
            oInfo.Inlines.Add(new System.Windows.Documents.Run(" quartos e " + oApartmentBuilding.MaidBedroomsByApartments + " quartos de empregada"));
            oInfo.Inlines.Add(new System.Windows.Documents.Run(" por apartamento, " + oApartmentBuilding.ApartmentsByFloor + " apartamentos por andar, "));
            oInfo.Inlines.Add(new System.Windows.Documents.Run(oApartmentBuilding.FloorCount + " andares no prédio."));
            oFlowDoc.Blocks.Add(oInfo);

            if (oApartmentBuilding.IsLuxury)
            {
                System.Windows.Documents.Paragraph oCalc = CreateBodyParagraph();
                oCalc.Inlines.Add(new System.Windows.Documents.Run("Cd = (P1 x q1) + (P2 x q2), aonde:"));
                oFlowDoc.Blocks.Add(oCalc);

                System.Windows.Documents.Paragraph oCdDescCalc = CreateBodyParagraph();
                oCdDescCalc.Inlines.Add(new System.Windows.Documents.Run("Cd - consumo diário, em l/dia"));
                oFlowDoc.Blocks.Add(oCdDescCalc);
                System.Windows.Documents.Paragraph oP1DescCalc = CreateBodyParagraph();
                oP1DescCalc.Inlines.Add(new System.Windows.Documents.Run("P1 - Número de quartos"));
                oFlowDoc.Blocks.Add(oP1DescCalc);
                System.Windows.Documents.Paragraph oQ1DescCalc = CreateBodyParagraph();
                oQ1DescCalc.Inlines.Add(new System.Windows.Documents.Run("q1 - consumo para cada quarto, em l/dia"));
                oFlowDoc.Blocks.Add(oQ1DescCalc);
                System.Windows.Documents.Paragraph oP2DescCalc = CreateBodyParagraph();
                oP2DescCalc.Inlines.Add(new System.Windows.Documents.Run("P2 - Número de quartos de empregada"));
                oFlowDoc.Blocks.Add(oP2DescCalc);
                System.Windows.Documents.Paragraph oQ2DescCalc = CreateBodyParagraph();
                oQ2DescCalc.Inlines.Add(new System.Windows.Documents.Run("q2 - consumo para cada quarto de empregada, em l/dia"));
                oFlowDoc.Blocks.Add(oQ2DescCalc);

                oFlowDoc.Blocks.Add(CreateBodyParagraph());

                System.Windows.Documents.Paragraph oApartmentBuildingCalcCompleteP = CreateBodyParagraph();
                // Bedroom totals for the whole building. For example, 3 bedrooms per apartment, 10
                // floors and 4 apartments per floor give 120 bedrooms. The int products are
                // unchecked, so a very large building wraps around silently.
                int iBedroomCount = (oApartmentBuilding.BedroomsByApartments * oApartmentBuilding.FloorCount) * oApartmentBuilding.ApartmentsByFloor;
                int iMaidBedroomCount = (oApartmentBuilding.MaidBedroomsByApartments * oApartmentBuilding.FloorCount) * oApartmentBuilding.ApartmentsByFloor;
                oApartmentBuildingCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run("Cd = (" + iBedroomCount + " x " + oApartmentBuilding.Q + ")"));
                // The maid-room rate is written into the text as the number 200, whatever rate
                // Capacity used.
                oApartmentBuildingCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(" + (" + iMaidBedroomCount + " x 200) = "));
                oApartmentBuildingCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(string.Format("{0:0.00}", oApartmentBuilding.Capacity) + " l/dia"));
                oFlowDoc.Blocks.Add(oApartmentBuildingCalcCompleteP);
            }
            else
            {
                System.Windows.Documents.Paragraph oCalc = CreateBodyParagraph();
                oCalc.Inlines.Add(new System.Windows.Documents.Run("Cd = P x q, aonde:"));
                oFlowDoc.Blocks.Add(oCalc);

                System.Windows.Documents.Paragraph oCdDescCalc = CreateBodyParagraph();
                oCdDescCalc.Inlines.Add(new System.Windows.Documents.Run("Cd - consumo diário, em l/dia"));
                oFlowDoc.Blocks.Add(oCdDescCalc);
                System.Windows.Documents.Paragraph oPDescCalc = CreateBodyParagraph();
                oPDescCalc.Inlines.Add(new System.Windows.Documents.Run("P - população"));
                oFlowDoc.Blocks.Add(oPDescCalc);
                System.Windows.Documents.Paragraph oQDescCalc = CreateBodyParagraph();
                oQDescCalc.Inlines.Add(new System.Windows.Documents.Run("q - consumo “per capita”, em l/dia"));
                oFlowDoc.Blocks.Add(oQDescCalc);

                oFlowDoc.Blocks.Add(CreateBodyParagraph());

                System.Windows.Documents.Paragraph oApartmentBuildingCalcCompleteP = CreateBodyParagraph();
                // The population counts two people per bedroom and one per maid room. For example,
                // 3 bedrooms, 1 maid room, 10 floors and 4 apartments per floor give 240 + 40 =
                // 280 people.
                int iP = (2 * oApartmentBuilding.BedroomsByApartments) * oApartmentBuilding.FloorCount * oApartmentBuilding.ApartmentsByFloor;
                iP += (oApartmentBuilding.MaidBedroomsByApartments * oApartmentBuilding.FloorCount) * oApartmentBuilding.ApartmentsByFloor;
                // The per-capita rate is written into the text as the number 200; the result shown
                // after it comes from Capacity.
                oApartmentBuildingCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run("Cd = " + iP + " x 200 = "));
                oApartmentBuildingCalcCompleteP.Inlines.Add(new System.Windows.Documents.Run(string.Format("{0:0.00}", oApartmentBuilding.Capacity) + " l/dia"));
                oFlowDoc.Blocks.Add(oApartmentBuildingCalcCompleteP);
            }
        }

        private static void AddResidenceCalcDataDetails(this OFCColdWaterTankCalc objCalc, Residence oResidence, System.Windows.Documents.FlowDocument oFlowDoc)
        {
            System.Windows.Documents.Paragraph oOccupationP = CreateBodyParagraph();
            oOccupationP.Inlines.Add(new System.Windows.Documents.Run("Taxa de ocupação: Duas pessoas por quarto e uma pessoa para quarto de empregada"));
            oFlowDoc.Blocks.Add(oOccupationP);

            System.Windows.Documents.Paragraph oCalc = CreateBodyParagraph();
            oCalc.Inlines.Add(new System.Windows.Documents.Run("Cd = P x q, aonde:"));
            oFlowDoc.Blocks.Add(oCalc);

            System.Windows.Documents.Paragraph oCdDescCalc = CreateBodyParagraph();
            oCdDescCalc.Inlines.Add(new System.Windows.Documents.Run("Cd - consumo diário, em l/dia"));
            oFlowDoc.Blocks.Add(oCdDescCalc);
            System.Windows.Documents.Paragraph oPDescCalc = CreateBodyParagraph();
            oPDescCalc.Inlines.Add(new System.Windows.Documents.Run("P - população"));
            oFlowDoc.Blocks.Add(oPDescCalc);
            System.Windows.Documents.Paragraph oQDescCalc = CreateBodyParagraph();
            oQDescCalc.Inlines.Add(new System.Windows.Documents.Run("q - consumo “per capita”, em l/dia"));
            oFlowDoc.Blocks.Add(oQDescCalc);

            oFlowDoc.Blocks.Add(CreateBodyParagraph());

            System.Windows.Documents.Paragraph oResidenceCalcP = CreateBodyParagraph();
            // The population counts two people per bedroom plus one per maid room. For example, 3
            // bedrooms and 1 maid room give 7 people.
            int iP = (2 * oResidence.Bedrooms) + oResidence.MaidBedrooms;
            oResidenceCalcP.Inlines.Add(new System.Windows.Documents.Run("Cd = " + iP + " x " + oResidence.Q));
            oResidenceCalcP.Inlines.Add(new System.Windows.Documents.Run(" = " + string.Format("{0:0.00}", oResidence.Capacity) + " l/dia"));
            oFlowDoc.Blocks.Add(oResidenceCalcP);
        }

        /// <summary>
        /// These sizes are static fields but not readonly. Changing them affects every paragraph
        /// created afterwards by any instance.
        /// </summary>
        private static double TITLE_FONT_SIZE = 16;
        private static double BODY_FONT_SIZE = 13.5;
    }
}
