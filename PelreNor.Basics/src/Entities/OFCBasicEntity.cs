/*
 * Base for persisted entities that track their own changes and hand loading and saving to a
 * swappable strategy. Property setters pass old and new values through a comparer. The common
 * comparer marks the entity changed, stamps the changed date and switches the entity to the
 * changed strategy. The loading comparer, installed while a load runs, records nothing. The
 * changed strategy runs the pre hook, check, work and after hook for Load or Post, then switches
 * to the original strategy, whose Load and Post do nothing until a setter records another change.
 * XML import and export map columns to properties through an embedded structure resource for each
 * type.
 */
using System;
using System.Collections;
using System.Reflection;
using PririNor.Collections;
using PririNor.Database;
using PelreNor.Exception;
using PririNor.Utilities;
using System.Xml;
using System.IO;

using PelreNor.Basics.Validator;

namespace PelreNor.Basics.Entities
{
	[Serializable]
	public abstract class OFCBasicEntity : GSAItem
	{
		/// <summary>
		/// Comparer and strategy are not serialized, so after deserialization they are null,
		/// because field initializers do not run; ChangedProperty, Load and Post catch the
		/// resulting NullReferenceException and reinstall the defaults.
		/// </summary>
		[NonSerialized]
		private OFCIPropertyComparer _objPropertyComparer = OFCPropertyComparerFactory.CommonComparer;
		/// <summary>
		/// Starts as the changed strategy so a fresh entity can load or post; the strategies
		/// themselves replace it after each successful load or post.
		/// </summary>
		[NonSerialized]
		private OFCIEntityDataStrategy _objDataStrategy = OFCEntityDataStrategyFactory.ChangedStrategy;
		/// <summary>
		/// Cache of required fields per type, keyed by the Type itself, so types with the same
		/// short name in different namespaces get separate entries. It starts null and is created
		/// on first use in GetRequiredFields.
		/// </summary>
		private static Hashtable _mapFieldsByClass;

		protected string _sXMLID;
		protected DateTime _dtCreatedDate;
		protected DateTime _dtChangedDate;
		protected bool _bActive;
		/// <summary>
		/// Not serialized; the XMLManager and Database properties fetch these again through the
		/// abstract getters whenever they are null.
		/// </summary>
		[NonSerialized]
		protected OFCXMLManager _objXMLManager;
		[NonSerialized]
		protected GSIDatabase _objDatabase;
		/// <summary>
		/// Starts true, but every constructor calls OnInit, whose base version runs ClearFields and
		/// resets this to false.
		/// </summary>
		protected bool _bChanged = true;

		#region Abstract Methods

		/// <summary>
		/// Called first from OnInit, inside the base constructor, so it runs before the derived
		/// constructor body.
		/// </summary>
		protected abstract void InitializeObjects();
		/// <summary>
		/// Called last by ClearFields, after the base fields have been reset.
		/// </summary>
		protected abstract void Clear();
		/// <summary>
		/// Run by the changed strategy after OnPreLoad and before loading starts; an exception here
		/// stops the load.
		/// </summary>
		protected abstract void CheckForLoad(OFCSessionKey objKey);
		/// <summary>
		/// Run by the changed strategy after OnPrePost and before DoPost; an exception here stops
		/// the post.
		/// </summary>
		protected abstract void CheckForPost(OFCSessionKey objKey);
		protected abstract GSIDatabase GetDatabase();
		protected abstract OFCXMLManager GetXMLManager();
		#endregion

		#region Static Methods

		/// <summary>
		/// The first call finds the cache null, so ContainsKey throws NullReferenceException and
		/// the catch creates the table and loads this type. Later types are loaded on their first
		/// miss.
		/// </summary>
		private static ArrayList GetRequiredFields(Type objType)
		{
			try
			{
				if(!_mapFieldsByClass.ContainsKey(objType))
				{
					LoadTypeFieldInfo(objType);
				}
				return (ArrayList) (_mapFieldsByClass[objType]);
			}
			catch(NullReferenceException)
			{
				_mapFieldsByClass = new Hashtable();
				LoadTypeFieldInfo(objType);
				return (ArrayList) (_mapFieldsByClass[objType]);
			}
		}

