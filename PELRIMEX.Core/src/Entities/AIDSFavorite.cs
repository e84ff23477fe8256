/*
 * Base for favorites kept in a favorite group: subclasses supply Name, Number, ObjectNumber and
 * Copy, while the group given at construction stays fixed. Equality and hashing rest only on
 * Number and the concrete type.
 */
using System;

namespace PELRIMEX.Core.Entities
{
	public abstract class AIDSFavorite : IIDSFavorite
	{
		private PELRIMEXFavoriteGroup _objGroup;
		
		public abstract string Name { get; }
		
		public abstract string Number { get; }
		
		public abstract string ObjectNumber { get; }
		
		public abstract IIDSFavorite Copy(PELRIMEXFavoriteGroup objNewGroup);
		
		public AIDSFavorite (PELRIMEXFavoriteGroup objGroup)
		{
			_objGroup = objGroup;
		}
		
		public PELRIMEXFavoriteGroup Group {
			get {
				return _objGroup;
			}
		}

		public override bool Equals (object obj)
		{
			IIDSFavorite objOther = obj as IIDSFavorite;
			if (objOther == null) {
				return false;
			}
			// Numbers are compared ignoring case, and GetHashCode hashes them ignoring case too.
			return GetType().Equals(objOther.GetType()) 
				&& Number.Equals (objOther.Number, System.StringComparison.InvariantCultureIgnoreCase);
		}

		public override int GetHashCode ()
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode (Number);
		}
	}
}
