/*
 * Base for lists of entities that load from the database or from XML and save by posting each
 * element. Load runs OnPreLoad, CheckForLoad, DoLoad with IsLoading set, then OnAfterLoad; Post
 * runs the matching post hooks around DoPost. XML export writes a main node holding an element
 * named after the element type, with one row per entity; import reads that shape back and creates
 * one entity per row.
 */
using System;
using PririNor.Collections;
using PririNor.Database;
using PririNor.Utilities;
using System.Xml;
using System.Reflection;

namespace PelreNor.Basics.Entities
{
	[Serializable]
	public abstract class OFCBasicList : GSList
	{
		[NonSerialized]
		protected bool _bLoading;
		/// <summary>
		/// Not serialized; XMLManager and Database fetch these again through the abstract getters
		/// when null.
		/// </summary>
		[NonSerialized]
		protected OFCXMLManager _objXMLManager;
		[NonSerialized]
		protected GSIDatabase _objDatabase;

		#region Abstract Methods
		protected abstract GSIDatabaseCommand GetCommand();
		protected abstract GSIDatabase GetDatabase();
		protected abstract OFCXMLManager GetXMLManager();
		#endregion

		#region Class Constructors

		public OFCBasicList(GSAItem objOwner): base(objOwner)
		{}

		public OFCBasicList()
		{}

		#endregion

		#region Properties
		public bool IsLoading
		{
			get
			{
				return this._bLoading;
			}
		}

		/// <summary>
		/// The getter casts the stored item, so the list must hold only OFCBasicEntity instances;
		/// the setter stores the value without a check.
		/// </summary>
		public OFCBasicEntity this[int iIndex]
		{
			get
			{
				return (OFCBasicEntity) this._objItemList[iIndex];
			}
			set
			{
				this._objItemList[iIndex] = value;
			}
		}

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
		#endregion

		#region Public Methods

		public virtual void Load()
		{
			this.Load(null);
		}

		public virtual void Load(OFCSessionKey objKey)
		{
			this.OnPreLoad(objKey);

			this.CheckForLoad(objKey);

			// IsLoading is true while DoLoad runs, so code reached from it can tell a load apart
			// from other changes.
			this._bLoading = true;

			DoLoad(objKey);

			this._bLoading = false;

			this.OnAfterLoad(objKey);
		}

		protected virtual void OnPreLoad(OFCSessionKey objKey)
		{}
		protected virtual void OnAfterLoad(OFCSessionKey objKey)
		{}

		protected virtual void CheckForLoad(OFCSessionKey objKey)
		{}

		protected virtual void DoLoad(OFCSessionKey objKey)
		{
			GSDatabaseManager.LoadList(this, GetCommand(), this.Database, GetXMLNamespace(), GetType().Assembly);
		}

		public virtual void Post()
		{
			this.Post(null);
		}

		public virtual void Post(OFCSessionKey objKey)
		{
			this.OnPrePost(objKey);

			this.CheckForPost(objKey);

			this.DoPost(objKey);

			this.OnAfterPost(objKey);
		}
		protected virtual void OnPrePost(OFCSessionKey objKey)
		{}

		protected virtual void OnAfterPost(OFCSessionKey objKey)
		{}

		protected virtual void CheckForPost(OFCSessionKey objKey)
		{}

		/// <summary>
		/// Each entity's own strategy decides whether anything is saved, so entities unchanged
		/// since their last load or post do nothing. An exception from one entity stops the loop
		/// before later entities are posted.
		/// </summary>
		protected virtual void DoPost(OFCSessionKey objKey)
		{
			foreach(OFCBasicEntity objEntity in this)
			{
				objEntity.Post(objKey);
			}
		}
		#endregion

		#region XML Methods

		#region Load

		public virtual void LoadFromXML(string sFileName)
		{
			XmlDocument xmlDoc;
			
			xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;

			xmlDoc.Load(sFileName);

			this.LoadFromXML(xmlDoc);
		}
		
		public virtual void LoadFromXML(XmlDocument docXML)
		{
			XmlNode ndClass;
			
			try
			{
				// GetElementsByTagName searches the whole document, so the main node may be
				// nested, unlike the entity's search of top-level nodes only.
				ndClass = docXML.GetElementsByTagName(this.GetXMLMainNodeName())[0];
			}
			catch
			{
				return;
			}

			string sName;

			// This name must match the element WriteListToXML writes for the element type.
			sName = this.GetElementType().Name;

			foreach(XmlNode nd in ndClass.ChildNodes)
			{
				if(nd.Name.CompareTo(sName) == 0)
				{
					this.LoadListFromXMLNode(nd);
					break;
				}
			}
		}
		
		/// <summary>
		/// Creates each entity through the element type's public parameterless constructor and
		/// passes it the row node, which LoadFromXMLNode reads directly as columns. Entities are
		/// added in document order.
		/// </summary>
		protected void LoadListFromXMLNode(XmlNode ndNode)
		{
			Assembly asmStorer;
			OFCBasicEntity objEntity;

			foreach(XmlNode nd in ndNode.ChildNodes)
			{
				asmStorer = this.GetElementType().Assembly;
				objEntity = (OFCBasicEntity) asmStorer.CreateInstance(this.GetElementType().FullName);
				objEntity.LoadFromXMLNode(nd);
				this.Add(objEntity);
			}
		}
		#endregion

		#region Write
		public virtual void WriteToXML(string sFileName)
		{
			XmlDocument xmlDoc;
			xmlDoc = WriteToXML();
			xmlDoc.Save(sFileName);
		}
		public virtual XmlDocument WriteToXML()
		{
			XmlDocument dtXML;
			XmlDeclaration ndDtDeclaration;
			XmlNode ndMainNode;
			
			dtXML = new XmlDocument();

			// Create Xml Declaration
			ndDtDeclaration = dtXML.CreateXmlDeclaration(this.GetXMLVersion(), this.GetXMLEncoding(), null);
			dtXML.AppendChild(ndDtDeclaration);

			// Create Main Node 
			ndMainNode = dtXML.CreateNode(XmlNodeType.Element, this.GetXMLMainNodeName(), "");
			dtXML.AppendChild(ndMainNode);

			// Create Entity Nodes
			ndMainNode.AppendChild(this.WriteListToXML(dtXML));

			return dtXML;
		}
		/// <summary>
		/// Each entity writes its own row node, with the row name from its own XMLManager.
		/// </summary>
		public virtual XmlNode WriteListToXML(XmlDocument xmlDoc)
		{
			XmlNode ndMainNode;
			ndMainNode = xmlDoc.CreateNode(XmlNodeType.Element, this.GetElementType().Name, "");
			
			foreach(OFCBasicEntity objEntity in this)
			{
				ndMainNode.AppendChild(objEntity.WriteToXMLNode(xmlDoc));
			}
			return ndMainNode;
		}
		#endregion

		#region XML Constant Methods
		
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
