/*
 * Common base for the field entities. It points every entity at the shared database and
 * configuration held by OFCFieldDefaultDatabaseManager and at OFCFieldXMLManager.Current. It
 * records which owner created and which owner last changed an entity before each post, and exposes
 * properties by name for OFCIInvokeProperty callers.
 */
using System;
using System.Reflection;

using PelreNor.Basics.Entities;
using PelreNor.Exception;

using PririNor.Database;
using PririNor.Utilities;


namespace PelreNor.Fields.API
{
    public abstract class OFCFieldBasicEntity : OFCBasicEntity, OFCIInvokeProperty
    {
        private int _iOwnerCreatedID;
        private int _iOwnerChangedID;

        public OFCFieldBasicEntity()
        {
            
        }
        public OFCFieldBasicEntity(int iID)
            : base(iID)
        {
            
        }
        public OFCFieldBasicEntity(int iID, OFCSessionKey objKey)
            : base(iID, objKey)
        {
            _iOwnerCreatedID = 0;
            _iOwnerChangedID = 0;
        }

        protected override GSIDatabase GetDatabase()
        {
            return OFCFieldDefaultDatabaseManager.Database;
        }
        protected override OFCXMLManager GetXMLManager()
        {
            return OFCFieldXMLManager.Current;
        }

        /// <summary>
        /// Owner IDs come from the session key; with a null key both stay as they were. Example: a
        /// first post by owner 5 sets both created and changed to 5; a later post by owner 9 leaves
        /// created at 5 and sets changed to 9.
        /// </summary>
        protected override void OnPrePost(OFCSessionKey objKey)
        {
            base.OnPrePost(objKey);
            if (objKey != null)
            {
                LoadOwnerCreated(objKey.GetIDOwner());
                LoadOwnerChanged(objKey.GetIDOwner());
            }
        }
        /// <summary>
        /// Writes only while the stored value is still 0, so the creator is kept once it is set.
        /// </summary>
        protected void LoadOwnerCreated(int iID)
        {
            if (_iOwnerCreatedID == 0)
            {
                _iOwnerCreatedID = iID;
            }
        }
        protected void LoadOwnerChanged(int iID)
        {
            _iOwnerChangedID = iID;
        }

        /// <summary>
        /// Virtual so a subclass can supply other configuration; the shared default stays null
        /// until InitializeDatabase has run.
        /// </summary>
        protected virtual OFCIFieldConfig GetConfig()
        {
            return OFCFieldDefaultDatabaseManager.Config;
        }

        public int OwnerCreatedID
        {
            get
            {
                return _iOwnerCreatedID;
            }
            // Goes through ChangedProperty, unlike LoadOwnerCreated and LoadOwnerChanged, which
            // assign the fields directly.
            set
            {
                _iOwnerCreatedID = ChangedProperty(_iOwnerCreatedID, value);
            }
        }
        public int OwnerChangedID
        {
            get
            {
                return _iOwnerChangedID;
            }
            set
            {
                _iOwnerChangedID = ChangedProperty(_iOwnerChangedID, value);
            }
        }

        /// <summary>
        /// Looks up a public or non-public instance property by name and calls its getter whatever
        /// its accessibility.
        /// </summary>
        public virtual object InvokeGetProperty(string sPropertyName)
        {
            try
            {
                return this.GetType().GetProperty(sPropertyName, BindingFlags.Public | BindingFlags.Instance| BindingFlags.NonPublic).GetGetMethod(true).Invoke(this, null);
            }
            catch (NullReferenceException)
            {
                return this.GetType().GetProperty(sPropertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).GetGetMethod(false).Invoke(this, null);
            }
        }

        public virtual void InvokeSetProperty(string sPropertyName, object objValue)
        {
            try
            {
                this.GetType().GetProperty(sPropertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).GetSetMethod(true).Invoke(this, new object[] { objValue });
            }
            catch (NullReferenceException)
            {
                this.GetType().GetProperty(sPropertyName, BindingFlags.Public|BindingFlags.Instance| BindingFlags.NonPublic).GetSetMethod(false).Invoke(this, new object[] { objValue });
            } 
        }
    }
}
