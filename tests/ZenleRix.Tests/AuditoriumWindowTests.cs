/*
 * Tests the auditorium code that runs without WPF: the seat calculator, the binary tree with its
 * level-aware insertion, the XML catalogue reader and the drawing preview control. The calculator
 * tests build seat models from widths and check seat counts and order. The tree test inserts
 * level-tagged nodes and checks where each lands. The catalogue test writes a file and reads it
 * under a comma-decimal culture. The preview test draws a line into a panel and follows the
 * panel's size.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DatabasePreview.PreviewControl;
using Xunit;
using ZenleRix.Auditorium.CalculadorAuditorio;
using ZenleRix.Auditorium.Model;

namespace ZenleRix.Tests
{
    /// <summary>
    /// The auditorium dialog's logic (OFCAudDlgView) and its windows hold WPF types, which Mono cannot load;
    /// what runs here is the optimiser as the dialog calls it (main model first, priority rule on, the
    /// ordering its two priority lists pick), the drawing preview beneath the windows and the reader of
    /// the libraries' auditorium catalogues.
    /// </summary>
    public class AuditoriumWindowTests
    {
        /// <summary>
        /// Builds one ModeloAssento per width, in the given order.
        /// </summary>
        private static List<ModeloAssento> Models(params double[] arrWidths)
        {
            return arrWidths.Select(dWidth => new ModeloAssento(dWidth)).ToList();
        }

        [Fact]
        public void PriorityRuleGivesTheMainModelAtLeastAsManySeatsAsTheNext()
        {
            // A 5.0 row filled exactly by 0.5 and 0.7 seats allows only 10+0 or 3+5. Without the
            // priority rule the 0.5 model gets fewer seats than the 0.7. With the rule and full
            // occupancy, the only fill where the first model has at least as many seats is ten 0.5
            // seats.
            CalculadoraAuditorio objFree = new CalculadoraAuditorio(5.0, CalculadoraAuditorio.TipoOrdenacao.MAIORES_CENTRO, Models(0.5, 0.7), false);
            CalculadoraAuditorio objPriority = new CalculadoraAuditorio(5.0, CalculadoraAuditorio.TipoOrdenacao.MAIORES_CENTRO, Models(0.5, 0.7), true);

            objFree.calcular();
            objPriority.calcular();

            Assert.True(objFree.Quantidades[0] < objFree.Quantidades[1]);
            Assert.True(objPriority.Quantidades[0] >= objPriority.Quantidades[1]);
            Assert.Equal(5.0, objPriority.EspacoOcupado, 6);
            Assert.Equal(objPriority.Quantidades.Sum(), objPriority.numAssentos());
        }

        [Fact]
        public void LargerSeatsGoToTheCentreOrToTheEndsOfTheRow()
        {
            // The main model is now 0.7. The counts {5, 3} fill the row exactly: 5×0.7 + 3×0.5 =
            // 3.5 + 1.5 = 5.0, which makes eight seats.
            CalculadoraAuditorio objCentre = new CalculadoraAuditorio(5.0, CalculadoraAuditorio.TipoOrdenacao.MAIORES_CENTRO, Models(0.7, 0.5), true);
            CalculadoraAuditorio objEnds = new CalculadoraAuditorio(5.0, CalculadoraAuditorio.TipoOrdenacao.MAIORES_PONTA, Models(0.7, 0.5), true);
            CalculadoraAuditorio objSmallerCentre = new CalculadoraAuditorio(5.0, CalculadoraAuditorio.TipoOrdenacao.MENORES_CENTRO, Models(0.7, 0.5), true);

            objCentre.calcular();
            objEnds.calcular();
            objSmallerCentre.calcular();

            List<double> lstCentre = objCentre.ModelosOrdenados.Select(objModel => objModel.Largura).ToList();
            List<double> lstEnds = objEnds.ModelosOrdenados.Select(objModel => objModel.Largura).ToList();
            Assert.Equal(new[] { 5, 3 }, objCentre.Quantidades);
            Assert.Equal(new[] { 0.5, 0.5 }, new[] { lstCentre.First(), lstCentre.Last() });
            // With eight seats, Count / 2 is index 4, the middle position checked for the larger
            // or smaller width.
            Assert.Equal(0.7, lstCentre[lstCentre.Count / 2]);
            Assert.Equal(new[] { 0.7, 0.7 }, new[] { lstEnds.First(), lstEnds.Last() });
            Assert.Equal(0.5, lstEnds[lstEnds.Count / 2]);
            // MENORES_CENTRO is expected to give exactly the same width sequence as MAIORES_PONTA.
            Assert.Equal(lstEnds, objSmallerCentre.ModelosOrdenados.Select(objModel => objModel.Largura));
        }

        /// <summary>
        /// Content ordered by value, lower to the left; a content of a lower level goes above.
        /// </summary>
        private class ConteudoNivel : IConteudoNodo
        {
            public int Nivel;
            public int Valor;

            /// <summary>
            /// Compares the given content against this one. A lower level in the argument puts it
            /// above (ACIMA); otherwise a value less than or equal to this one goes left, so equal
            /// values also go left.
            /// </summary>
            public ComparacaoConteudoNodo comparar(IConteudoNodo iConteudo)
            {
                ConteudoNivel oConteudo = (ConteudoNivel)iConteudo;
                if (oConteudo.Nivel < Nivel)
                {
                    return ComparacaoConteudoNodo.ACIMA;
                }
                return oConteudo.Valor <= Valor ? ComparacaoConteudoNodo.ESQUERDA : ComparacaoConteudoNodo.DIREITA;
            }
        }

        /// <summary>
        /// Wraps a ConteudoNivel of the given level and value in a new Nodo.
        /// </summary>
        private static Nodo NovoNodo(int iNivel, int iValor)
        {
            return new Nodo(null) { Conteudo = new ConteudoNivel { Nivel = iNivel, Valor = iValor } };
        }

        [Fact]
        public void ANodeInsertedAboveAnotherKeepsItAndItsChildrenBelowIt()
        {
            // Read as each resident node comparing the incoming one, this is what happens. Child
            // (level 2, value 5) and grandchild (level 3, value 2) both go left down the chain.
            // The new node (level 1, value 6) goes left of the root, then comes out ACIMA against
            // the child, so it takes the child's place and keeps it as its left child.
            Nodo oRaiz = NovoNodo(0, 10), oFilho = NovoNodo(2, 5), oNeto = NovoNodo(3, 2), oNovo = NovoNodo(1, 6);
            ArvoreBinaria oArvore = new ArvoreBinaria(oRaiz);
            oArvore.inserir(oFilho);
            oArvore.inserir(oNeto);

            oArvore.inserir(oNovo);

            Assert.Same(oNovo, oRaiz.NodoEsquerda);
            Assert.Same(oFilho, oNovo.NodoEsquerda);
            Assert.Same(oNeto, oFilho.NodoEsquerda);
            // Four nodes after the rotation shows that the moved subtree was not lost.
            Assert.Equal(4, oArvore.numeroNodos());
        }

        /// <summary>
        /// A library's catalogue (Auditorium.pelrenor) as the service reads it at the start: its numbers
        /// written with a dot, read where the culture's decimal separator is the comma, and elements
        /// written with a closing tag.
        /// </summary>
        [Fact]
        public void CatalogueKeepsItsSizesInACommaCultureAndReadsElementsWithAClosingTag()
        {
            // Position values use ',' between coordinates and '.' as the decimal mark, so reading
            // them under pt-BR checks that the comma is not taken as a decimal separator.
            string sFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(sFile, "<autor number=\"A1\" name=\"Author\"><blocks>" +
                "<block pn=\"CH-1\" position=\"0,0.45,0\" width=\"0.5\"></block><block pn=\"ARM\" position=\"0,0,0\" width=\"0.05\"></block></blocks>" +
                "<accessories><accessory number=\"AC1\" name=\"Arm\" left_block=\"ARM\" central_block=\"ARM\" right_block=\"ARM\"></accessory></accessories>" +
                "<library number=\"L1\" name=\"Hall\" arc_min_lenght=\"2.5\"><models><model name=\"M1\" depth=\"0.6\" width=\"0.55\" chair_block=\"CH-1\">" +
                "<accessory number=\"AC1\"></accessory></model></models></library></autor>");
            // The thread culture is saved and restored in the finally block so pt-BR does not
            // carry over into later tests on the same thread.
            CultureInfo objCulture = Thread.CurrentThread.CurrentCulture;
            ObservableCollection<OFCAudAutor> lstAuthors = new ObservableCollection<OFCAudAutor>();
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
                // The reader type is found by name in the assembly that holds OFCAudModel, and its
                // public static Read is invoked. Read takes the file path and fills the given
                // author collection.
                typeof(OFCAudModel).Assembly.GetType("ZenleRix.Auditorium.Parser.BRAVAFENAudXMLReader")
                    .GetMethod("Read", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { sFile, lstAuthors });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = objCulture;
                File.Delete(sFile);
            }

            // Single also asserts that exactly one author, one library and one model were read.
            OFCAudLibrary objLibrary = lstAuthors.Single().ListLibrary.Single();
            OFCAudModel objModel = objLibrary.ListModels.Single();
            // ArcMin comes from the attribute spelled arc_min_lenght in the catalogue.
            Assert.Equal(2.5, objLibrary.ArcMin);
            Assert.Equal(new[] { 0.6, 0.55 }, new[] { objModel.Depth, objModel.ModelWidth });
            // The model's chair_block "CH-1" is resolved to its block element, which supplies the
            // position and width.
            Assert.Equal(new Point3d(0, 0.45, 0), objModel.ChairBlock.PtPosition);
            Assert.Equal(0.5, objModel.ChairBlock.Width);
            Assert.Equal("AC1", objModel.ListAcessories.Single().Number);
        }

        [Fact]
        public void PreviewPaintsTheDrawingIntoItsPanelAtThePanelsSize()
        {
            CadHost.Run("");
            Database objDb = new Database();
            // Adds one line to model space so the preview has something to draw; the Commit is
            // needed, or the transaction discards the line when it is disposed.
            using (Transaction objTrans = objDb.TransactionManager.StartTransaction())
            {
                BlockTable objBlocks = (BlockTable)objTrans.GetObject(objDb.BlockTableId, OpenMode.ForRead);
                BlockTableRecord objSpace = (BlockTableRecord)objTrans.GetObject(objBlocks[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                Line objLine = new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0));
                objSpace.AppendEntity(objLine);
                objTrans.AddNewlyCreatedDBObject(objLine, true);
                objTrans.Commit();
            }

            using (Panel objPanel = new Panel { Size = new System.Drawing.Size(120, 80) })
            {
                DbPreviewCtrl objPreview = new DbPreviewCtrl();
                // Init binds the control to the panel; refreshView then draws the database into
                // the panel's BackgroundImage at the panel's size.
                objPreview.Init(objPanel);
                objPreview.pDB = objDb;
                objPreview.refreshView();
                Assert.Equal(new System.Drawing.Size(120, 80), objPanel.BackgroundImage.Size);

                // Resizing the panel redraws the image at the new size without another refreshView
                // call.
                objPanel.Size = new System.Drawing.Size(200, 100);
                Assert.Equal(new System.Drawing.Size(200, 100), objPanel.BackgroundImage.Size);

                // After Dispose, pView is null and resizing no longer redraws, so the image stays
                // at 200×100.
                objPreview.Dispose();
                Assert.Null(objPreview.pView);
                objPanel.Size = new System.Drawing.Size(50, 50);
                Assert.Equal(new System.Drawing.Size(200, 100), objPanel.BackgroundImage.Size);
            }
        }
    }
}