		/// <summary>
		/// Reflects over public and non-public instance fields and records one pair per matching
		/// validator attribute, so a field with several such attributes appears several times.
		/// </summary>
		private static void LoadTypeFieldInfo(Type objType)
		{
			ArrayList arListFields;
			FieldInfo[] aFields;
			object[] aAttribs;


			arListFields = new ArrayList();

			aFields = objType.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

			foreach(FieldInfo objField in aFields)
			{
				aAttribs = objField.GetCustomAttributes(typeof(OFCARequiredFieldValidator), true);
				foreach(Attribute objValidator in aAttribs)
				{
					try
					{
						arListFields.Add(new FieldAndValidator(objField, (OFCARequiredFieldValidator) objValidator));
					}
					catch(InvalidCastException)
					{}
				}
			}
			// If the type is already present, Add throws ArgumentException and the list already
			// stored is kept.
			try
			{
				_mapFieldsByClass.Add(objType, arListFields);
			}
			catch(ArgumentException)
			{}
		}

		#endregion

		#region Class Constructors

		/// <summary>
		/// Builds an empty entity: OnInit creates objects and resets fields, and nothing is loaded.
		/// </summary>
		protected OFCBasicEntity() 
		{
			OnInit();
		}

		/// <summary>
		/// Loads right after initialization while the entity is still on its initial changed
		/// strategy, so the full load sequence runs; a BRAVAFENEntityNotFoundInDatabaseException
		/// from DoLoad surfaces as OFCItemDoesNotExistsException.
		/// </summary>
		protected OFCBasicEntity(int iID)
		{
			this.OnInit();
			this.ID = iID;
			this.Load();
		}

		/// <summary>
		/// Same as the ID-only constructor, but the session key reaches the load hooks and
		/// CheckForLoad.
		/// </summary>
		protected OFCBasicEntity(int iID, OFCSessionKey objKey)
		{
			this.OnInit();
			this.ID = iID;
			this.Load(objKey);
		}

		/// <summary>
		/// InitializeObjects runs before ClearFields so the derived objects already exist when
		/// Clear runs at the end of ClearFields.
		/// </summary>
		protected virtual void OnInit()
		{
			this.InitializeObjects();
			this.ClearFields();
		}

		#endregion

		/// <summary>
		/// Pairs a field with one required-field validator for CheckRequiredFields.
		/// </summary>
		private class FieldAndValidator
		{
			private FieldInfo _objField;
			private OFCARequiredFieldValidator _objValidator;

			public FieldAndValidator(FieldInfo objField, OFCARequiredFieldValidator objValidator)
			{
				this._objField = objField;
				this._objValidator = objValidator;
			}

			public FieldInfo Field
			{
				get
				{
					return this._objField;
				}
			}

			public OFCARequiredFieldValidator Validator
			{
				get
				{
					return this._objValidator;
				}
			}
		}

		/// <summary>
		/// Holds one shared loading comparer and one common comparer. Each getter builds the
		/// factory on first access, when reading _objFactory throws NullReferenceException. The
		/// comparers hold no fields, so all entities share them.
		/// </summary>
		private class OFCPropertyComparerFactory
		{
			private static OFCPropertyComparerFactory _objFactory;
			private OFCIPropertyComparer _objLoadingComparer;
			private OFCIPropertyComparer _objCommonComparer;

			public static OFCIPropertyComparer LoadingComparer
			{
				get
				{
					try
					{
						return _objFactory._objLoadingComparer;
					}
					catch(NullReferenceException)
					{
						_objFactory = new OFCPropertyComparerFactory();
						return _objFactory._objLoadingComparer;
					}
				}
			}

			public static OFCIPropertyComparer CommonComparer
			{
				get
				{
					try
					{
						return _objFactory._objCommonComparer;
					}
					catch(NullReferenceException)
					{
						_objFactory = new OFCPropertyComparerFactory();
						return _objFactory._objCommonComparer;
					}
				}
			}

			private OFCPropertyComparerFactory()
			{
				this._objLoadingComparer = new OFCPropertyOnLoadingComparer();
				this._objCommonComparer = new OFCPropertyCommonComparer();
			}
		}

