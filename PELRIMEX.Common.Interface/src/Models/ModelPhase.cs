/*
 * Holds a phase name and a selection flag as plain settable properties without change
 * notification. The parameterless constructor starts with an empty name and IsSelected false, and
 * the other sets both from its arguments.
 */
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelPhase
    {
        private string _sName;
        private bool _bIsSelected;

        public ModelPhase()
        {
            // Starts with an empty string rather than null, so Name is non-null until a caller
            // assigns null.
            this.Name = string.Empty;
        }

        public ModelPhase(string sName, bool bIsSelected)
        {
            Name = sName;
            IsSelected = bIsSelected;
        }

        #region Public Properties

        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public bool IsSelected
        {
            get { return _bIsSelected; }
            set { _bIsSelected = value; }
        }
        #endregion
    }
}
