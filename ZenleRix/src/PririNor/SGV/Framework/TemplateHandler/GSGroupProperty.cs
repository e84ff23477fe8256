namespace PririNor.SGV.Framework.TemplateHandler
{
	/// <summary>
	/// A repeated group read from the content: the list property's name and the text of all its
	/// items, joined with the delimiter.
	/// </summary>
	internal class GSGroupProperty
	{
		private string _sName;
		private string _sValue;
		private char _cDelimiter;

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

		public char Delimiter
		{
			get { return _cDelimiter; }
			set { _cDelimiter = value; }
		}

		/// <summary>
		/// The text of each item; none for an empty group.
		/// </summary>
		public string[] GetItemsValues()
		{
			if (string.IsNullOrEmpty(_sValue))
				return new string[0];
			return _sValue.Split(_cDelimiter);
		}
	}
}
