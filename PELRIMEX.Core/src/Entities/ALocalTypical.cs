/*
 * Abstract typical entity holding a number, name, description, thumbnail, project and owning
 * group, and announcing changes through attached observers. Each setter checks the new value with
 * the matching static IsValid method. On success it stores the value and calls the observers'
 * changed callback with the old value. On failure it leaves the field untouched and calls an error
 * callback with the rejected value. The name setter also asks observers for permission first.
 * Number is set once in the constructor, and Group can be reassigned only inside the assembly.
 */
using System;
using PELRIMEX.Core.Observers;
using System.Collections.Generic;
using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
	public abstract class ALocalTypical : IIDSEntity, ITypical, R0002, R0004, R0005, R0009, R0010, R0013, R0027
	{
		public const uint CONST_I_NAME_CHAR_LIMIT = 250;
		public const uint CONST_I_DESCRIPTION_CHAR_LIMIT = 5000;
		
		#region Fields

		private string _sDescription;
		private string _sName;
		private string _sNumber;
		private IThumbnail _objThumbnail;
		private IProject _objProject;
		private ALocalTypicalGroup _objGroup;
		/// <summary>
		/// Observers are called in attach order, and AttachObserver skips one already present, so
		/// each is notified once per change.
		/// </summary>
		private List<ILocalTypicalObserver> _lstTypicalObserver = new List<ILocalTypicalObserver> ();
		
		#endregion Fields
		
		#region Constructors
		
		public ALocalTypical(ALocalTypicalGroup objGroup, string sNumber, string sName, string sDescription, IThumbnail objThumb, IProject objProject)
		{
			_sName = sName;
			_sDescription = sDescription;
			_objThumbnail = objThumb;
			_objProject = objProject;
			_sNumber = sNumber;
			_objGroup = objGroup;
		}

		#endregion Constructors
		
		#region Public methods
		
		public void AttachObserver (ILocalTypicalObserver objObserver)
		{
			if (!_lstTypicalObserver.Contains(objObserver)) {
				_lstTypicalObserver.Add(objObserver);
			}
		}

		public void DetachObserver (ILocalTypicalObserver objObserver)
		{
			if (_lstTypicalObserver.Contains (objObserver)) {
				_lstTypicalObserver.Remove(objObserver);
			}
		}

		#endregion
		
		#region Public static methods 
		
		public static bool IsValidName (string sName)
		{
			// The length limit applies to the untrimmed text: "   " trims to length 0 and fails, a
			// 251-character name fails, and a 250-character one passes.
			if (sName == null || sName.Trim().Length == 0 || sName.Length > CONST_I_NAME_CHAR_LIMIT) {
				return false;
			}
			return true;
		}
		
		public static bool IsValidDescription (string sDescription)
		{
			// Null counts as a valid description; only text over 5000 characters is refused.
			if (sDescription != null && sDescription.Length > CONST_I_DESCRIPTION_CHAR_LIMIT) {
				return false;
			}
			return true;
		}
		
		public static bool IsValidThumbnail (IThumbnail objThumbnail)
		{
			return objThumbnail.IsValid ();
		}
		
		public static bool IsValidProject (IProject objProject)
		{
			return true;
		}

		#endregion
		
		#region Properties

		public ALocalTypicalGroup Group {
			get {
				return _objGroup;
			}
			internal set {
				_objGroup = value;
			}
		}
		
		public string Number {
			get {
				return _sNumber;
			}
		}
		
		public string Name {
			get {
				return _sName;
			}
			set {
				// A new name differing only in case, such as "Door" for "DOOR", returns here
				// without a change or any notification.
				if (_sName.Equals (value, StringComparison.InvariantCultureIgnoreCase)) {
					return;
				}
				bool bValidName = IsValidName (value);
				if (bValidName) {
					bool bCanChange = true;
					foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
						// Because of the short-circuit, once an observer refuses, later observers
						// are not asked; one refusal blocks the rename and is reported to all
						// observers as a name clash.
						bCanChange = bCanChange && objObserver.CanChangeName (this, value);
					}
					if (bCanChange) {
						string sOldName = _sName;
						_sName = value;
						foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
							objObserver.NameChanged (this, sOldName);
						}
					} else {
						foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
							objObserver.ErrorTypicalNameAlreadyExists (this, value);
						}
					}
				} else {
					foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
						objObserver.ErrorInvalidTypicalNewName (this, value);
					}
				}
			}
		}
		
		public string Description {
			get {
				return _sDescription;
			}
			set {
				bool bValidDescription = IsValidDescription (value);
				if (bValidDescription) {
					string sOldvalue = _sDescription;
					// There is no equality check here, so assigning the same description still
					// notifies observers.
					_sDescription = value;
					foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
						objObserver.DescriptionChanged (this, sOldvalue);
					}
				} else {
					foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
						objObserver.ErrorInvalidTypicalNewDescription (this, value);
					}
				}
			}
		}
		
		public IThumbnail Thumbnail {
			get {
				return _objThumbnail;
			}
			set {
				bool bValidThumbnail = IsValidThumbnail (value);
				if (bValidThumbnail) {
					IThumbnail objOldvalue = _objThumbnail;
					_objThumbnail = value;
					foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
						objObserver.ThumbnailChanged (this, objOldvalue);
					}
				} else {
					foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
						objObserver.ErrorInvalidTypicalNewThumbnail (this, value);
					}
				}
			}
		}
		
		public IProject Project {
			get {
				return _objProject;
			}
			set {
				// IsValidProject accepts every value, including null, so any project is stored and
				// announced.
				bool bValidProject = IsValidProject (value);
				if (bValidProject) {
					IProject objOldValue = _objProject;
					_objProject = value;
					foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
						objObserver.ProjectChanged (this, objOldValue);
					}
				} else {
					foreach (ILocalTypicalObserver objObserver in _lstTypicalObserver) {
						objObserver.ErrorInvalidTypicalNewProject (this, value);
					}
				}
			}
		}
		#endregion Properties
		
	}
}
