/*
 * Abstract base that holds a view's name, type and selection flag as plain get/set properties with
 * no checks. This class raises no change notifications, so a bound control sees a new value only
 * when it reads the property again.
 */
using System;
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// Base for named, typed views with a selection flag; the default constructor sets empty
    /// strings and unselected.
    /// </summary>
    public abstract class ModelView
    {
        private string _sName;
        private string _sType;
        private bool _bIsSelected;

        public ModelView()
        {
            this.Name = string.Empty;
            this.Type = string.Empty;
            this.IsSelected = false;
        }

        /// <summary>
        /// Values are stored as given, so a null name or type stays null, unlike the empty strings
        /// the parameterless constructor sets.
        /// </summary>
        public ModelView(string sName, string sType, bool bIsSelected)
        {
            Name = sName;
            Type = sType;
            IsSelected = bIsSelected;
        }

        #region Public Properties
        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public string Type
        {
            get { return _sType; }
            set { _sType = value; }
        }

        public bool IsSelected
        {
            get { return _bIsSelected; }
            set { _bIsSelected = value; }
        }
        #endregion
    }
}
