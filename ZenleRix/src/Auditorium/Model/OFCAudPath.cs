using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// Classe de percurso com poltronas
    /// </summary>
    public class OFCAudPath
    {
        /// <summary>
        /// O ObjectId da Polyline que está relacionada a este percurso.
        /// Todo percurso tem uma Polyline original para exibir ao fundo
        /// </summary>
        private ObjectId _objIdOrigLine;

        /// <summary>
        /// O ObjectId da Polyline que será exibida com as poltronas.
        /// Você poderá ligar ou desligar este percurso com as poltronas. Já o percurso original será sempre exibido
        /// </summary>
        private ObjectId _objIdPreviewLine;

        /// <summary>
        /// Largura aproximada deste percurso
        /// </summary>
        private double _dLineWidth;

        /// <summary>
        /// Determina se é poltrona manual, ou seja, o usuário não selecionou uma polyline para se tornar o percurso das poltronas.
        /// Portanto ele teve que informar determinada largura manualmente, assim aproximando das poltronas no local.
        /// </summary>
        private bool _bIsManual;

        /// <summary>
        /// Lista das poltronas que serão inseridas no início deste percurso
        /// </summary>
        private List<OFCAudChair> _lstStartChairs;

        /// <summary>
        /// Lista das poltronas que serão inseridas no final deste percurso
        /// </summary>
        private List<OFCAudChair> _lstEndChairs;

        /// <summary>
        /// Todas as poltronas que serão inseridas/colocadas neste percurso.
        /// Esta lista também inclui as poltronas do início e final da poltrona.
        /// </summary>
        private List<OFCAudChair> _lstAllChairs;

        /// <summary>
        /// Armazena os ObjectId dos blocos que foram inseridos para formarem este percurso.
        /// Eles são originario dos blocos que foram inseridos no primeiro momento
        /// </summary>
        private ObjectIdCollection _objIdCollOrigBlocks;

        /// <summary>
        /// Este valor só preenchido quando existe a presença de Arc
        /// Caso a rota atual só tenha linhas, deixar valor -1
        /// Armazena o maior valor de arc que foi localizado na rota
        /// Verificando presença de arcos que ocupam menos espaço que a cadeira
        /// </summary>
        private double _dArcMin;

        /// <summary>
        /// Construtor default
        /// </summary>
        public OFCAudPath()
        {
            // ArcMin starts at -1, meaning the path has no arcs recorded.
            _bIsManual = false;
            _objIdOrigLine = ObjectId.Null;
            _objIdPreviewLine = ObjectId.Null;

            _lstStartChairs = new List<OFCAudChair>();
            _lstEndChairs = new List<OFCAudChair>();
            _lstAllChairs = new List<OFCAudChair>();
            _objIdCollOrigBlocks = new ObjectIdCollection();
            _dArcMin = -1;
        }

        /// <summary>
        /// Construtor com valor de entrada
        /// </summary>
        public OFCAudPath(ObjectId objIdOriginal, double dLineWidth)
        {
            _bIsManual = false;
            _objIdOrigLine = objIdOriginal;
            _objIdPreviewLine = ObjectId.Null;
            _dLineWidth = dLineWidth;
            _lstStartChairs = new List<OFCAudChair>();
            _lstEndChairs = new List<OFCAudChair>();
            _lstAllChairs = new List<OFCAudChair>();
            _objIdCollOrigBlocks = new ObjectIdCollection();
            _dArcMin = -1;
        }

        /// <summary>
        /// Copiando principais elemento
        /// </summary>
        public void CopyElements(OFCAudPath objPath)
        {
            // Chairs are cloned rather than shared, so editing this path never alters the source
            // path's chairs.
            _lstAllChairs.Clear();
            foreach (OFCAudChair iChair in objPath.LstAllChairs)
            {
                _lstAllChairs.Add(iChair.Clone());
            }

            _lstStartChairs.Clear();
            foreach (OFCAudChair iChair in objPath.LstStartChairs)
            {
                _lstStartChairs.Add(iChair.Clone());
            }

            _lstEndChairs.Clear();
            foreach (OFCAudChair iChair in objPath.LstEndChairs)
            {
                _lstEndChairs.Add(iChair.Clone());
            }

            // The preview line and inserted block ids are not copied; this path keeps its own.
            _dLineWidth = objPath.LineWidth;
            _objIdOrigLine = objPath.ObjIdOrigLine;
            _bIsManual = objPath.IsManual;
            _dArcMin = objPath.ArcMin;
        }

        /// <summary>
        /// Informações extras
        /// </summary>
        /// <returns>Get an approximate total width of chairs, based on the sum of start and end chairs</returns>
        public double GetTotalStartEndWidth()
        {
            // Start and end chairs are summed apart from the full list, giving the width reserved
            // at the two ends only.
            double dValue = 0;

            foreach (OFCAudChair objChair in _lstStartChairs)
            {
                dValue += objChair.ConfigWidth;
            }

            foreach (OFCAudChair objChair in _lstEndChairs)
            {
                dValue += objChair.ConfigWidth;
            } 
            
            return dValue;
        }

        /// <summary>
        /// Informações sobre a largura total deste percurso
        /// </summary>
        public double GetTotalWidth()
        {
            // Total is the sum of each chair's ConfigWidth, which depends on its position and
            // accessory; an empty list gives 0.
            double dValue = 0;

            foreach (OFCAudChair objChair in _lstAllChairs)
            {
                dValue += objChair.ConfigWidth;
            }

            return dValue;
        }

        public ObjectId ObjIdOrigLine
        {
            get { return _objIdOrigLine; }
            set { _objIdOrigLine = value; }
        }

        public ObjectId ObjIdPreviewLine
        {
            get { return _objIdPreviewLine; }
            set { _objIdPreviewLine = value; }
        }

        public double LineWidth
        {
            get { return _dLineWidth; }
            set { _dLineWidth = value; }
        }

        public bool IsManual
        {
            get { return _bIsManual; }
            set { _bIsManual = value; }
        }

        public List<OFCAudChair> LstStartChairs
        {
            get { return _lstStartChairs; }
            set { _lstStartChairs = value; }
        }

        public List<OFCAudChair> LstEndChairs
        {
            get { return _lstEndChairs; }
            set { _lstEndChairs = value; }
        }

        public List<OFCAudChair> LstAllChairs
        {
            get { return _lstAllChairs; }
            set { _lstAllChairs = value; }
        }

        public ObjectIdCollection ObjIdCollOrigBlocks
        {
            get { return _objIdCollOrigBlocks; }
            set { _objIdCollOrigBlocks = value; }
        }

        /// <summary>
        /// Retorna quantidade de modelos nesta lista
        /// </summary>
        public string GetLegendQuant
        {
            get
            {
                List<string> lstModel = new List<string>();
                List<int> lstCont = new List<int>();

                // Counts runs of consecutive equal PNs, not totals per model: A,A,B,A gives "2-A,
                // 1-B, 1-A". Needs at least one chair, since element 0 is read first.
                lstModel.Add(LstAllChairs[0].SelectedModel.PN);
                // The seed entry starts at 0 because the loop counts the first chair again.
                lstCont.Add(0);
                foreach (OFCAudChair iChair in LstAllChairs)
                {
                    string sNewItem = iChair.SelectedModel.PN;
                    if (lstModel[lstModel.Count - 1] == sNewItem)
                    {
                        lstCont[lstModel.Count - 1] += 1;
                    }
                    else
                    {
                        lstModel.Add(sNewItem);
                        lstCont.Add(1);
                    }
                }

                string sDescrip = "";
                for (int i = 0; i < lstModel.Count; i++)
                {
                    // A separator goes only between entries, never before the first.
                    sDescrip += sDescrip == "" ? "" : ", ";
                    sDescrip += lstCont[i].ToString() + "-" + lstModel[i];
                }

                return sDescrip;
            }
        }

        /// <summary>
        /// Retorna espaço total ocupado pelas cadeiras no etiqueta de tamanho e linha
        /// </summary>
        public string GetLegendLenght
        {
            get
            {
                // Uses the default culture's number format, so the decimal separator follows the
                // machine settings.
                return GetTotalWidth().ToString();
            }
        }

        public double ArcMin
        {
            get { return _dArcMin; }
            set { _dArcMin = value; }
        }
    }
}
