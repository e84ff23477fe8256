/*
 * Saves a file posted through an HtmlInputFile control under a server folder made of Path followed
 * by FolderName. UploadFile takes the client file name and keeps its extension. It swaps the base
 * name for FileName if that is set and creates the folder when FolderName is set, then saves.
 * Failures return false and leave the exception message in LastError.
 */
namespace PririNor.Utilities.WebForm {
    using System;
    using System.IO;
    using System.Web.UI.HtmlControls;

    public class GSUpload {
        private string _sPath;
        private string _sFileName ;
        private string _sFolderName ;
        private HtmlInputFile _objInputFile;
        private string _sError;

        public GSUpload() {
            InitializeObjects();
            Clear();
        }
        
        private void InitializeObjects() {
            _objInputFile = new HtmlInputFile();
        }

        private void Clear() {
            _sPath ="";
            _sFileName = "";
            _sFolderName ="";
        }

        /// <summary>
        /// Returns false, without touching LastError, when no file name was posted. For example,
        /// "C:\docs\report.final.pdf" gives the name "report.final" and the extension ".pdf". With
        /// FileName "r1", the file is saved as "r1.pdf".
        /// </summary>
        public bool UploadFile() {
            if (_objInputFile.PostedFile.FileName == null || _objInputFile.PostedFile.FileName == "") {
                return false;
            } else {
                string sClientName = _objInputFile.PostedFile.FileName;
                // Client paths can carry backslash-separated folders, so everything up to the last
                // backslash is dropped before GetFileName strips any server-side separators.
                sClientName = sClientName.Substring(sClientName.LastIndexOf("\\") + 1);
                sClientName = System.IO.Path.GetFileName(sClientName);

                string sExtensao = sClientName;
                // The extension includes the dot and starts at the last dot; a name without a dot
                // gets an empty extension.
                sExtensao = sExtensao.LastIndexOf(".") >= 0 ? sExtensao.Substring(sExtensao.LastIndexOf(".")) : "";

                string sName = sClientName;
                sName = sName.Substring(0, sName.Length - sExtensao.Length);
                sName = sName.Substring(sName.LastIndexOf("\\") + 1);
                sName = sName.Replace("\\", "");
                
                if (_sFileName != null && _sFileName != "") {
                    sName = _sFileName;
                }
                if (_sFolderName != null && _sFolderName != "") {
                    try {
                        CreateDir();
                    } catch (Exception objException) {
                        _sError = objException.Message;
                        return false;
                    }
                }
                try {
                    _objInputFile.PostedFile.SaveAs(System.IO.Path.Combine(_sPath + _sFolderName, sName + sExtensao));
                    return true;
                } catch (Exception objException) {
                    _sError = objException.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Creates the folder named by Path plus FolderName if it is absent. On failure it returns
        /// false and records the message in _sError.
        /// </summary>
        public bool CreateDir() {
            try {
                if (!Directory.Exists(_sPath + _sFolderName)) {
                    Directory.CreateDirectory(_sPath + _sFolderName);
                }
                return true;
            } catch (Exception objException){
                _sError = objException.Message;
                return false;
            }
        }

        public string Path {
            get {return _sPath;}
            set {_sPath = value;}
        }

        public string FileName {
            get {return _sFileName;}
            set {_sFileName = value;}
        }

        public string FolderName {
            get {return _sFolderName;}
            set {_sFolderName = value;}
        }

        public HtmlInputFile InputFile {
            get {return _objInputFile;}
            set {_objInputFile = value;}
        }

        /// <summary>
        /// A later success does not reset it, so it holds the most recent failure's message.
        /// </summary>
        public string LastError {
            get { return _sError; }
            set { _sError = value; }
        }
    }
}
