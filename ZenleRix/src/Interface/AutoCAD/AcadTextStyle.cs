/*
 * Pairs a text style name with its database ObjectId as one item in a WPF list. The default
 * constructor gives "Standard" with ObjectId.Null.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenleRix.Interface.AutoCAD
{
    public class AcadTextStyle
    {
        private ObjectId _id;
        private string _textStyleName;

        public string TextStyleName 
        {
            get 
            {
                return _textStyleName;
            }
            set
            {
                _textStyleName = value;
            }
        }
        public ObjectId TID 
        {
            get
            {
                return _id;
            }
            set
            {
                // The comparison only skips assigning an equal id; the value read back is the same
                // either way.
                if (_id != value)
                {
                    _id = value;
                }
            }  
        }

        public AcadTextStyle(string textStyleName, ObjectId id)
        {
            _textStyleName = textStyleName;
            _id = id;
        }

        public AcadTextStyle()
        {
            _textStyleName = "Standard";
            _id = ObjectId.Null;
        }
    }
}
