/*
 * Stores an accessory's number and name with its left, central and right blocks. Every property
 * has only a getter, so all values are fixed once the constructor runs. The class still offers
 * PropertyChanged through a helper that derived classes can call.
 */
using System;
using System.ComponentModel;

namespace ZenleRix.Auditorium.Model
{
    public class OFCAudAccessory : INotifyPropertyChanged
    {
        //VARIAVEIS
        private string _sNumber;
        private string _sName;
        private OFCAudBlock _blockLeft;
        private OFCAudBlock _blockCentral;
        private OFCAudBlock _blockRight;

        //CONSTRUTOR
        public OFCAudAccessory(String sNumber, String sName, OFCAudBlock blockLeft, OFCAudBlock blockCentral, OFCAudBlock blockRight)
        {
            // Arguments are stored exactly as given, without checks, so any block may be null and
            // its property then returns null.
            _sNumber = sNumber;
            _sName = sName;
            _blockLeft = blockLeft;
            _blockCentral = blockCentral;
            _blockRight = blockRight;
        }

        //PROPRIEDADES
        public string Name
        {
            get { return _sName; }
        }
        public string Number
        {
            get { return _sNumber; }
        }
        public OFCAudBlock BlockLeft
        {
            get { return _blockLeft; }
        }
        public OFCAudBlock BlockCentral
        {
            get { return _blockCentral; }
        }
        public OFCAudBlock BlockRight
        {
            get { return _blockRight; }
        }

        //PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string sPropertyName)
        {
            // Raises the event only when a handler is attached, because with no subscribers the
            // event field is null.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
    }
}