		/// <summary>
		/// Used while loading: returns the new value and leaves the changed flag, date and strategy
		/// untouched, so values read from the database do not count as changes.
		/// </summary>
		private class OFCPropertyOnLoadingComparer : OFCIPropertyComparer
		{
			public object Compare(object objOldValue, object objNewValue, ref bool bChanged, ref DateTime dtChanged, ref OFCIEntityDataStrategy objDataStrategy)
			{
				return objNewValue;
			}
		}

		/// <summary>
		/// Always returns the new value. When it differs from the old one, it sets the changed
		/// flag, stamps the changed date with the current time and switches the entity to the
		/// changed strategy. Example: old 0, new 5 is a change; old null, new null returns null
		/// with no change; old "a", new "a" is no change.
		/// </summary>
		private class OFCPropertyCommonComparer : OFCIPropertyComparer
		{
			public object Compare(object objOldValue, object objNewValue, ref bool bChanged, ref DateTime dtChanged, ref OFCIEntityDataStrategy objDataStrategy)
			{
				try
				{
					if(objOldValue == null && objNewValue == null)
					{
						return null;
					}
					else if(objOldValue==null || !objOldValue.Equals(objNewValue))
					{
						bChanged = true;
						dtChanged = DateTime.Now;
						objDataStrategy = OFCEntityDataStrategyFactory.ChangedStrategy;
					}
				}
				catch(NullReferenceException)
				{
					// If Equals throws NullReferenceException, a non-null new value still counts
					// as a change.
					if(objNewValue != null)
					{
						bChanged = true;
						dtChanged = DateTime.Now;
						objDataStrategy = OFCEntityDataStrategyFactory.ChangedStrategy;
					}
				}
				return objNewValue;
			}
		}

		/// <summary>
		/// The changed flag, date and strategy are passed by reference so the comparer updates the
		/// entity's own fields in place.
		/// </summary>
		private interface OFCIPropertyComparer
		{
			object Compare(object objOldValue, object objNewValue, ref bool bChanged, ref DateTime dtChanged, ref OFCIEntityDataStrategy objDataStrategy);
		}

		/// <summary>
		/// Holds one shared changed strategy and one original strategy, built on first access
		/// inside a lock. Neither strategy has fields, so entities share and swap the same
		/// instances.
		/// </summary>
		private class OFCEntityDataStrategyFactory
		{
			private static readonly object _objStrategyThreadLocker = new object();
			private static OFCEntityDataStrategyFactory _objFactory = null;
			private OFCIEntityDataStrategy _objChangedStrategy;
			private OFCIEntityDataStrategy _objOriginalStrategy;

			public static OFCIEntityDataStrategy OriginalStrategy
			{
				get
				{
					try
					{
						return _objFactory._objOriginalStrategy;
					}
					catch(NullReferenceException)
					{
						lock(_objStrategyThreadLocker)
						{
							_objFactory = new OFCEntityDataStrategyFactory();
							return _objFactory._objOriginalStrategy;
						}
					}
				}
			}
			public static OFCIEntityDataStrategy ChangedStrategy
			{
				get
				{
					try
					{
						return _objFactory._objChangedStrategy;
					}
					catch(NullReferenceException)
					{
						lock(_objStrategyThreadLocker)
						{
							_objFactory = new OFCEntityDataStrategyFactory();
							return _objFactory._objChangedStrategy;
						}
					}
				}
			}

			private OFCEntityDataStrategyFactory()
			{
				this._objChangedStrategy = new OFCChangedEntityDataStrategy();
				this._objOriginalStrategy = new OFCOriginalEntityDataStrategy();
			}
		}

		/// <summary>
		/// Installed after a successful load or post. Both calls are empty, so Load or Post through
		/// this strategy does nothing until a setter switches the entity back.
		/// </summary>
		private class OFCOriginalEntityDataStrategy : OFCIEntityDataStrategy
		{
			public void LoadEntity(OFCBasicEntity objItem, OFCSessionKey objKey)
			{}
			public void PostEntity(OFCBasicEntity objItem, OFCSessionKey objKey)
			{}
		}

