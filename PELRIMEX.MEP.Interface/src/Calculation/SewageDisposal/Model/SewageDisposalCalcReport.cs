/*
 * Builds the printable calculation report for a SewageDisposalCalc as a WPF FlowDocument in
 * Portuguese, through extension methods on the calculation. GenerateFinalReport is the one public
 * entry point. It creates an empty document and passes it to each section writer in turn, and each
 * writer only appends Paragraph blocks, so the order of calls is the order of the printed report.
 * Three factories create fresh paragraphs in title, subtitle and body style, and small helpers
 * pair a heading with an empty body paragraph that acts as a blank line. Values are read from the
 * calculation and its GeometrySewage object, rounded with Math.Round to even and joined to fixed
 * text, while EnumNameConverter turns enum values into words.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    /// <summary>
    /// The calculation memorial of SewageDisposalCalc (WPF FlowDocument), kept beside the calculation so that the
    /// calculation itself names no WPF type.
    /// </summary>
    public static class SewageDisposalCalcReport
    {
        #region Document

        /// <summary>
        /// Only CreateTitleParagraph reads this size. WPF measures FontSize in device-independent
        /// pixels (1/96 inch), so the value is not in points.
        /// </summary>
        private static Double TITLE_FONT_SIZE = 16;
        /// <summary>
        /// CreateSubTitleParagraph and CreateBodyParagraph both read this size. Subtitles therefore
        /// differ from body text only in bold weight and in KeepWithNext.
        /// </summary>
        private static Double BODY_FONT_SIZE = 13.5;

        /// <summary>
        /// Returns a new Paragraph on every call, because a WPF block that already sits in a
        /// document cannot be added to a second place. KeepTogether stops the heading's own lines
        /// from being split across pages. The Justify alignment set here is the default for every
        /// title, and only AddTitle changes it, for the main heading.
        /// </summary>
        private static Paragraph CreateTitleParagraph()
        {
            // Headings use KeepWithNext so that a page break does not separate a heading from the
            // block after it.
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
        /// Style for numbered subheadings such as 2.1, 2.2 and 3.1 to 3.4. It has the body font
        /// size, bold weight and KeepWithNext set, so a page break does not fall straight after it.
        /// Like the other factories, it builds a new instance on each call.
        /// </summary>
        private static Paragraph CreateSubTitleParagraph()
        {
            return new Paragraph
            {
                TextAlignment = TextAlignment.Justify,
                FontFamily = new FontFamily("Arial"),
                FontSize = BODY_FONT_SIZE,
                FontWeight = FontWeights.Bold,
                KeepTogether = true,
                KeepWithNext = true
            };
        }

        /// <summary>
        /// Body style is normal weight with KeepWithNext off, so page breaks may fall after these
        /// paragraphs. KeepTogether stays on, so one long sentence is moved to the next page whole
        /// instead of being split. An empty body paragraph from this factory is also used
        /// throughout the report as a blank spacer line.
        /// </summary>
        private static Paragraph CreateBodyParagraph()
        {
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
        /// Appends a heading and then a blank body paragraph, in that order. The whole text goes
        /// into a single Run, so it takes the paragraph's title font, size and weight.
        /// </summary>
        private static void AddTitleParagraph(FlowDocument document, String text)
        {
            Paragraph p = CreateTitleParagraph();
            p.Inlines.Add(new Run(text));
            // The heading is added before the spacer, so the report reads heading, blank line,
            // then whatever the caller appends next.
            document.Blocks.Add(p);
            // Every heading is followed by an empty body paragraph, which serves as spacing in the
            // report.
            document.Blocks.Add(CreateBodyParagraph());
        }

        /// <summary>
        /// Subtitle form of AddTitleParagraph, with the same two-block pattern. Only
        /// AddFinalDisposal and AddComplementarTreatment call it. AddTreatmentData builds its 2.1
        /// heading by hand from the same factory and spacer.
        /// </summary>
        private static void AddSubTitleParagraph(FlowDocument document, String text)
        {
            Paragraph p = CreateSubTitleParagraph();
            p.Inlines.Add(new Run(text));
            document.Blocks.Add(p);
            document.Blocks.Add(CreateBodyParagraph());
        }

        /// <summary>
        /// Appends one body paragraph with no spacer after it. The section writers add their own
        /// blank lines with CreateBodyParagraph where a section ends.
        /// </summary>
        private static void AddBodyParagraph(FlowDocument document, String text)
        {
            Paragraph p = CreateBodyParagraph();
            p.Inlines.Add(new Run(text));
            document.Blocks.Add(p);
        }

        /// <summary>
        /// Campo que gera o documento para impressao
        /// </summary>
        public static FlowDocument GenerateFinalReport(this SewageDisposalCalc objCalc, Boolean bJustifyTitle)
        {
            // Sections are appended in reading order, so reordering the calls reorders the printed
            // numbering. GeometrySewage is read by several sections and is not created in the
            // constructor, so it must be assigned before this is called.
            var document = new FlowDocument();

            // The main title comes first. bJustifyTitle is passed straight through: true keeps the
            // justified alignment and false centres the title.
            objCalc.AddTitle(bJustifyTitle, document);

            // --------------------------------------------
            // Adiciona 1 Dados do projeto
            // --------------------------------------------
            objCalc.AddProjectData(document);

            // --------------------------------------------
            // Adiciona 2 Sistema de tratamento
            // --------------------------------------------
            objCalc.AddTreatmentSystem(document);

            // --------------------------------------------
            // Adiciona 2.1 Tanque septico
            // --------------------------------------------
            objCalc.AddTreatmentData(document);

            // --------------------------------------------
            // Adiciona Abertura das camaras
            // --------------------------------------------
            if (SepticTankType.SERIES_OF_CHAMBERS == objCalc.SepticTankType)
            {
                // Opening sizes between chambers only apply to a tank built as a series of
                // chambers. For any other tank type this block is left out, and the heights
                // section follows the treatment data directly. These two sections carry no printed
                // number.
                objCalc.AddOpeningDimensions(document);
            }

            // --------------------------------------------
            // Adiciona Dimensoes dos niveis
            // --------------------------------------------
            objCalc.AddHighDimensions(document);

            // --------------------------------------------
            // Adiciona 2.2 tratamento complementar
            // --------------------------------------------
            objCalc.AddComplementarTreatment(document);

            // --------------------------------------------
            // Adiciona 3 Disposicao final
            // --------------------------------------------
            objCalc.AddFinalDisposal(document);

            // A new FlowDocument is built on each call, so two calls give two separate documents.
            // The caller owns the result and can show or print it.
            return document;
        }

        /// <summary>
        /// Prints both the trench section and the pit section, regardless of SewageDisposalType.
        /// </summary>
        private static void AddFinalDisposal(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            // Section 3 always prints its four subsections in this order: infiltration trench,
            // notes, construction process, sink. Each subsection writer ends with its own blank
            // paragraph, so the subtitles after the first are spaced from the text above them.
            AddTitleParagraph(document, "3 DISPOSIÇÃO FINAL DOS EFLUENTES DE TANQUE SÉPTICO");

            // --------------------------------------------
            // Adiciona 3.1 Vala de infiltracao
            // --------------------------------------------
            AddSubTitleParagraph(document, "3.1 VALA DE INFILTRAÇÃO");
            // Trench figures come from calculation properties. Percolation rate, areas and lengths
            // are rounded to two decimals, and the trench count is printed as it is.
            objCalc.AddPitsInfiltration(document);

            // --------------------------------------------
            // Adiciona 3.2 Notas
            // --------------------------------------------
            AddSubTitleParagraph(document, "3.2 NOTAS");
            // AddNotes reads nothing from objCalc and only appends fixed sentences. Changing them
            // changes the printed report only.
            objCalc.AddNotes(document);

            // --------------------------------------------
            // Adiciona 3.3 Processo construtivo
            // --------------------------------------------
            AddSubTitleParagraph(document, "3.3 PROCESSO CONSTRUTIVO");
            // AddProcess is also fixed text that does not depend on the calculation values.
            objCalc.AddProcess(document);

            // --------------------------------------------
            // Adiciona 3.4 Sumidouro
            // --------------------------------------------
            AddSubTitleParagraph(document, "3.4 SUMIDOURO");
            // The sink section prints the same percolation rate and infiltration area lines as
            // 3.1, followed by its own sink dimensions.
            objCalc.AddSink(document);
        }

        /// <summary>
        /// Each number is rounded to two decimals with MidpointRounding.ToEven, so an exact
        /// midpoint goes to the even digit: 0.125 gives 0.12 and 0.375 gives 0.38. String.Concat
        /// then formats the double with the current culture. The decimal separator of computed
        /// values therefore follows the machine's settings, while numbers inside the fixed text
        /// always use a comma.
        /// </summary>
        private static void AddPitsInfiltration(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            AddBodyParagraph(document, "- Características do solo / Capacidade de percolação do solo:");
            AddBodyParagraph(document, "    - Número de locais de ensaio  deve ser no mínimo 3 pontos, adotar 3 pontos;");
            // The unit text " min/m;" starts with a space, whereas the metre and square metre
            // units further down are attached straight to the number.
            AddBodyParagraph(document, String.Concat("    - Valor médio da taxa de percolação: ",
                Math.Round(objCalc.AveragePercolationRate, 2, MidpointRounding.ToEven), " min/m;"));

            AddBodyParagraph(document, String.Concat("- Área total necessária para área de infiltração: ",
                Math.Round(objCalc.TotalInfiltrationArea, 2, MidpointRounding.ToEven), "m²;"));

            AddBodyParagraph(document, "- Dimensões da vala de infiltração (ver anexo B figura B.19a da NBR 13969:1997):");
            AddBodyParagraph(document, String.Concat("    - Comprimento do fundo da vala S3: ",
                Math.Round(objCalc.TrenchBottomLength, 2, MidpointRounding.ToEven), "m;"));

            AddBodyParagraph(document, String.Concat("    - Ângulo de inclinação da parede lateral na vala: ",
                Math.Round(objCalc.TrenchLateralAngle, 2, MidpointRounding.ToEven), "°;"));

            AddBodyParagraph(document, String.Concat("    - Comprimento S1 e S2: ", Math.Round(objCalc.TrenchLateralLength, 2
                            , MidpointRounding.ToEven), "m;"));
            AddBodyParagraph(document, String.Concat("    - Comprimento de cada vala: ", Math.Round(objCalc.TrenchEachlength, 2
                            , MidpointRounding.ToEven), "m;"));
            // TrenchQuantity is not rounded, so it prints in its own default string form.
            AddBodyParagraph(document, String.Concat("    - Quantidade de valas: ", objCalc.TrenchQuantity, ";"));                        
            // Blank line that closes subsection 3.1 before the 3.2 subtitle.
            document.Blocks.Add(CreateBodyParagraph());
        }

        private static void AddNotes(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            // The notes are constant sentences, one paragraph each. Every paragraph can move to
            // the next page on its own because KeepWithNext is off for body text.
            AddBodyParagraph(document, "- Distância mínima do lençol aqüífero: deve ser mantida uma distância mínima vertical entre o fundo da vala de infiltração e o nível máximo da superfície do aqüífero de 1,5m;");
            AddBodyParagraph(document, "- Tubos de distribuição no interior da vala devem ter diâmetro de 100 mm, com cavas laterais de Ø 0,01 m;");
            AddBodyParagraph(document, "- A declividade do tubo deve ser de 0,003 m/m para aplicação por gravidade e contínua;");
            AddBodyParagraph(document, "- Sempre que possível, deve-se optar por conduto forçado, com distribuição de esgoto intermitente, ao invés de distribuição contínua por gravidade. Nesse caso, a declividade do tubo de distribuição pode ser zero;");
            AddBodyParagraph(document, "- O intervalo entre as aplicações não deve ser inferior a 6 h;");
            AddBodyParagraph(document, "- Os materiais de enchimento da vala de infiltração podem ser britas até número quatro ou pedras com características correspondentes, dispostos conforme representado no  anexo B figura B.19a da NBR 13969:1997;");
            AddBodyParagraph(document, "- Distância entre as valas, em planta, dos eixos centrais das valas de infiltração paralelas não deve ser inferior a 2 m;");
            AddBodyParagraph(document, "- Em cada vala de infiltração devem ter dois pontos de ventilação, ver anexo B figura B.19b da NBR 13969:1997;");
            document.Blocks.Add(CreateBodyParagraph());
        }

        /// <summary>
        /// Construction guidance, one fixed sentence per paragraph. The lettered references inside
        /// the sentences (alínea d, alínea g) are part of the printed text and are not tied to any
        /// numbering the code produces.
        /// </summary>
        private static void AddProcess(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            AddBodyParagraph(document, "- O fundo, assim como as paredes laterais da vala de infiltração, não devem sofrer qualquer compactação durante a sua construção;");
            AddBodyParagraph(document, "- As superfícies de percolação, quando houver compactação voluntária ou involuntária, devem ser escarificadas até uma profundidade de 0,10 m a 0,20 m antes da colocação do material de suporte do tubo de distribuição de esgoto;");
            AddBodyParagraph(document, "- Todas as tubulações de transporte de esgoto do sistema devem ser protegidas contra cargas rodantes, para não causar extravasamento ou obstrução do sistema;");
            AddBodyParagraph(document, "- As tubulações de distribuição na vala devem ser instaladas de modo a não causar represamento do esgoto no interior da vala;");
            AddBodyParagraph(document, "- Quando as condições locais forem propícias, deve se optar por distribuição por conduto forçado para favorecer a distribuição uniforme e impedir a obstrução precoce do solo;");
            AddBodyParagraph(document, "- Deve-se prever uma sobrelevação do solo, na ocasião de reaterro da vala, de modo a evitar a erosão do reaterro com a chuva, conforme representado na figura B.20 b);");
            AddBodyParagraph(document, "- Nos locais onde o terreno tem inclinação acentuada, como nas encostas do morro, as valas devem ser instaladas acompanhando as curvas de nível, de modo a manter a declividade das tubulações, conforme alínea d) e anexo B, figura B.20 a);");
            AddBodyParagraph(document, "- No caso da alínea g), o campo de infiltração deve possuir um sistema de drenagem das águas pluviais, de modo a não permitir a erosão da vala ou ingresso das águas nela;");
            AddBodyParagraph(document, "- A camada de brita ou pedra deve ser coberta de material permeável, tal como tela fina, antes do reaterro com solo, para não haver a mistura deste com a pedra e, ao mesmo tempo, permitir a evaporação da umidade;");
            AddBodyParagraph(document, "- Não permitir plantio de árvores próximo às valas, para não danificar as valas devido às raízes das árvores;");
            AddBodyParagraph(document, "- Os detalhes de uma vala de infiltração típica estão representados no anexo B, figura B.19.");
            document.Blocks.Add(CreateBodyParagraph());            
        }

        /// <summary>
        /// Repeats the soil lines from 3.1, then prints the sink dimensions and fixed guidance for
        /// sandy soil. It ends with a blank paragraph like the other section 3 writers.
        /// </summary>
        private static void AddSink(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            AddBodyParagraph(document, "- Características do solo / Capacidade de percolação do solo:");
            AddBodyParagraph(document, "    - Número de locais de ensaio  deve ser no mínimo 3 pontos, adotar 3 pontos;");
            AddBodyParagraph(document, String.Concat("    - Valor médio da taxa de percolação: ", Math.Round(objCalc.AveragePercolationRate, 2, MidpointRounding.ToEven), " min/m;"));

            AddBodyParagraph(document, String.Concat("- Área total necessária para área de infiltração: ", Math.Round(objCalc.TotalInfiltrationArea, 2, MidpointRounding.ToEven), "m²;"));

            AddBodyParagraph(document, "- Dimensões:");
            // Diameter and useful height are printed in metres with two decimals, using the same
            // to-even rounding as the other values.
            AddBodyParagraph(document, String.Concat("    - Diâmetro interno: ", Math.Round(objCalc.SinkDiameter, 2, MidpointRounding.ToEven), "m;"));
            // SinkQuantity goes through the same two-decimal rounding as the measures. A
            // whole-number value such as 3.0 prints as 3, without decimals.
            AddBodyParagraph(document, String.Concat("    - Quantidade de Sumidouros: ", Math.Round(objCalc.SinkQuantity, 2, MidpointRounding.ToEven), "; "));
            AddBodyParagraph(document, String.Concat("    - Altura útil: ", Math.Round(objCalc.UsefulHeight, 2, MidpointRounding.ToEven), "m;"));

            // The lines from here to the spacer are fixed text and are printed whatever the
            // calculated sink values are.
            AddBodyParagraph(document, "- Para região arenosa, com baixo valor de K (menor que 500 min/m), pode-se optar, para não contaminar o aquífero, por alternativas como segue:");
            AddBodyParagraph(document, "    - para garantir a proteção do aqüífero no solo, deve ser prevista uma camada filtrante envolvente do sumidouro com solo, tendo K > 500 min/m;");
            AddBodyParagraph(document, "    - a distância do fundo do sumidouro e o nível máximo do aqüífero deve ser superior a 1,50 m;");
            AddBodyParagraph(document, "    - a espessura da camada protetora não deve ser inferior a 0,3 m, não devendo sofrer compactação;");

            document.Blocks.Add(CreateBodyParagraph());            
        }

        /// <summary>
        /// Section 2.2 begins with its own blank paragraph, because AddHighDimensions, which runs
        /// just before it, ends without a spacer. Inside the filter branch, FalseBottom decides the
        /// distribution, drainage and hole text, and the filter area also chooses between one
        /// nozzle and several.
        /// </summary>
        private static void AddComplementarTreatment(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            document.Blocks.Add(CreateBodyParagraph());
            AddSubTitleParagraph(document, "2.2 TRATAMENTO COMPLEMENTAR DOS EFLUENTES DE TANQUE SÉPTICO");
            // Any value other than NONE is reported as an anaerobic filter.
            if (objCalc.ComplementOfTreatment == ComplementOfTreatment.NO_COMPLEMENT)
            {
                AddBodyParagraph(document, "Para esse sistema não será necessário uma unidade de tratamento complementar.");                
            }
            else // Filtro anaerobico
            {
                AddBodyParagraph(document, "O tratamento complementar ao tanque séptico será o Filtro anaeróbio. Seguem os dados:");
                
                // FilterBedVolume is printed in litres, rounded to two decimals.
                AddBodyParagraph(document, String.Concat("- Volume do leito filtrante: ", Math.Round(objCalc.FilterBedVolume, 2, MidpointRounding.ToEven), " litros;"));

                //Fundo falso
                if (objCalc.FalseBottom == EnFalseBottom.USE)
                {
                    // The 1.20 m and 0.60 m heights in this sentence are fixed text, not values
                    // read from the calculation.
                    AddBodyParagraph(document, "- O filtro terá fundo falso sendo a altura do leito filtrante, já incluindo a altura do fundo falso igual a 1,20 m e a altura do fundo falso deve ser limitada a 0,60 m, já incluindo a espessura da laje;");
                }
                else
                {
                    AddBodyParagraph(document, "- O filtro não terá fundo falso e todo o volume do leito será preenchido por meio filtrante. Nesse caso, o esgoto afluente deve ser introduzido até o fundo, a partir do qual é distribuído sobre todo o fundo do filtro através de tubos perfurados;");
                }

                // The gutter height h1 and the spare height h2 are read from the calculation and
                // printed in metres.
                AddBodyParagraph(document, String.Concat("- Altura da calha coletora (h1) igual a ", Math.Round(objCalc.GutterHeight, 2, MidpointRounding.ToEven), "m;"));
                AddBodyParagraph(document, string.Concat("- Altura sobressalente (h2) igual a ", Math.Round(objCalc.SpareHeight, 2, MidpointRounding.ToEven), "m;"));
                // The total height is printed from its own property and is not added up here.
                // Because each figure is rounded separately, the printed total does not have to
                // equal the sum of the printed parts.
                AddBodyParagraph(document, String.Concat("- A altura total do filtro anaeróbio, é ", Math.Round(objCalc.TotalHeightOfAnaerobicFilter, 2, MidpointRounding.ToEven), "m;"));
                AddBodyParagraph(document, String.Concat("- Diâmetro do filtro igual a ", Math.Round(objCalc.FilterDiameter, 2, MidpointRounding.ToEven), "m;"));
                AddBodyParagraph(document, "- A perda de carga hidráulica a ser prevista entre o nível mínimo no tanque séptico e o nível máximo no filtro anaeróbio é de 0,10 m;");

                // Three cases follow. With a false bottom and FilterArea up to 3 there is a single
                // nozzle. With a false bottom and a larger area there are several nozzles. Without
                // a false bottom there are perforated pipes. Example: a FilterArea of 3.0 takes
                // the first case and 3.01 takes the second. If FalseBottom is neither USE nor
                // NOTUSE, nothing follows this heading line.
                AddBodyParagraph(document, "- Sistema de distribuição de esgoto no filtro anaeróbio será:");
                // The wording follows the same 3 m² per nozzle limit that NozzleNumber uses.
                if ((objCalc.FalseBottom == EnFalseBottom.USE) && (objCalc.FilterArea <= 3))
                {
                    AddBodyParagraph(document, "    - Distribuição através de um tubo vertical com bocal perpendiculares ao fundo plano, com uma distância do fundo de 0,30 m.  Ø 150 mm em PVC.");
                }
                else if ((objCalc.FalseBottom == EnFalseBottom.USE) && (objCalc.FilterArea > 3))
                {
                    AddBodyParagraph(document, "    - Distribuição através de tubos verticais com bocais perpendiculares ao fundo plano, com uma distância do fundo de 0,30 m (ver anexo B, figura B.5 da norma NBR 13969:1997); a área do fundo do filtro a ser abrangida por cada bocal de distribuição deve ser inferior a 3,0 m2; Ø 150 mm em PVC.");
                    // NozzleNumber is printed without rounding.
                    AddBodyParagraph(document, String.Concat("    - Este filtro possui a quantidade de ", objCalc.NozzleNumber, " bocais."));
                    AddBodyParagraph(document, "    - No caso de divisão de vazão entre os bocais de um mesmo reator, o dispositivo interno para divisão deve ser conforme representado no anexo B (figura B.8 a) da NBR 13969:1997;");
                    AddBodyParagraph(document, "    - No caso de se dividir a vazão entre os reatores distintos ou quando se quiser dividir a vazão externamente a um reator, o dispositivo deve ser feito conforme representado no anexo B (figura B.8 c) da NBR 13969:1997;");
                }
                else if (objCalc.FalseBottom == EnFalseBottom.NOTUSE)
                {
                    AddBodyParagraph(document, "    - Distribuição através de tubos perfurados (Ø 150 mm em PVC ou de concreto), instalados sobre o fundo inclinado do filtro com declividade de 1% em direção ao poço de drenagem.");
                }

                // A new converter instance is made in each section writer that needs one, and none
                // is shared across calls.
                var converter = new EnumNameConverter();
                // The groove type text comes from the enum's display name, not from a fixed
                // string.
                AddBodyParagraph(document, "- " + converter.Convert(objCalc.GrooveType,typeof(EnGrooveType), null, System.Globalization.CultureInfo.CurrentUICulture));

                //Sistema de drenagem
                if (objCalc.FalseBottom == EnFalseBottom.USE)
                {
                    AddBodyParagraph(document, String.Concat("- A quantidade de canaletas é igual a ", objCalc.GrooveNumber, ";"));
                }
                else
                {
                    AddBodyParagraph(document, String.Concat("- A quantidade de canaletas é igual a ", objCalc.GrooveNumber, ";"));
                }

                // Only the four listed materials produce a line. Any other value adds nothing,
                // because the switch has no default case.
                switch (objCalc.FilterMaterialEspecification)
                {
                    case EnFilterMaterialEspecification.GRAVEL4:
                        AddBodyParagraph(document, "- Especificações do material filtrante: brita nº4 com dimensões mais uniformes possíveis;");
                        break;
                    case EnFilterMaterialEspecification.GRAVEL5:
                        AddBodyParagraph(document, "- Especificações do material filtrante: brita nº5 com dimensões mais uniformes possíveis;");
                        break;
                    case EnFilterMaterialEspecification.PLASTIC_RINGS:
                        AddBodyParagraph(document, "- Especificações do material filtrante: peças de plástico em anéis;");
                        break;
                    case EnFilterMaterialEspecification.PLASTIC_STRUTURED:
                        AddBodyParagraph(document, "- Especificações do material filtrante: peças de plástico estruturados;");
                        break;
                }

                //Furos no fundo falso
                if (objCalc.FalseBottom == EnFalseBottom.USE)
                {
                    AddBodyParagraph(document, "- Furos no fundo falso:");
                    // Three decimals here, one more than most lines, so a diameter below a
                    // centimetre keeps its size: 0.004 m would become 0 at two decimals but stays
                    // 0.004 at three.
                    AddBodyParagraph(document, String.Concat("    - Diâmetro de cada furo = ", Math.Round(objCalc.HolesDiameter, 3, MidpointRounding.ToEven), "m"));
                    // HolesNumber is printed as it is, with no rounding and no closing semicolon.
                    AddBodyParagraph(document, String.Concat("    - Número total de furos = ", objCalc.HolesNumber));
                }
                else
                {
                    AddBodyParagraph(document, "- Diâmetro dos furos dos tubos perfurados: diâmetro de 1,0 cm com a variação admissível de mais ou menos 5%;");
                    AddBodyParagraph(document, "- Os furos devem estar distantes 0,20m um do outro e a disposição dos furos deve seguir conforme anexo B, figura B.4 da norma NBR 13969:1997.");
                }                
            }
            // This spacer is appended in both branches, so section 2 always ends with a blank line
            // before section 3.
            document.Blocks.Add(CreateBodyParagraph());
        }

        /// <summary>
        /// Each line is built from separate Runs for the label, the value and the rest of the text.
        /// The Runs share the paragraph's body font. Every line reads objCalc.GeometrySewage, and
        /// the third line also reads GeometrySewage.FirstOpening. The section ends without a blank
        /// line, and the next section supplies its own.
        /// </summary>
        private static void AddHighDimensions(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            var converter = new EnumNameConverter();

            Paragraph pHigh = CreateBodyParagraph();
            pHigh.Inlines.Add(new Run("Altura entre a chegada da tubulação (a partir do centro da tubulação) até o nível do terreno: "));
            // The working height is printed with four decimals, while the other heights use two.
            pHigh.Inlines.Add(new Run(String.Concat(Math.Round(objCalc.GeometrySewage.WorkingHeight, 4, MidpointRounding.ToEven), "m;")));
            document.Blocks.Add(pHigh);

            Paragraph pHigh2 = CreateBodyParagraph();
            // The label has no trailing space, so the height value is printed directly after the
            // colon.
            pHigh2.Inlines.Add(new Run("Altura total do tanque (fundo até a tampa de inspeção):"));
            pHigh2.Inlines.Add(new Run(String.Concat(Math.Round(objCalc.GeometrySewage.TotalHeight, 2, MidpointRounding.ToEven), "m;")));
            document.Blocks.Add(pHigh2);

            Paragraph pDist = CreateBodyParagraph();
            pDist.Inlines.Add(new Run("Distância entre o nível do líquido e a face inferior do tampão de fechamento: "));
            // String.Concat with a single argument returns that value's string form, formatted
            // with the current culture. The unit follows in the next Run.
            pDist.Inlines.Add(new Run(String.Concat(Math.Round(objCalc.GeometrySewage.FirstOpening.Distance, 2, MidpointRounding.ToEven))));
            pDist.Inlines.Add(new Run("m. Como é maior que 0,5m está OK!"));
            document.Blocks.Add(pDist);

            Paragraph pOpen = CreateBodyParagraph();
            pOpen.Inlines.Add(new Run("Abertura de inspeção: O tanque "));
            // Concatenating with "" turns the converter's object result into a string, and a null
            // result becomes empty text. The other call sites use "as string" or + concatenation
            // instead.
            pOpen.Inlines.Add(new Run("" + converter.Convert(objCalc.GeometrySewage.GeoType, typeof(GeometryType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            pOpen.Inlines.Add(new Run(" terá "));
            // A count of 1 gets singular wording, and any other count is printed as a number with
            // the plural.
            if (objCalc.GeometrySewage.NumberOfOpening == 1)
                pOpen.Inlines.Add(new Run("uma única abertura"));
            else
                pOpen.Inlines.Add(new Run(objCalc.GeometrySewage.NumberOfOpening + " aberturas"));
            // These two Runs complete the sentence started above and are fixed text.
            pOpen.Inlines.Add(new Run(" ou executados com lajes removíveis"));
            pOpen.Inlines.Add(new Run(" em segmentos, sendo que, as peças removíveis que as substituam tenham área igual ou inferior a 0.50m2;"));
            document.Blocks.Add(pOpen);

            // The three minimum horizontal distances that follow are fixed values, each in its own
            // paragraph.
            Paragraph p1 = CreateBodyParagraph();
            p1.Inlines.Add(new Run("Os tanques sépticos devem observar as seguintes distâncias horizontais mínimas que são computadas a partir da face externa mais próxima aos elementos considerados:"));
            document.Blocks.Add(p1);

            Paragraph p2 = CreateBodyParagraph();
            p2.Inlines.Add(new Run("    - 1,50 m de construções, limites de terreno, sumidouros, valas de infiltração e ramal predial de água;"));
            document.Blocks.Add(p2);

            Paragraph p3 = CreateBodyParagraph();
            p3.Inlines.Add(new Run("    - 3,0 m de árvores e de qualquer ponto de rede pública de abastecimento de água;"));
            document.Blocks.Add(p3);

            Paragraph p4 = CreateBodyParagraph();
            p4.Inlines.Add(new Run("    - 15,0 m de poços freáticos e de corpos de água de qualquer natureza."));
            // No blank paragraph follows this last line. AddComplementarTreatment starts with one
            // instead.
            document.Blocks.Add(p4);
        }

        /// <summary>
        /// Runs only for a tank built as a series of chambers. It prints the opening area, minimum
        /// height g, count n, fixed distance e, height d and width f, all from GeometrySewage.
        /// Area, d and f use four decimals, g uses two, and n is printed as it is.
        /// </summary>
        private static void AddOpeningDimensions(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            Paragraph p = CreateBodyParagraph();
            p.Inlines.Add(new Run("Dimensão das aberturas das câmaras:"));
            document.Blocks.Add(p);

            Paragraph p2 = CreateBodyParagraph();
            p2.Inlines.Add(new Run("    - Área da abertura das câmaras: "));
            // The unit is written as "m2" here, while other sections print "m²".
            p2.Inlines.Add(new Run(String.Concat(Math.Round(objCalc.GeometrySewage.Area, 4, MidpointRounding.ToEven), "m2;")));
            document.Blocks.Add(p2);

            Paragraph p3 = CreateBodyParagraph();
            p3.Inlines.Add(new Run("    - Distância vertical mínima da extremidade inferior da abertura à soleira do tanque (g): "));
            p3.Inlines.Add(new Run(String.Concat(Math.Round(objCalc.GeometrySewage.MinimalVerticalDistanceOfOpeningBetweenChambers, 2, MidpointRounding.ToEven), "m;")));
            document.Blocks.Add(p3);

            Paragraph p4 = CreateBodyParagraph();
            p4.Inlines.Add(new Run(string.Concat("    - Quantidade de aberturas (n): ", objCalc.GeometrySewage.NumberOfOpening, ";")));
            document.Blocks.Add(p4);

            Paragraph p5 = CreateBodyParagraph();
            // Distance e is fixed at 0,30m in the text and is not read from the geometry.
            p5.Inlines.Add(new Run("    - Distância vertical mínima da extremidade ou geratriz superior da abertura ao nível do líquido (e): " + "0,30m;"));
            document.Blocks.Add(p5);

            Paragraph p8 = CreateBodyParagraph();
            p8.Inlines.Add(new Run("    - Altura da abertura (d): "));
            // ToString on the rounded double uses the current culture, the same formatting that
            // String.Concat gives the other values.
            p8.Inlines.Add(new Run(Math.Round(objCalc.GeometrySewage.IntakeTube, 4, MidpointRounding.ToEven).ToString()));
            p8.Inlines.Add(new Run("m;"));
            document.Blocks.Add(p8);

            Paragraph p9 = CreateBodyParagraph();
            p9.Inlines.Add(new Run("    - Largura de abertura (f): "));
            p9.Inlines.Add(new Run(Math.Round(objCalc.GeometrySewage.OpeningWidth, 4, MidpointRounding.ToEven).ToString()));
            p9.Inlines.Add(new Run("m;"));
            document.Blocks.Add(p9);            
            // The width paragraph and then a blank spacer, which ends the openings block before
            // the heights section.
            document.Blocks.Add(CreateBodyParagraph());
        }

        /// <summary>
        /// Section 2.1 gets its heading from the SepticTankType display name and is built by hand
        /// with a spacer. It then prints the cleaning interval, the useful volume and the tank
        /// shape, followed by the dimensions of that shape. a, b and the inlet pipe are printed for
        /// every shape. The last line gives the chambers and their volumes, chosen by the tank
        /// type.
        /// </summary>
        private static void AddTreatmentData(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            var converter = new EnumNameConverter();

            Paragraph p2 = CreateSubTitleParagraph();
            p2.Inlines.Add(new Run("2.1 " + converter.Convert(objCalc.SepticTankType, typeof(SepticTankType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            document.Blocks.Add(p2);
            document.Blocks.Add(CreateBodyParagraph());

            Paragraph p3 = CreateBodyParagraph();
            p3.Inlines.Add(new Run("Seguem os dados: "));
            document.Blocks.Add(p3);

            Paragraph p4 = CreateBodyParagraph();
            // The interval is joined to the text by + concatenation, so it prints in its default
            // string form.
            p4.Inlines.Add(new Run("- A cada " + objCalc.CleaningInterval));
            // A one-year interval reads "ano", and every other value reads "anos". The clamped
            // value is used, so the text always shows 1 to 5.
            if (objCalc.CleaningInterval == 1)
                p4.Inlines.Add(new Run(" ano "));
            else
                p4.Inlines.Add(new Run(" anos "));
            p4.Inlines.Add(new Run("o tanque séptico deverá receber limpezas e manutenções preventivas"));
            document.Blocks.Add(p4);

            Paragraph p5 = CreateBodyParagraph();
            // UsefulTotalVolume is printed in litres with two decimals, and the same value drives
            // the chamber volumes below.
            p5.Inlines.Add(new Run("- Volume útil do tanque séptico: " + Math.Round(objCalc.UsefulTotalVolume, 2, MidpointRounding.ToEven) + " litros"));
            document.Blocks.Add(p5);

            Paragraph p6 = CreateBodyParagraph();
            p6.Inlines.Add(new Run("- O tanque terá formato " + converter.Convert(objCalc.GeometrySewage.GeoType, typeof(GeometryType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            document.Blocks.Add(p6);

            // The shape-specific fields are printed only when the geometry object is of the class
            // matching its GeoType. Otherwise this block is skipped without error.
            if (objCalc.GeometrySewage.GeoType == GeometryType.CYLINDRICAL)
            {
                // "as" gives null when GeometrySewage is of another class, and the null check then
                // skips the cylinder lines.
                var sc = objCalc.GeometrySewage as SepticTankCylindricalGeometry;

                if (sc != null)
                {
                    Paragraph p9 = CreateBodyParagraph();
                    p9.Inlines.Add(new Run("- Diâmetro interno: " + Math.Round(sc.Diameter, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p9);

                    Paragraph p10 = CreateBodyParagraph();
                    p10.Inlines.Add(new Run("- Altura total: " + Math.Round(sc.TotalHeight, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p10);

                    Paragraph p11 = CreateBodyParagraph();
                    p11.Inlines.Add(new Run("- Altura útil (h): " + Math.Round(sc.WorkingHeight, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p11);
                }
            }
            else if (objCalc.GeometrySewage.GeoType == GeometryType.PRISMATIC)
            {
                // Same pattern for the prismatic shape, which prints width and length instead of
                // diameter.
                var sc = objCalc.GeometrySewage as SepticTankPrismaticGeometry;

                if (sc != null)
                {
                    Paragraph p9 = CreateBodyParagraph();
                    p9.Inlines.Add(new Run("- Largura: " + Math.Round(sc.Width, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p9);

                    Paragraph p12 = CreateBodyParagraph();
                    p12.Inlines.Add(new Run("- Comprimento: " + Math.Round(sc.Length, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p12);

                    Paragraph p13 = CreateBodyParagraph();
                    p13.Inlines.Add(new Run("- Altura total: " + Math.Round(sc.TotalHeight, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p13);

                    Paragraph p14 = CreateBodyParagraph();
                    p14.Inlines.Add(new Run("- Altura útil (h): " + Math.Round(sc.WorkingHeight, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p14);
                }
            }

            // These lines sit outside the shape checks, so a, b and the inlet pipe diameter are
            // printed for every geometry. No unit is added after them.
            Paragraph p15 = CreateBodyParagraph();
            p15.Inlines.Add(new Run("- a: " + Math.Round(objCalc.GeometrySewage.MeasureA, 2, MidpointRounding.ToEven)));
            document.Blocks.Add(p15);

            Paragraph p16 = CreateBodyParagraph();
            p16.Inlines.Add(new Run("- b: " + Math.Round(objCalc.GeometrySewage.MeasureB, 2, MidpointRounding.ToEven)));
            document.Blocks.Add(p16);

            Paragraph p17 = CreateBodyParagraph();
            p17.Inlines.Add(new Run("- Diametro do tubo de chegada: " + Math.Round(objCalc.GeometrySewage.IntakeTube, 2, MidpointRounding.ToEven)));
            document.Blocks.Add(p17);

            document.Blocks.Add(CreateBodyParagraph());

            Paragraph p18 = CreateBodyParagraph();
            // This paragraph is built up across the branches below. It always starts with the tank
            // shape name. If SepticTankType is neither of the two tested values, it ends right
            // after the shape name.
            p18.Inlines.Add(new Run("- Número e volume das câmaras: Tanque "));
            p18.Inlines.Add(new Run(converter.Convert(objCalc.GeometrySewage.GeoType, typeof(GeometryType), null, System.Globalization.CultureInfo.CurrentUICulture) as string));

            if (SepticTankType.SERIES_OF_CHAMBERS == objCalc.SepticTankType)
            {
                // The inlet chamber gets half the useful volume and the other two chambers a
                // quarter each, so the three together add up to the whole volume. Example: 1825 l
                // gives 912.5 l and 456.25 l.
                Double dFstChamberVolume = Math.Round((objCalc.UsefulTotalVolume / 2), 2, MidpointRounding.ToEven);
                // Example: a useful volume of 1000 l gives 500 l for the inlet chamber and 250 l
                // for each of the other two. Rounding again when printing changes nothing, because
                // the values already have two decimals.
                Double dSndChamberVolume = Math.Round((objCalc.UsefulTotalVolume / 4), 2, MidpointRounding.ToEven);

                // The chamber count printed here comes from GeometrySewage.NumberOfChambers and is
                // not used in the volume split above.
                p18.Inlines.Add(new Run(" com " + objCalc.GeometrySewage.NumberOfChambers + " "));
                p18.Inlines.Add(new Run(converter.Convert(objCalc.SepticTankType, typeof(SepticTankType), null, System.Globalization.CultureInfo.CurrentUICulture) as string));
                p18.Inlines.Add(new Run(", com os seguintes volumes: câmara de entrada = "));
                p18.Inlines.Add(new Run(Math.Round(dFstChamberVolume, 2, MidpointRounding.ToEven) + "l; câmaras intermediária e de saída = "));
                p18.Inlines.Add(new Run(Math.Round(dSndChamberVolume, 2, MidpointRounding.ToEven) + "l cada."));
            }
            else if (objCalc.SepticTankType == SepticTankType.SINGLE_CHAMBER)
            {
                p18.Inlines.Add(new Run(" de "));
                p18.Inlines.Add(new Run(converter.Convert(objCalc.SepticTankType, typeof(SepticTankType), null, System.Globalization.CultureInfo.CurrentUICulture) as string));
                p18.Inlines.Add(new Run(" com volume de "));
                // A single chamber is printed with the whole useful volume, rounded to two
                // decimals.
                p18.Inlines.Add(new Run(Math.Round(objCalc.UsefulTotalVolume, 2, MidpointRounding.ToEven) + "l."));
            }
            document.Blocks.Add(p18);
            document.Blocks.Add(CreateBodyParagraph());
        }

        /// <summary>
        /// Section 2 heading, built by hand with a spacer, followed by one list line each for the
        /// treatment unit, the complementary unit (or a sentence saying there is none) and the
        /// final disposal unit. All names come from the enum display names.
        /// </summary>
        private static void AddTreatmentSystem(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            var converter = new EnumNameConverter();

            Paragraph p = CreateTitleParagraph();
            p.Inlines.Add(new Run("2 SISTEMA DE TRATAMENTO"));
            document.Blocks.Add(p);
            document.Blocks.Add(CreateBodyParagraph());

            Paragraph p1 = CreateBodyParagraph();
            p1.Inlines.Add(new Run("A solução coletiva para tratamento e destinação final dos esgotos será compor por:"));
            document.Blocks.Add(p1);

            Paragraph p2 = CreateBodyParagraph();
            p2.Inlines.Add(new Run("- Unidade de tratamento: " + converter.Convert(objCalc.SepticTankType, typeof(SepticTankType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            document.Blocks.Add(p2);

            // The complementary unit line appears only when ComplementOfTreatment is not
            // NO_COMPLEMENT. Otherwise a fixed sentence says that no complementary unit is needed.
            if (objCalc.ComplementOfTreatment != ComplementOfTreatment.NO_COMPLEMENT)
            {
                Paragraph pb = CreateBodyParagraph();
                pb.Inlines.Add(new Run("- Unidade complementar: " + converter.Convert(objCalc.ComplementOfTreatment, typeof(ComplementOfTreatment), null, System.Globalization.CultureInfo.CurrentUICulture)));
                document.Blocks.Add(pb);
            }
            else
            {
                Paragraph pb = CreateBodyParagraph();
                pb.Inlines.Add(new Run("- Não será necessária uma unidade complementar de tratamento"));
                document.Blocks.Add(pb);
            }

            Paragraph pa = CreateBodyParagraph();
            pa.Inlines.Add(new Run("- Unidade de destinação final do efluente: " + converter.Convert(objCalc.SewageDisposalType, typeof(SewageDisposalType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            document.Blocks.Add(pa);

            // Rounding happens after scaling to a percentage, so two decimals of the percentage
            // are kept: 0.65437 prints 65.44%.
            Paragraph p3 = CreateBodyParagraph();
            // Efficiency is printed as a percentage. Example: 0.65 prints 65%.
            p3.Inlines.Add(new Run("Eficiência na remoção de DBO é de " + Math.Round(objCalc.Efficiency * 100, 2, MidpointRounding.ToEven) + "%. Como é maior que 60% está Ok."));
            document.Blocks.Add(p3);
            document.Blocks.Add(CreateBodyParagraph());            
        }

        /// <summary>
        /// Section 1 lists the number of persons, the effluent contribution and the average
        /// temperature. Each value is joined with + and printed in its default string form, and
        /// EvictionsContribution must be non-null for the second line.
        /// </summary>
        private static void AddProjectData(this SewageDisposalCalc objCalc, FlowDocument document)
        {
            Paragraph p = CreateTitleParagraph();
            p.Inlines.Add(new Run("1 DADOS DO PROJETO"));
            document.Blocks.Add(p);
            document.Blocks.Add(CreateBodyParagraph());

            Paragraph p1 = CreateBodyParagraph();
            p1.Inlines.Add(new Run("- Número de pessoas: " + objCalc.NumberOfPersons));
            document.Blocks.Add(p1);

            Paragraph p2 = CreateBodyParagraph();
            p2.Inlines.Add(new Run("- Contribuição de despejos: " + objCalc.EvictionsContribution.C));
            document.Blocks.Add(p2);

            Paragraph p3 = CreateBodyParagraph();
            // The temperature is followed by "°C", with no space before the unit.
            p3.Inlines.Add(new Run("- Faixas de temperatura média ambiente (do mês mais frio, em graus Celsius): " + objCalc.AverageTemperature + "°C"));
            document.Blocks.Add(p3);            
            document.Blocks.Add(CreateBodyParagraph());
        }

        private static void AddTitle(this SewageDisposalCalc objCalc, Boolean bJustifyTitle, FlowDocument document)
        {
            // Built from the title factory, so it has the title font, size and bold weight before
            // its alignment is set.
            Paragraph p = CreateTitleParagraph();

            if(bJustifyTitle)
            {
                // Overrides the alignment set by CreateTitleParagraph, so that only the main title
                // can be centred.
                p.TextAlignment = TextAlignment.Justify;
            }
            else
            {
                // With bJustifyTitle false the main title is centred. With true it keeps the
                // justified alignment the factory already set.
                p.TextAlignment = TextAlignment.Center;
            }

            p.Inlines.Add(new Run("MEMÓRIA DE CÁCULO DE SOLUÇÕES COLETIVAS PARA TRATAMENTO E DESTINAÇÃO FINAL DOS ESGOTOS"));
            document.Blocks.Add(p);
            // Blank line between the main title and the section 1 heading.
            document.Blocks.Add(CreateBodyParagraph());
        }
        #endregion
    }
}
