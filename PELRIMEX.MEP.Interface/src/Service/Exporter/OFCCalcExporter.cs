using System;
using System.Text;
using System.Windows;
using System.IO;
using PELRIMEX.Common.Interface.Classes;

namespace PELRIMEX.MEP.Interface.Service.Exporter
{
    /// <summary>
    /// Classe genérica para caluclos OFC.
    /// Define que um dado calculo pode ser:
    /// Exportado
    /// Visualizado em um controle wpf (árvore, lista)
    /// </summary>
    public class OFCCalcExporter
    {
        private IEXPORTABLE<OFCCalcSegment> _objExportable;

		/// <summary>
		/// Contrutor de calculos OFC que recebe Cálculo e exportador de arquivos para esse cálculo.
		/// </summary>
		/// <param name="objExportable">Exportador de arquivo</param>
		public OFCCalcExporter(IEXPORTABLE<OFCCalcSegment> objExportable)
		{
			_objExportable = objExportable;
		}

        /// <summary>
        /// Verifica se o arquivo pode ser exportado
        /// </summary>
        /// <returns></returns>
        public bool CanExport()
        {
            return _objExportable.CanExport();
        }

		/// <summary>
		/// Exporta o arquivo com base no caminho fullPath
		/// </summary>
		/// <returns></returns>
		public bool Export(string sFullPath)
		{
			// Any exception from the exporter or the file write is swallowed and reported as
			// false, so callers only learn that the export failed, not why.
			bool bReturn = false;

			if (_objExportable.CanExport())
			{
				try
				{
                    // An AutoSave exporter writes the file itself and its returned string is
                    // ignored; otherwise the returned text is what gets written here.
                    if (_objExportable.AutoSave)
                    {
                        // Exporta o arquivo
                        _objExportable.Export(sFullPath);
                        bReturn = true;
                    }
                    else
                    {
                        // Salva o arquivo
                        using (var stream = new StreamWriter(new FileStream(sFullPath, FileMode.Create, FileAccess.ReadWrite)))
                        {
                            var encoding = Encoding.UTF8;
                            byte[] encodearray = encoding.GetBytes(_objExportable.Export(sFullPath));
                            stream.Write(encoding.GetString(encodearray));
                        }

                        bReturn = true;
                    }
				}
				catch (Exception)
				{
					bReturn = false;
				}
			}

			return bReturn;
		}

        /// <summary>
        /// filtro do exportador de arquivo
        /// </summary>
        public string Filter
        {
            get
            {
                return _objExportable.Filter;
            }
        }
    }
}
