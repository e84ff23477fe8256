// RepeatData entity.

using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities 
{
    /// <summary>
    /// Pairs a vertical and a horizontal RepeatType; the parameterless constructor sets both to
    /// RepeatType.None, and each can be changed on its own.
    /// </summary>
    public class RepeatData : IEditableRepeatData
    {
        private RepeatType _enVertical;
        private RepeatType _enHorizontal;

        public RepeatData()
        {
            _enVertical = RepeatType.None;
            _enHorizontal = RepeatType.None;
        }

        /// <summary>
        /// The vertical value comes first, then the horizontal one; both have the same type, so
        /// swapped arguments still compile and set the wrong axes.
        /// </summary>
        public RepeatData(RepeatType enVertical, RepeatType enHorizontal)
        {
            _enVertical = enVertical;
            _enHorizontal = enHorizontal;
        }

        public RepeatType Vertical
        {
            get
            {
                return _enVertical;
            }
            set
            {
                _enVertical = value;
            }
        }

        public RepeatType Horizontal
        {
            get
            {
                return _enHorizontal;
            }
            set
            {
                _enHorizontal = value;
            }
        }
    }
}
