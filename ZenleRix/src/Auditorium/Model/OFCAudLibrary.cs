/*
 * Library that sits between an author and its models, with a GUID, name and ArcMin value fixed at
 * construction. AddModel links each model back to this library, which a model's ProductID relies
 * on. Supp_Lib and ID combine the parent author's name with this library's own fields.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZenleRix.Auditorium.Model
{
    public class OFCAudLibrary : INotifyPropertyChanged
    {
        //VARIAVEIS
        private string _sGUID;
        private string _sName;
        private OFCAudAutor _objParent;
        private ObservableCollection<OFCAudModel> _lstModels;
        private double _dArcMin;

        //CONSTRUTOR
        public OFCAudLibrary(String sGUID, String sName, double dArcMin)
        {
            //POPULA VARIAVEIS
            _sGUID = sGUID;
            _sName = sName;
            _dArcMin = dArcMin;
            _lstModels = new ObservableCollection<OFCAudModel>();
        }

        //METODOS
        public void AddModel(OFCAudModel objModel)
        {
            _lstModels.Add(objModel);
            // The back link lets a model's ProductID read this library's GUID and name.
            objModel.LibraryParent = this;
        }

        // PROPRIEDADES
        public string GUID
        {
            get { return _sGUID; }
        }
        public string Name
        {
            get { return _sName; }
        }
        public double ArcMin
        {
            get { return _dArcMin; }
        }
        public string Supp_Lib
        {
            // Reads the author's Name on every call, so SupplierParent must already be set, as
            // OFCAudAutor.AddLibrary does. For author "A" and library "L" it yields "A - L".
            get { return _objParent.Name + " - " + _sName; }
        }
        public string ID
        {
            // For author "A", GUID "g" and name "L" it yields "Autor=A LibGUID=g LibName=L".
            get { return "Autor=" + _objParent.Name + " LibGUID=" + _sGUID + " LibName=" + _sName; }
        }
        public OFCAudAutor SupplierParent
        {
            get { return _objParent; }
            set { _objParent = value; }
        }
        public ObservableCollection<OFCAudModel> ListModels
        {
            get { return _lstModels; }
            // Models put in through this setter do not get the LibraryParent link that AddModel
            // sets.
            set { _lstModels = value; }
        }

        //PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
    }
}
