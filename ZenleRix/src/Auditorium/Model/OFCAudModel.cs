/*
 * Product model inside a library. It is built either with a chair block or, through the
 * three-argument constructor, as a simple model with no block. IsSimpleModel records which
 * constructor ran and decides whether ProductID includes the chair block's PN.
 * OFCAudLibrary.AddModel sets the library link, and ProductID needs it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZenleRix.Auditorium.Model
{
    public class OFCAudModel : INotifyPropertyChanged
    {
        //VARIAVEIS
        private string _sPN;
        private double _dDepth;
        private double _dModelWidth;
        private OFCAudBlock _objChairBlock;
        private ObservableCollection<OFCAudAccessory> _lstAcessories;
        private OFCAudLibrary _objParent;
        private Boolean _bIsSimpleModel;

        //CONSTRUTOR
        public OFCAudModel(String sPN, double dDepth, double dModelWidth, OFCAudBlock objChairBlock)
        {
            _sPN = sPN;
            _dDepth = dDepth;
            _dModelWidth = dModelWidth;
            _objChairBlock = objChairBlock;
            _lstAcessories = new ObservableCollection<OFCAudAccessory>();
            // A model built with a block is not simple, so ProductID will read ChairBlock.PN.
            _bIsSimpleModel = false;
        }

        public OFCAudModel(String sPN, double dDepth, double dWidth)
        {
            _sPN = sPN;
            _dDepth = dDepth;
            _dModelWidth = dWidth;
            _objChairBlock = null;
            _lstAcessories = new ObservableCollection<OFCAudAccessory>();
            // This flag is only set by the constructors. Assigning ChairBlock later does not
            // change it, so ProductID keeps leaving out the chair part.
            _bIsSimpleModel = true;
        }

        //PROPRIEDADES
        public string PN
        {
            get { return _sPN; }
        }
        public double Depth
        {
            get { return _dDepth; }
        }
        public double ModelWidth
        {
            get { return _dModelWidth; }
        }
        public OFCAudBlock ChairBlock
        {
            get { return _objChairBlock; }
            // The IsSimpleModel flag does not follow this setter. A non-simple model still reads
            // PN from whatever block is assigned here.
            set { _objChairBlock = value; }
        }
        public ObservableCollection<OFCAudAccessory> ListAcessories
        {
            get { return _lstAcessories; }
        }
        public OFCAudLibrary LibraryParent
        {
            get { return _objParent; }
            set { _objParent = value; }
        }
        public Boolean IsSimpleModel
        {
            get { return _bIsSimpleModel; }
        }
        public String ProductID
        {
            get
            {
                String sID = "";
                sID = sID + "Name=" + _sPN;
                if (!_bIsSimpleModel)
                {
                    // The chair part number is added only for models built with a chair block.
                    sID = sID + " ChairPN=" + _objChairBlock.PN;
                }
                // LibraryParent must be set before this is read, since both library fields come
                // from it.
                sID = sID + " LibNumb=" + _objParent.GUID;
                sID = sID + " LibName=" + _objParent.Name;
                // PN "P1", chair PN "C1", library GUID "g" and name "L" give "Name=P1 ChairPN=C1
                // LibNumb=g LibName=L". A simple model leaves out the ChairPN part.
                return sID;
            }
        }

        //PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public here, unlike the protected helper in the other model classes, so outside code can
        /// raise PropertyChanged for this model.
        /// </summary>
        public void FirePropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
    }
}
