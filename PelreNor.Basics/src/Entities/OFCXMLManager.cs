/*
 * Supplies XML names for entities and lists: subclasses give the main node name and resource
 * namespace, while version, encoding and row node name have overridable defaults.
 */
namespace PelreNor.Basics.Entities
{
	public abstract class OFCXMLManager
	{
		public abstract string GetXMLMainNodeName();
		public abstract string GetXMLNamespace();
	
		public virtual string GetXMLVersion()
		{
			return "1.0";
		}
	
		public virtual string GetXMLEncoding()
		{
			return "utf-8";
		}
	
		public virtual string GetXMLRowNodeName()
		{
			return "Row";
		}
	}
}
