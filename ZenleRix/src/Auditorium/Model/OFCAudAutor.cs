/*
 * Author at the top of the catalogue tree. It owns a collection of libraries, and AddLibrary links
 * each added library back to this author so the library can build strings that include the
 * author's name.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZenleRix.Auditorium.Model
{
    public class OFCAudAutor : INotifyPropertyChanged
    {
        //VARIAVEIS
        private string _sGUID;
        private string _sName;
        private ObservableCollection<OFCAudLibrary> _lstLibrary;

        //CONSTRUTOR
        public OFCAudAutor(String sGUID, String sName)
        {
            //POPULA VARIAVEIS
            _sGUID = sGUID;
            _sName = sName;
            _lstLibrary = new ObservableCollection<OFCAudLibrary>();
        }

        //METODOS

        //Add Library
        public void AddLibrary(OFCAudLibrary objLibrary)
        {
            _lstLibrary.Add(objLibrary);
            // Setting the back link here is what the library's Supp_Lib and ID read. Adding the
            // same library twice puts it in the list twice.
            objLibrary.SupplierParent = this;
        }

        //PROPRIEDADES
        public string GUID
        {
            get { return _sGUID; }
        }
        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }
        public ObservableCollection<OFCAudLibrary> ListLibrary
        {
            get { return _lstLibrary; }
            // Replacing the collection through this setter skips the back link that AddLibrary
            // sets, so those libraries keep whatever SupplierParent they already had.
            set { _lstLibrary = value; }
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
