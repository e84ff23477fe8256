using System;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Property of a product with a list of allowed values; DefaultValueIndex points into Values,
    /// and DefaultValue is kept in step with it whenever the index is set in range.
    /// </summary>
    public class GENERIC_PROPERTY : IGENERIC_PROPERTY
    {
        #region private variables
        private string _sID;
        private string _sName;
        private string _sCategory;
        private string _sDefaultValue;
        private int _iIndex;///<summary>this value is the index of the default value in the lastValues list.</summary>
        private List<IGENERIC_VALUE> _lstValues;
        private bool _bIsOnlySuggested;
        private string _sOrder;
       

        #endregion

        #region constructors

        /// <summary>
        /// Constructor of the class GENERIC_PROPERTY
        /// </summary>
        public GENERIC_PROPERTY()
        {
            ID = string.Empty;
            Name = string.Empty;
            Category = string.Empty;
            DefaultValue = string.Empty;
            // Set before Values is assigned, so the setter's null check on Values keeps this from
            // touching DefaultValue; -1 means no default index.
            DefaultValueIndex = -1;
            Order = string.Empty;
            IsOnlySuggested = false;
            Values = new List<IGENERIC_VALUE>();
        }
        /// <summary>
        /// Constructor of the class GENERIC_PROPERTY, build from an another GENERIC_PROPERY
        /// </summary>
        public GENERIC_PROPERTY(IGENERIC_PROPERTY objGenericProperty)
        {
            ID = objGenericProperty.ID;
            Name = objGenericProperty.Name;
            Category = objGenericProperty.Category;
            // DefaultValue is copied before DefaultValueIndex, and Values is still null at that
            // point, so the index setter does not overwrite the copied default here.
            DefaultValue = objGenericProperty.DefaultValue;
            DefaultValueIndex = objGenericProperty.DefaultValueIndex;
            Order = objGenericProperty.Order;
            IsOnlySuggested = objGenericProperty.IsOnlySuggested;
            // Each value is wrapped in a new Generic_Value so edits to the copy's values never
            // reach the source property.
            Values = new List<IGENERIC_VALUE>();
            foreach (IGENERIC_VALUE objValue in objGenericProperty.Values)
            {
                Values.Add(new Generic_Value(objValue));
            }
           
        }

        #endregion

        #region public methods

        /// <summary>
        /// This method return if the obj is a GENERIC_PROPERTY with the same ID and default value
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any other type, including other IGENERIC_PROPERTY implementations, falls back to
            // reference equality.
            if (!(obj is GENERIC_PROPERTY))
                return base.Equals(obj);

            // Two properties are equal when ID and DefaultValue match; Name, Category, Values and
            // index are ignored. Throws if ID or DefaultValue is null.
            if (ID.Equals((obj as GENERIC_PROPERTY).ID) && DefaultValue.Equals((obj as GENERIC_PROPERTY).DefaultValue))
                return true;
            return false;
        }
        public override int GetHashCode()
        {
            // Hash is built from ID and DefaultValue, the same members Equals compares.
            unchecked
            {
                int iHash = ID == null ? 0 : ID.GetHashCode();
                return iHash * 31 + (DefaultValue == null ? 0 : DefaultValue.GetHashCode());
            }
        }

        /// <summary>
        /// True only when a single entry matches value, mask and group at once, each by
        /// ordinal-style CompareTo; an empty Values list gives false.
        /// </summary>
        public bool ContainsValue(string sValue, string sMask, string sGroup)
        {
            bool bSameValue = false;
            bool bSameMask = false;
            bool bSameGroup = false;

            foreach (IGENERIC_VALUE value in Values)
            {
                bSameValue = false;
                bSameMask = false;
                bSameGroup = false;

                if (value.Value.CompareTo(sValue) == 0)
                {
                    bSameValue = true;
                }
                if (value.Mask.CompareTo(sMask) == 0)
                {
                    bSameMask = true;
                }
                if (value.Group.CompareTo(sGroup) == 0)
                {
                    bSameGroup = true;
                }
                if (bSameValue)
                {
                    if (bSameMask)
                    {
                        if (bSameGroup)
                        {
                            return true;
                        }
                    }
                }

            }

            return false;
        }


        /// <summary>
        /// Create a copy of the given generic property
        /// </summary>
        /// <param name="objGenericProperty">generic property to copy</param>
        /// <returns></returns>
        public static IGENERIC_PROPERTY DeepCopy(IGENERIC_PROPERTY objGenericProperty)
        {
            // The new property starts with index -1 and an empty list, so the index copy below
            // only moves DefaultValue if the list is already filled, which it is not yet.
            IGENERIC_PROPERTY objClonedProperty = new GENERIC_PROPERTY();

            objClonedProperty.ID = string.Copy(objGenericProperty.ID);
            objClonedProperty.Name = string.Copy(objGenericProperty.Name);
            objClonedProperty.Category = string.Copy(objGenericProperty.Category);
            objClonedProperty.DefaultValue = string.Copy(objGenericProperty.DefaultValue);
            objClonedProperty.DefaultValueIndex = objGenericProperty.DefaultValueIndex;
            objClonedProperty.IsOnlySuggested = objGenericProperty.IsOnlySuggested;
            objClonedProperty.Order = string.Copy(objGenericProperty.Order);
            // Values are filled after the index is set, so the copied DefaultValue string is what
            // the clone keeps even if it disagrees with the index.
            objClonedProperty.Values = new List<IGENERIC_VALUE>();
            foreach (IGENERIC_VALUE valeur in objGenericProperty.Values)
            {
                objClonedProperty.Values.Add(new Generic_Value(valeur));
            }
            return objClonedProperty;
            
        }

        #endregion

        #region accessors


        ///<summary> This method is use to return us the object GENERIC_PROPERTY</summary>
        public GENERIC_PROPERTY Instance
        {
            get { return this; }
        }
        ///<summary> This private variable is use to stock the name of the category used to verify the conformity of the products. <br />Corresponds to the XML tag &lt;id&gt;.</summary>
        public string ID
        {
            get { return _sID; }
            set { _sID = value; }
        }
        ///<summary> This private variable is use to stock the name of the category used to be displayed in the interface. <br />Corresponds to the XML tag &lt;name&gt;.</summary>
        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }
        ///<summary> This private variable is use to stock the name of the category used to classify the characteristics by category. <br />Corresponds to the XML tag &lt;category&gt;.</summary>
        public string Category
        {
            get { return _sCategory; }
            set { _sCategory = value; }
        }
        ///<summary> This private variable is use to stock the default value to be linked to the Revit parameter.</summary>
        public string DefaultValue
        {
            get { return _sDefaultValue; }
            set { _sDefaultValue = value; }
        }
        ///<summary> This private variable is use to stock the index of the default value in the lastValues list.</summary>
        public int DefaultValueIndex
        {
            get { return _iIndex; }
            // Out-of-range or -1 values are still stored, but only an in-range index rewrites
            // DefaultValue. Example: Values ["A","B"], index 1 sets DefaultValue to "B"; index 5
            // leaves it unchanged.
            set {
                _iIndex = value;
                if (_iIndex != -1 && Values!=null && Values.Count>_iIndex)
                {
                    DefaultValue = Values[_iIndex].Value;
                }
            }
        }

        ///<summary> This private variable is use to stock the possible values for this property.</summary>
        public List<IGENERIC_VALUE> Values
        {
            get { return _lstValues; }
            set { _lstValues = value; }
        }
        ///<summary> This private variable is use to stock if the lstValues contains the only validate values or if we have the possibility to enter an other value. <br />Corresponds to the XML tag &lt;suggested&gt;.</summary>
        public bool IsOnlySuggested
        {
            get { return _bIsOnlySuggested; }
            set { _bIsOnlySuggested = value; }
        }
        ///<summary> This private variable is use to stock the order. <br />Corresponds to the XML tag &lt;order&gt;.</summary>
        public string Order
        {
            get { return _sOrder; }
            set { _sOrder = value; }
        }
        
        
        #endregion
        #region IGENERIC_PROPERTY Members

        /// <summary>Index of the default value in the values list.</summary>
        public int Index
        {
            // Read-only view of the same field as DefaultValueIndex.
            get { return _iIndex; }
        }

        #endregion
        

     

    }
}
