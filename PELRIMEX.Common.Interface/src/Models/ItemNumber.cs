/*
 * Wraps a metro item and reads its number, library number, author number and product flag through
 * to it. It gives the wrapper value equality over the three numbers, so two wrappers around
 * matching items compare equal.
 */
using PELRIMEX.Common.Interface.Models.Metro;
using System;

namespace PELRIMEX.Common.Interface.Models
{
    public class ItemNumber
    {
        private IMetroItem _objItem;

        /// <summary>
        /// No null check is made here. If the item is null, every property access throws, and
        /// Equals then returns false.
        /// </summary>
        public ItemNumber(IMetroItem objItem)
        {
            _objItem = objItem;
        }
        public IMetroItem Item
        {
            get => _objItem;
        }
        public string Number
        {
            get => _objItem.Number;
        }

        public string LibraryNumber
        {
            get => _objItem.LibraryNumber;
        }

        public string AuthorNumber
        {
            get => _objItem.AuthorNumber;
        }

        public bool IsProduct
        {
            get => _objItem.IsProduct;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ItemNumber))
                return false;

            // The is-check above guarantees that objNumber is not null.
            ItemNumber objNumber = obj as ItemNumber;
            try
            {
                // The items are equal only when all three numbers match ignoring case, so "A1"
                // matches "a1". A null number on this side throws, and the catch turns that into
                // false.
                return Number.Equals(objNumber.Number, StringComparison.InvariantCultureIgnoreCase) && LibraryNumber.Equals(objNumber.LibraryNumber, StringComparison.InvariantCultureIgnoreCase) && AuthorNumber.Equals(objNumber.AuthorNumber, StringComparison.InvariantCultureIgnoreCase);
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // The three numbers are concatenated in author, library, number order and then hashed.
            return (AuthorNumber + LibraryNumber + Number).GetHashCode();
        }
    }
}
