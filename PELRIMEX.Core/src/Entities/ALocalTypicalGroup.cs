/*
 * Abstract group of local typicals with a validated, observer-guarded name and a lazily built list
 * of its typicals. The list stays null until first needed. Typicals, ReloadTypicals and AddTypical
 * create it and fill it through the loader given to SetTypicalChildrenLoader, so that loader must
 * be set before any of them runs. Outside code sees only a read-only observable wrapper over the
 * same list, so adds, removes and reloads show up there.
 */
using System.Collections.Generic;
using PELRIMEX.Core.Observers;
using System.Collections.ObjectModel;
using System.Collections;
using PELRIMEX.Requirements;
	
namespace PELRIMEX.Core.Entities
{
	public abstract class ALocalTypicalGroup : PELRIMEX.Requirements.R0001, R0004, R0005, R0006, IEnumerable<ALocalTypical>, R0011, R0012, R0013
	{
		public const uint CONST_I_NAME_CHAR_LIMIT = 250;
		
		#region Fields
		
		private string _sNumber;
		private string _sName;
		private ITypicalGroupChildrenLoader _objChildrenLoader;
		private ObservableCollection<ALocalTypical> _lstTypicals;
		private ReadOnlyObservableCollection<ALocalTypical> _lstReadTypicals;
		private List<ILocalTypicalGroupObserver> _lstObservers = new List<ILocalTypicalGroupObserver>();
		
		#endregion Fields
		
		#region Constructors
		
		public ALocalTypicalGroup(string sNumber, string sName)
		{
			_sNumber = sNumber;
			_sName = sName;
		}
		
		internal void InitializeTypicalList()
		{
			_lstTypicals = new ObservableCollection<ALocalTypical> ();
			// The wrapper reads through to this exact collection, so later changes to _lstTypicals
			// appear in Typicals without copying.
			_lstReadTypicals = new ReadOnlyObservableCollection<ALocalTypical>(_lstTypicals);
		}
		#endregion Constructors

		#region Public static methods
		
		public static bool IsValidName (string sName)
		{
			// Same rule as for a typical's name: 1 to 250 characters, not whitespace only, with
			// length counted before trimming.
			if (sName == null || sName.Trim().Length == 0 || sName.Length > CONST_I_NAME_CHAR_LIMIT) {
				return false;
			}
			return true;
		}
		
		#endregion

		#region Public methods
		
		public void AttachObserver (ILocalTypicalGroupObserver objObserver)
		{
			if (!_lstObservers.Contains (objObserver)) {
				_lstObservers.Add (objObserver);
			}
		}

		public void DetachObserver (ILocalTypicalGroupObserver objObserver)
		{
			if (_lstObservers.Contains (objObserver)) {
				_lstObservers.Remove (objObserver);
			}
		}

		public bool HasTypicals ()
		{
			// Reading Typicals loads the list on first call, so this check can trigger the loader.
			return Typicals.Count > 0;
		}
		
		public void SetTypicalChildrenLoader (ITypicalGroupChildrenLoader objChildrenLoader)
		{
			_objChildrenLoader = objChildrenLoader;
		}
		
		public void ReloadTypicals ()
		{
			ReloadTypicals (true);
		}
		
		public void ReloadTypicals (bool bUseCache)
		{
			if (_lstTypicals == null) {
				InitializeTypicalList ();
			}
			DoReloadTypicals (bUseCache);
		}
		
		protected void DoReloadTypicals ()
		{
			DoReloadTypicals (true);
		}
		
		protected void DoReloadTypicals (bool bUseCache)
		{
			// Clearing first means the loader refills from empty; the bUseCache flag is handed to
			// it unchanged.
			_lstTypicals.Clear ();
			_objChildrenLoader.LoadLocalTypicals (this, _lstTypicals, bUseCache);
		}
		
		internal void AddTypical (ALocalTypical objTypical)
		{
			if (_lstTypicals == null) {
				InitializeTypicalList ();
				// On first use the existing typicals are loaded before the new one is appended, so
				// it lands after them.
				DoReloadTypicals ();
			}
			_lstTypicals.Add (objTypical);
		}
		
		internal void RemoveTypical (ALocalTypical objTypical)
		{
			// A list never loaded has nothing to remove, so the call does nothing rather than
			// triggering a load.
			if (_lstTypicals != null) {
				_lstTypicals.Remove (objTypical);
			}
		}
		#endregion
		
		#region Properties
		
		public string Name {
			get {
				return _sName;
			}
			// Unlike a typical's name, there is no same-value check: setting the current name
			// still asks observers and notifies them.
			set {
				bool bValidName = IsValidName (value);
				if (bValidName) {
					bool bCanChange = true;
					foreach (ILocalTypicalGroupObserver objObserver in _lstObservers) {
						bCanChange = bCanChange && objObserver.CanChangeName (this, value);
					}
					if (bCanChange) {
						string sOldName = _sName;
						_sName = value;
						foreach (ILocalTypicalGroupObserver objObserver in _lstObservers) {
							objObserver.NameChanged (this, sOldName);
						}
					} else {
						foreach (ILocalTypicalGroupObserver objObserver in _lstObservers) {
							objObserver.ErrorGroupNameAlreadyExists (this, value);
						}
					}
				} else {
					foreach (ILocalTypicalGroupObserver objObserver in _lstObservers) {
						objObserver.ErrorInvalidGroupNewName (this, value);
					}
				}
			}
		}
		
		public string Number {
			get {
				return _sNumber;
			}
		}
		
		public ReadOnlyObservableCollection<ALocalTypical> Typicals {
			get {
				if (_lstTypicals == null) {
					InitializeTypicalList ();
					DoReloadTypicals ();
				}
				return _lstReadTypicals;
			}
		}
		#endregion Properties
		
		#region IEnumerable implementation
		
		public IEnumerator<ALocalTypical> GetEnumerator ()
		{
			return Typicals.GetEnumerator ();
		}
		
		IEnumerator IEnumerable.GetEnumerator ()
		{
			return Typicals.GetEnumerator ();
		}
		
		#endregion
	}
}
