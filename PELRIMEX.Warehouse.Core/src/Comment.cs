/*
 * Data holder for a comment on a box item: an id exposed as Number, the box item it belongs to,
 * its text, creation and change dates and an active flag. It pairs with the IBoxServer comment
 * methods, whose SaveComment takes the same id, box item id and description.
 */
namespace PELRIMEX.Warehouse.Core
{
    #region Using's

    using System;

    #endregion

    [Serializable]
    public class Comment
    {
        #region Properties
        /// <summary>
        /// Backs Number; the field name and the property name differ.
        /// </summary>
        private string _sCommentID;

        public string Number
        {
            get
            {
                return _sCommentID;
            }

            set
            {
                _sCommentID = value;
            }
        }

        /// <summary>
        /// Backs BoxItemNumber, the same kind of id that GetComments(string sBoxItemID) takes.
        /// </summary>
        private string _sBoxItemID;

        public string BoxItemNumber
        {
            get
            {
                return _sBoxItemID;
            }

            set
            {
                _sBoxItemID = value;
            }
        }

        private string _sDescription;

        public string Description
        {
            get
            {
                return _sDescription;
            }

            set
            {
                _sDescription = value;
            }
        }

        private DateTime _dtCreated;

        public DateTime CreatedDate
        {
            get
            {
                return _dtCreated;
            }

            set
            {
                _dtCreated = value;
            }
        }

        private DateTime _dtChanged;

        public DateTime ChangedDate
        {
            get
            {
                return _dtChanged;
            }

            set
            {
                _dtChanged = value;
            }
        }

        private bool _bIsActive;

        public bool Active
        {
            get
            {
                return _bIsActive;
            }

            set
            {
                _bIsActive = value;
            }
        }

        #endregion

        #region Contstructor

        /// <summary>
        /// Sets nothing: Active starts false and both dates at DateTime.MinValue.
        /// </summary>
        public Comment()
        {
        }

        public Comment(string sCommentID)
        {
            _sCommentID = sCommentID;
        }
        #endregion
    }
}