		private class OFCChangedEntityDataStrategy : OFCIEntityDataStrategy
		{
			/// <summary>
			/// Runs OnPreLoad, CheckForLoad, DoLoad with the loading comparer installed, then
			/// OnAfterLoad, and only then switches to the original strategy.
			/// </summary>
			public void LoadEntity(OFCBasicEntity objItem, OFCSessionKey objKey)
			{
				
				objItem.OnPreLoad(objKey);
				
				objItem.CheckForLoad(objKey);
				
				try
				{
					objItem.StartLoading();
					objItem.DoLoad(objKey);
				}
				catch(BRAVAFENEntityNotFoundInDatabaseException)
				{
					// The switch to the original strategy is skipped on this path, so a later Load
					// runs the whole sequence again.
					throw new  OFCItemDoesNotExistsException();
				}
				finally
				{
					// Always restores the common comparer and clears the changed flag, even when
					// DoLoad throws.
					objItem.StopLoading();
				}

				objItem.OnAfterLoad(objKey);

				objItem._objDataStrategy = OFCEntityDataStrategyFactory.OriginalStrategy;
			}
			public void PostEntity(OFCBasicEntity objItem, OFCSessionKey objKey)
			{
				objItem.OnPrePost(objKey);
				
				objItem.CheckForPost(objKey);
				
				// Read before DoPost so OnAfterPost learns whether the entity was new before
				// saving, even if DoPost assigns an ID.
				bool bNew = objItem.IsNew();
				objItem.DoPost(objKey);

				objItem.OnAfterPost(objKey, bNew);

				// A second Post with no setter change in between therefore does nothing.
				objItem._objDataStrategy = OFCEntityDataStrategyFactory.OriginalStrategy;
			}
		}

		protected interface OFCIEntityDataStrategy
		{
			void LoadEntity(OFCBasicEntity objItem, OFCSessionKey objKey);
			void PostEntity(OFCBasicEntity objItem, OFCSessionKey objKey);
		}

		#region Properties

		/// <summary>
		/// Routed through ChangedProperty, so assigning a different ID marks the entity changed;
		/// IsNew treats 0 as unsaved.
		/// </summary>
		public override int ID
		{
			get
			{
				return base.ID;
			}

			set
			{
				base.ID = (int) this.ChangedProperty(this.ID, value);
			}
		}
		
		public string XMLID
		{
			get
			{
				return this._sXMLID;
			}
			set
			{
				this._sXMLID = (string) this.ChangedProperty(this._sXMLID, value);
			}
		}

		/// <summary>
		/// Setting a date through the property counts as a change; OnPrePost writes the fields
		/// directly so its stamps bypass the comparer.
		/// </summary>
		public DateTime CreatedDate
		{
			get
			{
				return this._dtCreatedDate;
			}
			set
			{
				this._dtCreatedDate = (DateTime) this.ChangedProperty(this._dtCreatedDate, value);
			}
		}

		public DateTime ChangedDate
		{
			get
			{
				return this._dtChangedDate;
			}
			set
			{
				this._dtChangedDate = (DateTime) this.ChangedProperty(this._dtChangedDate, value);
			}
		}

		public bool Active
		{
			get
			{
				return this._bActive;
			}

			set
			{
				this._bActive = (bool) ChangedProperty(this._bActive, value);
			}
		}

		public bool Changed
		{
			get
			{
				return this._bChanged;
			}
		}

		/// <summary>
		/// Fetched once from GetDatabase and cached until the field is null again.
		/// </summary>
		protected GSIDatabase Database
		{
			get
			{
				if(this._objDatabase == null)
				{
					this._objDatabase = this.GetDatabase();
				}
				return this._objDatabase;
			}
		}

		protected OFCXMLManager XMLManager
		{
			get
			{
				if(this._objXMLManager == null)
				{
					this._objXMLManager = this.GetXMLManager();
				}
				return this._objXMLManager;
			}
		}

