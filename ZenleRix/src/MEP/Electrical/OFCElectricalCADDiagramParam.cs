using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using ZenleRix.AutoCAD;
using ZenleRix.Layers;

namespace ZenleRix.MEP.Electrical
{
    // Cette classe contient les paramètres du calquage d'un dessin de type 'Diagramme unifilaire'
    public class OFCElectricalCADDiagramParam
    {
        /// <summary>
        /// Shared by every instance; each constructor call clears and refills it, so the last one
        /// built defines the layer ids.
        /// </summary>
        public static Dictionary<string, IntPtr> lstLayers = new Dictionary<string, IntPtr>();

        #region Champs 
        public ObjectId idTxt1 = ObjectId.Null, idTxt2 = ObjectId.Null, idTbl1 = ObjectId.Null, idTbl2 = ObjectId.Null;

        // Types
        public double iTextHeight, iTextHeightHeader; // Hauteur du texte pour les diagrammes unifilaires
        public double dHeaderRowHeight, dRowHeight, dSpaceRowHeight;

        // Dimensions
        public double dCellMargin; // Marges des tableaux
        public double dColWidth0, dColWidth1, dColWidth2, dColWidth3, dColWidth4, dColWidth5; // Largeur des colonnes (du tableau)
        public double dFirstLine, dSecondLine; // Premiere ligne du schéma, utilisé pour la longeur entre le départ jusqu'à la courbe, seconde ligne entre la courbe et le DR
        public double dFirstLineDS, dSecondLineDS;
        public double dBusPointRadius, dArcPointsRadius, dBreakerRadius;
        public double dBusWidth, dGroundNeutralLineWidth;

        #endregion

        #region Constructeurs
        /// <summary>
        /// Sizes must be scaled before the table styles are created, because dCellMargin is passed
        /// to them already scaled.
        /// </summary>
        public OFCElectricalCADDiagramParam(double dScale)
        {
            SetDefaultsWithScale(dScale);
            CreateElectricalDiagramLayers();
            // A text height of 0 lets each text set its own height.
            idTxt1 = OFCAcadDrawingUtils.CreateTextStyle("OFC_ELECTRICAL_DIAGRAM", 0, "Arial");
            idTbl1 = OFCAcadDrawingUtils.CreateTableStyleRecord("OFC_ELECTRICAL_DIAGRAM", idTxt1, dCellMargin);
            idTxt2 = OFCAcadDrawingUtils.CreateTextStyle("OFC_ELECTRICAL_PANEL_TABLE", 0, "Arial");
            idTbl2 = OFCAcadDrawingUtils.CreateTableStyleRecord("OFC_ELECTRICAL_PANEL_TABLE", idTxt2, dCellMargin);
        }

        #endregion

        #region Fonctions

        public void SetDefaults()
        {
            // Default values for the scale 1:100
            iTextHeight = 0.42; // Hauteur des textes
            iTextHeightHeader = 0.6;

            /// Row heights (Hauteur des rangées)
            dHeaderRowHeight = 2.4; // Hauteur de rangée (Header - Tabletop)
            dRowHeight = 1.50; // Hauteur de rangée (normal)
            dSpaceRowHeight = 0.6; // Hauteur de separation (entre resultat bus et resultats panel switch)

            /// Margin (Marges du tableau)
            dCellMargin = 0.18; // Marges dans les cellules du tableau. Utilisé 4 fois en total

            // Width of the several columns of the table (Largeur de chaque rangées dans le tableau, en partant de gauche)
            dColWidth0 = 6;
            dColWidth1 = 6;
            dColWidth2 = 6;
            dColWidth3 = 6;
            dColWidth4 = 6;
            dColWidth5 = 12;

            // Première ligne du schéma, lignes entre le départ jusqu'à la courbe
            dFirstLine = 6;
            dSecondLine = 3; // Et la deuxième, optionelle, entre la courbe et le DR
            dFirstLineDS = 12;
            dSecondLineDS = 24; // Valeurs par défaut si DS choisi

            dBusPointRadius = 0.24; // Points entre les rangées sur le schéma unifilaire
            dArcPointsRadius = 0.12; // Les deux points pour les arcs (Circuits)
            dBreakerRadius = 0.75; // Et le petit arc, principal 
            dBusWidth = 0.72; // Bus 
            dGroundNeutralLineWidth = 0.21; // Ligne de terre et neutre 
        }

        /// <summary>
        /// Always resets to the 1:100 defaults first, so calling it twice does not compound the
        /// scale; e.g. dS = 2 gives dRowHeight 3.0 and dColWidth5 24.
        /// </summary>
        public void SetDefaultsWithScale(double dS)
        {
            SetDefaults();

            // Every size is multiplied by the same factor, so proportions between them are kept; a
            // zero scale collapses everything to 0.
            iTextHeight *= dS;
            iTextHeightHeader *= dS;

            dHeaderRowHeight *= dS;
            dRowHeight *= dS;
            dSpaceRowHeight *= dS;

            dCellMargin *= dS;

            dColWidth0 *= dS;
            dColWidth1 *= dS;
            dColWidth2 *= dS;
            dColWidth3 *= dS;
            dColWidth4 *= dS;
            dColWidth5 *= dS;

            dFirstLine *= dS;
            dSecondLine *= dS;
            dFirstLineDS *= dS;
            dSecondLineDS *= dS;


            dBusPointRadius *= dS;
            dArcPointsRadius *= dS;
            dBreakerRadius *= dS;
            dBusWidth *= dS;
            dGroundNeutralLineWidth *= dS;
        }

        /// <summary>
        /// At scale 1: (0.75 + 0.12) * 2 = 1.74.
        /// </summary>
        public double DRSize
        {
            get { return (dBreakerRadius + dArcPointsRadius) * 2; }
        }

        /// <summary>
        /// At scale 1: 6 + 0.24 + 1.5 + 3 + (1.74 + 0.75) = 13.23. The DS line lengths are not part
        /// of this sum.
        /// </summary>
        public double BusHorizontalDistance
        {
            get { return dFirstLine + (dArcPointsRadius * 2) + (dBreakerRadius * 2) + dSecondLine + (DRSize + dBreakerRadius); }
        }

        public static void CreateElectricalDiagramLayers()
        {
            // Clearing first avoids duplicate-key exceptions from Add when parameters are built
            // more than once.
            lstLayers.Clear();

            // Layer ids are stored as raw pointers and rebuilt into ObjectIds by idLayer; they
            // only hold for the database the layers were created in.
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_PANEL_SWITCH, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_PANEL_SWITCH).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE1, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE1).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE2, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE2).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT1, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT1).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT2, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT2).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR_TXT, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR_TXT).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC).OldIdPtr);
            lstLayers.Add(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT, OFCLayers.CreateLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT).OldIdPtr);
        }

        /// <summary>Fonction qui renvoi l'ObjectId du layer donné, ObjectId.Null si le layer ne figure pas dans la liste.</summary>
        /// <param name="sLayerCode">Code du layer à retrouver dans la liste.</param>
        /// <returns>ObjectId du layer à retrouver</returns>
        public static ObjectId idLayer(string sLayerCode)
        {
            // An unknown code, or one looked up before any instance is built, returns
            // ObjectId.Null instead of throwing.
            if (lstLayers.ContainsKey(sLayerCode))
            {
                return new ObjectId(lstLayers[sLayerCode]);
            }
            return ObjectId.Null;
        }
        #endregion
    }
}
