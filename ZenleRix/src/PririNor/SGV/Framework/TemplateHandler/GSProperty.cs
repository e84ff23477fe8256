namespace PririNor.SGV.Framework.TemplateHandler
{
	/// <summary>
	/// A simple field read from the content: the property name from the template and its text.
	/// </summary>
	internal class GSProperty
	{
		private string _sName;
		private string _sValue;

		public string Name
		{
			get { return _sName; }
			set { _sName = value; }
		}

		public string Value
		{
			get { return _sValue; }
			set { _sValue = value; }
		}
	}
}