		protected OFCIEntityDataStrategy DataStrategy
		{
			get
			{
				return this._objDataStrategy;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Resets to a fresh state: ID 0, so IsNew is true, an empty XMLID, both dates set to now,
		/// active, and unchanged. ID goes through the setter, so the comparer may record a change,
		/// but _bChanged is cleared right after.
		/// </summary>
		public void ClearFields()
		{
			this.ID = 0;
			this._sXMLID = "";
			this._dtCreatedDate = DateTime.Now;
			this._dtChangedDate = DateTime.Now;
			this._bActive = true;
			this._bChanged = false;
			Clear();
		}

		public virtual void Load()
		{
			this.Load(null);
		}

		/// <summary>
		/// A null strategy makes the call throw NullReferenceException; the catch reinstalls the
		/// changed strategy and retries, while any other NullReferenceException is rethrown.
		/// </summary>
		public virtual void Load(OFCSessionKey objKey)
		{
			try
			{
				this._objDataStrategy.LoadEntity(this, objKey);
			}
			catch(NullReferenceException nullRefException)
			{
				if(this._objDataStrategy == null)
				{
					this.InitializeDataStrategy();
					this._objDataStrategy.LoadEntity(this, objKey);
				}
				else
				{
					throw nullRefException;
				}
			}
		}

		/// <summary>
		/// Swaps in the loading comparer so setters called during DoLoad do not count as changes.
		/// </summary>
		public override void StartLoading()
		{
			this._objPropertyComparer = OFCPropertyComparerFactory.LoadingComparer;
		}
		public override void StopLoading()
		{
			this._objPropertyComparer = OFCPropertyComparerFactory.CommonComparer;
			this._bChanged = false;
		}

		/// <summary>
		/// True only for an entity with a non-zero ID and no change recorded since the last load or
		/// clear.
		/// </summary>
		public bool IsOriginal()
		{
			return !IsNew() && !this._bChanged;
		}
		
		protected virtual void OnPreLoad(OFCSessionKey objKey)
		{}
		protected virtual void OnAfterLoad(OFCSessionKey objKey)
		{}

		protected virtual void DoLoad(OFCSessionKey objKey)
		{	
			GSDatabaseManager.Load(this, this.Database, this.GetXMLNamespace(), GetType().Assembly);
		}
		
		public virtual void Post()
		{
			this.Post(null);
		}

		/// <summary>
		/// Mirrors Load: a null strategy is reinstalled as the changed strategy and the post
		/// retried.
		/// </summary>
		public virtual void Post(OFCSessionKey objKey)
		{
			try
			{
				this._objDataStrategy.PostEntity(this, objKey);
			}
			catch(NullReferenceException nullRefException)
			{
				if(this._objDataStrategy == null)
				{
					this.InitializeDataStrategy();
					this._objDataStrategy.PostEntity(this, objKey);
				}
				else
				{
					throw nullRefException;
				}
			}
		}

		/// <summary>
		/// Stamps CreatedDate for new entities and ChangedDate for changed ones. Overrides should
		/// call the base version to keep these stamps.
		/// </summary>
		protected virtual void OnPrePost(OFCSessionKey objKey)
		{
			if(IsNew())
			{
				this._dtCreatedDate = DateTime.Now;
			}
			if(this._bChanged)
			{
				this._dtChangedDate = DateTime.Now;
			}
		}

		protected virtual void OnAfterPost(OFCSessionKey objKey, bool bIsNew)
		{}

		protected virtual void DoPost(OFCSessionKey objKey)
		{
			GSDatabaseManager.Save(this, this.Database, GetXMLNamespace(), GetType().Assembly);
		}

		/// <summary>
		/// Runs each required-field validator on its field's current value, read by reflection.
		/// This class never calls it, so a derived check such as CheckForPost has to.
		/// </summary>
		protected void CheckRequiredFields()
		{
			ArrayList arListFields;

			arListFields = GetRequiredFields(this.GetType());

			foreach(FieldAndValidator objPair in arListFields)
			{
				objPair.Validator.Validate(objPair.Field.GetValue(this));
			}
		}

		public bool IsNew()
		{
			return this.ID==0;
		}

		/// <summary>
		/// Copies base state through GSAItem.Copy, then the entity fields. ID goes through the
		/// copy's setter, so its comparer may switch the copy's strategy; _bChanged is assigned
		/// afterwards, so the copy keeps the source's changed flag.
		/// </summary>
		public override GSAItem Copy()
		{
			OFCBasicEntity objCopy;

			objCopy = (OFCBasicEntity) base.Copy();

			objCopy.ID = this.ID;
			objCopy._sXMLID = this._sXMLID;
			objCopy._dtCreatedDate = this._dtCreatedDate;
			objCopy._dtChangedDate = this._dtChangedDate;
			objCopy._bActive = this._bActive;
			objCopy._bChanged = this._bChanged;

			return objCopy;
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// The returned value is what the setter stores. A null comparer is reinstalled as the
		/// common comparer and the call retried; other NullReferenceExceptions are rethrown.
		/// </summary>
		protected virtual object ChangedProperty(object objOldValue, object objNewValue)
		{
			try
			{
				return this._objPropertyComparer.Compare(objOldValue, objNewValue, ref this._bChanged, ref this._dtChangedDate, ref this._objDataStrategy);
			}
			catch(NullReferenceException nullRefException)
			{
				if(this._objPropertyComparer == null)
				{
					this.InitializeComparer();
					return this._objPropertyComparer.Compare(objOldValue, objNewValue, ref this._bChanged, ref this._dtChangedDate, ref this._objDataStrategy);
				}
				throw nullRefException;
			}
		}

		/// <summary>
		/// The typed form the setters call: the value comes back as the property's own type.
		/// </summary>
		protected T ChangedProperty<T>(T objOldValue, T objNewValue)
		{
			return (T) this.ChangedProperty((object) objOldValue, (object) objNewValue);
		}

		protected void InitializeComparer()
		{
			this._objPropertyComparer = OFCPropertyComparerFactory.CommonComparer;
		}
		protected void InitializeDataStrategy()
		{
			this._objDataStrategy = OFCEntityDataStrategyFactory.ChangedStrategy;
		}

		/// <summary>
		/// Reads one row and returns its ID column as an integer. Any exception from the read or
		/// the field lookup yields 0, which IsNew treats as new. Once opened, the command is closed
		/// in every case.
		/// </summary>
		protected int GetIDFromCommand(GSIDatabaseCommand objCommand)
		{
			int iID;

			iID = 0;

			objCommand.Open();
			try
			{
				objCommand.Read();
				iID = objCommand.FieldByName("ID").AsInteger;
			}
			catch
			{}
			finally
			{
				objCommand.Close();
			}
			return iID;
		}
		#endregion

		#region XML Methods

		#region Load

		public virtual void LoadFromXML(string sFileName)
		{
			XmlDocument xmlDoc;
			
			xmlDoc = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			xmlDoc.XmlResolver = null;

			xmlDoc.Load(sFileName);

			this.LoadFromXML(xmlDoc);
		}
		/// <summary>
		/// Expects main node, then an element named after the concrete type, then a row, then
		/// column elements, as WriteToXML produces. Only top-level nodes are searched for the main
		/// node, and only the first matching type element is loaded; if either is missing, nothing
		/// happens.
		/// </summary>
		public virtual void LoadFromXML(XmlDocument docXML)
		{
			XmlNode ndClass;
			
			ndClass = null;

			foreach(XmlNode ndMain in docXML.ChildNodes)
			{
				if(ndMain.Name.CompareTo(this.GetXMLMainNodeName()) == 0)
				{
					ndClass = ndMain;
					break;
				}
			}

			if(ndClass == null) return;
			
			string sName;

			sName = GetType().Name;

			foreach(XmlNode nd in ndClass.ChildNodes)
			{
				if(nd.Name.CompareTo(sName) == 0)
				{
					this.LoadFromXMLNode(nd);
					break;
				}
			}
		}
		
		/// <summary>
		/// Accepts either the type-named element, stepping into its first child (the row), or the
		/// row itself, as OFCBasicList passes it. Values go through the setters with the common
		/// comparer, so any differing value marks the entity changed.
		/// </summary>
		public virtual void LoadFromXMLNode(XmlNode ndNode)
		{
			if(ndNode.Name.CompareTo(GetType().Name) == 0)
			{
				ndNode = ndNode.FirstChild;
			}
			string sColumnName;
			string sValue;

			foreach(XmlNode nd in ndNode.ChildNodes)
			{
				sColumnName = nd.Name;
				sValue = nd.InnerText;

				this.SetProperty(sColumnName, sValue);
			}
		}

		/// <summary>
		/// Finds the item whose column attribute equals the field name and sets the property named
		/// by its property attribute. The lowercased type attribute picks the conversion: "object"
		/// means a sub-entity whose XMLID gets the value. Columns with no item, or naming a missing
		/// property, are ignored.
		/// </summary>
		protected void SetProperty(string sFieldName, string sFieldValue)
		{
			// if the field is ID it must be set to the XMLID cause its the ID from outside
			if(sFieldName.CompareTo("ID") == 0)
			{
				this.XMLID = sFieldValue;
				return;
			}

			XmlElement docStructure;
			XmlNodeList aItems;
			string sName;
			string sTypeName;
			string sType;
			PropertyInfo objProperty;
			MethodInfo objInfoGet;
			OFCBasicEntity objSubEntity;

			// The structure resource is loaded and parsed again on every call.
			docStructure = GetXML(GetType(), GetXMLNamespace()).DocumentElement;

			aItems = docStructure.GetElementsByTagName("item");

			foreach(XmlNode nd in aItems)
			{
				// Every item needs a column attribute; property and type are read only from the
				// matching item.
				sName = nd.Attributes["column"].InnerText;
				if(sName.CompareTo(sFieldName) == 0)
				{
					sTypeName = nd.Attributes["property"].InnerText;
					sType = nd.Attributes["type"].InnerText.ToLower();
					objProperty = GetType().GetProperty(sTypeName);
					if(objProperty != null)
					{
						if(sType.CompareTo("object") != 0)
						{
							MethodInfo objSet;
							objSet = objProperty.GetSetMethod();
							objSet.Invoke(this, new object[]{GetPrimitiveObject(sFieldValue, sType)});
							break;
						}
						else
						{
							objInfoGet = objProperty.GetGetMethod();
							objSubEntity = (OFCBasicEntity) objInfoGet.Invoke(this, null);
							// Only the sub-entity's XMLID is set; its other fields are not loaded
							// here.
							objSubEntity.XMLID = sFieldValue;
							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Int, double and datetime are parsed with the current culture. Boolean accepts "true" or
		/// "false" in any case; otherwise it is true only for "1" after trimming, so "0" or "yes"
		/// give false. Binary and unknown types give null.
		/// </summary>
		private object GetPrimitiveObject(string sValue, string sType)
		{
			if(sType == "string")
			{
				return sValue;
			}
			else if(sType == "int")
			{
				return Convert.ToInt32(sValue);
			}
			else if(sType == "double")
			{
				return Convert.ToDouble(sValue);
			}
			else if(sType == "datetime")
			{
				return Convert.ToDateTime(sValue);
			}
			else if(sType == "boolean")
			{
				bool bValue;
				try
				{
					bValue = Convert.ToBoolean(sValue);
				}
				catch
				{
					bValue = sValue.Trim().CompareTo("1") == 0;
				}
				return bValue;
			}
			else if(sType == "binary")
			{
				return null;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The resource name is the namespace, a dot, the type name and ".xml", taken from the
		/// type's own assembly: namespace "A.B" and type Customer give "A.B.Customer.xml".
		/// </summary>
		private static XmlDocument GetXML(Type objType, string sXMLNamespace)
		{
			string sXMLName;
			string sComplete;
			Stream objXMLStream;
			XmlDocument docXML;

			sXMLName = objType.Name + ".xml";

			sComplete = sXMLNamespace + ".";

			objXMLStream = objType.Assembly.GetManifestResourceStream(sComplete + sXMLName);

			docXML = new XmlDocument();
			docXML.Load(objXMLStream);

			return docXML;
		}
		#endregion

		#region Write
		public virtual void WriteToXML(string sFileName)
		{
			XmlDocument xmlDoc;
			xmlDoc = WriteToXML();
			xmlDoc.Save(sFileName);
		}
		/// <summary>
		/// Builds the declaration, the main node, an element named after the concrete type, and one
		/// row of mapped columns, the shape LoadFromXML reads back.
		/// </summary>
		public virtual XmlDocument WriteToXML()
		{
			XmlDocument dtXML;
			XmlDeclaration ndDtDeclaration;
			XmlNode ndMainNode;
			XmlNode ndEntityNode;
			XmlNode ndXMLNode;
			
			dtXML = new XmlDocument();

			// Create Xml Declaration
			ndDtDeclaration = dtXML.CreateXmlDeclaration(this.GetXMLVersion(), this.GetXMLEncoding(), null);
			dtXML.AppendChild(ndDtDeclaration);

			// Create Main Node 
			ndMainNode = dtXML.CreateNode(XmlNodeType.Element, this.GetXMLMainNodeName(), "");
			dtXML.AppendChild(ndMainNode);

			// Create Entity Node
			ndEntityNode = this.WriteXMLEntityNode(dtXML);
			ndMainNode.AppendChild(ndEntityNode);

			// Create Entity Nodes
			ndXMLNode = this.WriteToXMLNode(dtXML);
			ndEntityNode.AppendChild(ndXMLNode);

			return dtXML;
		}
		public virtual XmlNode WriteXMLEntityNode(XmlDocument xmlDoc)
		{
			XmlNode ndEntityNode;
			ndEntityNode = xmlDoc.CreateNode(XmlNodeType.Element, GetType().Name, "");
			return ndEntityNode;
		}
		/// <summary>
		/// Visits every public property, and only those for which GetProperty finds a column become
		/// elements.
		/// </summary>
		public virtual XmlNode WriteToXMLNode(XmlDocument xmlDoc)
		{
			// Create Row Node
			XmlNode ndRow;
			ndRow = xmlDoc.CreateNode(XmlNodeType.Element, this.GetXMLRowNodeName(), "");

			PropertyInfo[] aProperties;
			aProperties = GetType().GetProperties();

			string sColumnName, sValue;
			XmlNode ndValue;
			foreach(PropertyInfo objProperty in aProperties)
			{
				sColumnName = "";
				sValue = "";

				if(this.GetProperty(objProperty.Name, ref sColumnName, ref sValue))
				{
					// Create Column Name
					ndValue = xmlDoc.CreateNode(XmlNodeType.Element, sColumnName, "");
					ndValue.InnerText = sValue;
					ndRow.AppendChild(ndValue);
				}
			}
			return ndRow;
		}

		/// <summary>
		/// ID is always written as column "ID", which SetProperty reads back into XMLID rather than
		/// ID. Other values use ToString, with null written as empty text, and "object" types write
		/// the sub-entity's ID. Returns true only when a column name was found.
		/// </summary>
		protected bool GetProperty(string sPropertyName, ref string sColumnName, ref string sValue)
		{
			if(sPropertyName.CompareTo("ID") == 0)
			{
				sColumnName = "ID";
				sValue = this.ID.ToString();
				return true;
			}

			XmlElement docStructure;
			XmlNodeList aItems;
			string sName;
			string sType;
			PropertyInfo objProperty;
			MethodInfo objInfoGet;
			OFCBasicEntity objSubEntity;

			docStructure = GetXML(GetType(), GetXMLNamespace()).DocumentElement;

			aItems = docStructure.GetElementsByTagName("item");

			foreach(XmlNode nd in aItems)
			{
				sName = nd.Attributes["property"].InnerText;
				if(sName.CompareTo(sPropertyName) == 0)
				{
					sColumnName = nd.Attributes["column"].InnerText;
					sType = nd.Attributes["type"].InnerText.ToLower();
					objProperty = GetType().GetProperty(sName);
					if(objProperty != null)
					{
						if(sType.CompareTo("object") != 0)
						{
							MethodInfo objGet;
							objGet = objProperty.GetGetMethod();
							object objValue = objGet.Invoke(this, null);
							sValue = objValue == null ? "" : objValue.ToString();
							break;
						}
						else
						{
							objInfoGet = objProperty.GetGetMethod();
							objSubEntity = (OFCBasicEntity) objInfoGet.Invoke(this, null);
							sValue = objSubEntity.ID.ToString();
							break;
						}
					}
				}
			}
			return sColumnName.Trim().Length > 0;
		}
		#endregion

		#region XML Constant Methods
		
		/// <summary>
		/// Each XML setting comes from the cached XMLManager, so overriding one of these methods
		/// changes a single setting.
		/// </summary>
		protected virtual string GetXMLNamespace()
		{
			return this.XMLManager.GetXMLNamespace();
		}

		protected virtual string GetXMLVersion()
		{
			return this.XMLManager.GetXMLVersion();
		}

		protected virtual string GetXMLEncoding()
		{
			return this.XMLManager.GetXMLEncoding();
		}

		protected virtual string GetXMLRowNodeName()
		{
			return this.XMLManager.GetXMLRowNodeName();
		}

		protected virtual string GetXMLMainNodeName()
		{
			return this.XMLManager.GetXMLMainNodeName();
		}

		#endregion
		#endregion
	}

}
