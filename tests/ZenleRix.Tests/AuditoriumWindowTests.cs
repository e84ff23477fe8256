using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DatabasePreview.PreviewControl;
using Xunit;
using ZenleRix.Auditorium.CalculadorAuditorio;

namespace ZenleRix.Tests
{
    /// <summary>
    /// The auditorium dialog's logic (OFCAudDlgView) and its windows hold WPF types, which Mono cannot load;
    /// what runs here is the optimiser as the dialog calls it (main model first, priority rule on, the
    /// ordering its two priority lists pick) and the drawing preview beneath the windows.
    /// </summary>
    public class AuditoriumWindowTests
    {
        private static List<ModeloAssento> Models(params double[] arrWidths)
        {
            return arrWidths.Select(dWidth => new ModeloAssento(dWidth)).ToList();
        }

        [Fact]
        public void PriorityRuleGivesTheMainModelAtLeastAsManySeatsAsTheNext()
        {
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
            Assert.Equal(0.7, lstCentre[lstCentre.Count / 2]);
            Assert.Equal(new[] { 0.7, 0.7 }, new[] { lstEnds.First(), lstEnds.Last() });
            Assert.Equal(0.5, lstEnds[lstEnds.Count / 2]);
            Assert.Equal(lstEnds, objSmallerCentre.ModelosOrdenados.Select(objModel => objModel.Largura));
        }

        [Fact]
        public void PreviewPaintsTheDrawingIntoItsPanelAtThePanelsSize()
        {
            CadHost.Run("");
            Database objDb = new Database();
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
                objPreview.Init(objPanel);
                objPreview.pDB = objDb;
                objPreview.refreshView();
                Assert.Equal(new System.Drawing.Size(120, 80), objPanel.BackgroundImage.Size);

                objPanel.Size = new System.Drawing.Size(200, 100);
                Assert.Equal(new System.Drawing.Size(200, 100), objPanel.BackgroundImage.Size);

                objPreview.Dispose();
                Assert.Null(objPreview.pView);
                objPanel.Size = new System.Drawing.Size(50, 50);
                Assert.Equal(new System.Drawing.Size(200, 100), objPanel.BackgroundImage.Size);
            }
        }
    }
}
