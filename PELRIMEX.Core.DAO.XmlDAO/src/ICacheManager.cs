using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// This interface is used by classes implementing IXmlDB, which are typically
	/// based on key dictionaries for caching items extracted from storage
	/// </summary>
	internal interface ICacheManager<TKey, TValue>
	{
		void Clear();
		bool Contains(TKey objKey);
		/// <summary>
		/// Callers check Contains first and then call GetItem.
		/// </summary>
		TValue GetItem(TKey objKey);
		IList<TKey> GetKeys();
		void Remove(TKey objKey);
		/// <summary>
		/// Callers use Update both to add new entries and to replace existing ones.
		/// </summary>
		void Update(TKey objKey, TValue objValue);
	}
}
