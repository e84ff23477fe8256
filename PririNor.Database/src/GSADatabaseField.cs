/*
 * Base for field accessors: each setter discards its value and each getter returns a default, so a
 * subclass overrides only the conversions it supports.
 */
using System;

namespace PririNor.Database
{
	/// <summary>
	/// Summary description for GSADatabaseField.
	/// </summary>
	public abstract class GSADatabaseField
	{
		public virtual string Name
		{ 
			set{}
			get{return "";}
		}
		public virtual string Value
		{ 
			set{}
			get{return "";}
		}
		public virtual int AsInteger
		{ 
			set{}
			get{return 0;}
		}
		public virtual string AsString
		{ 
			set{}
			get{return "";}
		}
		public virtual double AsDouble
		{ 
			set{}
			get{return 0;}
		}
		public virtual bool AsBoolean
		{ 
			set{}
			get{return false;}
		}
		public virtual System.DateTime AsDateTime
		{ 
			set{}
			// Unlike the other defaults, this one changes on every read, because it is the current
			// local time.
			get{return System.DateTime.Now;}
		}
		public virtual byte[] AsBinary
		{ 
			set{}
			get{return null;}
		}
	}
}
