// Stand-in for the CAD program's managed API: prompt options and results, keywords.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        None = 5000,
        OK = 5100,
        Keyword = -5005,
        Cancel = -5002,
        Error = -5001
    }

    internal class Keyword
    {
        internal Keyword(string sGlobalName, string sLocalName)
        {
            GlobalName = sGlobalName;
            LocalName = sLocalName;
        }

        public string GlobalName { get; private set; }
        public string LocalName { get; private set; }
    }

    public class KeywordCollection
    {
        private readonly List<Keyword> _lstKeywords = new List<Keyword>();
        private string _sDefault;

        internal KeywordCollection()
        {
        }

        internal int Count
        {
            get { return _lstKeywords.Count; }
        }

        /// <summary>
        /// The global name of the keyword taken when Enter is pressed.
        /// </summary>
        public string Default
        {
            get { return _sDefault; }
            set
            {
                if (value != null && !_lstKeywords.Exists(objKeyword => objKeyword.GlobalName == value))
                {
                    throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "no keyword " + value);
                }
                _sDefault = value;
            }
        }

        public void Add(string globalName)
        {
            Add(globalName, globalName);
        }

        public void Add(string globalName, string localName)
        {
            if (string.IsNullOrEmpty(globalName) || _lstKeywords.Exists(objKeyword => string.Equals(objKeyword.GlobalName, globalName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "empty or repeated keyword " + globalName);
            }
            _lstKeywords.Add(new Keyword(globalName, localName));
        }

        /// <summary>
        /// " [A/B/C]", followed by " &lt;default&gt;" unless showNoDefault.
        /// </summary>
        public string GetDisplayString(bool showNoDefault)
        {
            if (_lstKeywords.Count == 0)
            {
                return "";
            }
            string sDefault = _sDefault == null || showNoDefault ? "" : " <" + _lstKeywords.Find(objKeyword => objKeyword.GlobalName == _sDefault).LocalName + ">";
            return " [" + string.Join("/", _lstKeywords.ConvertAll(objKeyword => objKeyword.LocalName).ToArray()) + "]" + sDefault;
        }

        /// <summary>
        /// The keyword an answer names: its local or global name, or a start that only one local
        /// name has (case ignored).
        /// </summary>
        internal Keyword Match(string sAnswer)
        {
            Keyword objExact = _lstKeywords.Find(objKeyword => string.Equals(objKeyword.LocalName, sAnswer, StringComparison.OrdinalIgnoreCase)
                || string.Equals(objKeyword.GlobalName, sAnswer, StringComparison.OrdinalIgnoreCase));
            if (objExact != null || sAnswer.Length == 0)
            {
                return objExact;
            }
            List<Keyword> lstStarting = _lstKeywords.FindAll(objKeyword => objKeyword.LocalName.StartsWith(sAnswer, StringComparison.OrdinalIgnoreCase));
            return lstStarting.Count == 1 ? lstStarting[0] : null;
        }
    }

    public abstract class PromptOptions
    {
        private readonly KeywordCollection _colKeywords = new KeywordCollection();

        protected PromptOptions(string message)
        {
            Message = message;
        }

        /// <summary>
        /// A message with the keywords' display in it and their global names, separated by spaces.
        /// </summary>
        protected PromptOptions(string messageAndKeywords, string globalKeywords)
            : this(messageAndKeywords)
        {
            foreach (string sKeyword in (globalKeywords ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                _colKeywords.Add(sKeyword);
            }
        }

        internal string Message { get; private set; }

        public KeywordCollection Keywords
        {
            get { return _colKeywords; }
        }

        /// <summary>
        /// The prompt as shown: the message, then the keywords and the default when they are not in it.
        /// </summary>
        internal string Display(string sDefault)
        {
            string sText = Message ?? "";
            string sAdded = "";
            if (sText.IndexOf('[') < 0)
            {
                sAdded += _colKeywords.GetDisplayString(true);
            }
            if (sDefault != null && sText.IndexOf('<') < 0)
            {
                sAdded += " <" + sDefault + ">";
            }
            return sAdded.Length == 0 ? sText : sText.TrimEnd(' ', ':') + sAdded + ": ";
        }
    }

    /// <summary>
    /// Unlike AutoCAD's point options, this stub has no AllowNone, base point or dashed line, so
    /// Enter at a point prompt only asks again.
    /// </summary>
    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message)
            : base(message)
        {
        }

    }

    public abstract class PromptNumericalOptions : PromptOptions
    {
        protected PromptNumericalOptions(string message)
            : base(message)
        {
            AllowNegative = true;
            AllowZero = true;
        }

        protected PromptNumericalOptions(string messageAndKeywords, string globalKeywords)
            : base(messageAndKeywords, globalKeywords)
        {
            AllowNegative = true;
            AllowZero = true;
        }

        public bool AllowNone { get; set; }
        public bool AllowZero { get; set; }
        public bool AllowNegative { get; set; }
        public bool AllowArbitraryInput { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public class PromptDoubleOptions : PromptNumericalOptions
    {
        public PromptDoubleOptions(string message)
            : base(message)
        {
        }

        public PromptDoubleOptions(string messageAndKeywords, string globalKeywords)
            : base(messageAndKeywords, globalKeywords)
        {
        }

        public double DefaultValue { get; set; }
    }

    /// <summary>
    /// AutoCAD's integer options also have DefaultValue, LowerLimit and UpperLimit; this stub has
    /// none of them.
    /// </summary>
    public class PromptIntegerOptions : PromptNumericalOptions
    {
        public PromptIntegerOptions(string message)
            : base(message)
        {
        }

    }

    public class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message)
            : base(message)
        {
        }

        public bool AllowNone { get; set; }
    }

    /// <summary>
    /// AutoCAD's string options also have DefaultValue and UseDefaultValue; this stub does not.
    /// </summary>
    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message)
            : base(message)
        {
        }

        public bool AllowSpaces { get; set; }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus enStatus, string sStringResult)
        {
            Status = enStatus;
            StringResult = sStringResult;
        }

        public PromptStatus Status { get; private set; }
        public string StringResult { get; private set; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus enStatus, string sStringResult, Point3d ptValue)
            : base(enStatus, sStringResult)
        {
            Value = ptValue;
        }

        public Point3d Value { get; private set; }
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus enStatus, string sStringResult, double dValue)
            : base(enStatus, sStringResult)
        {
            Value = dValue;
        }

        public double Value { get; private set; }
    }

    public class PromptIntegerResult : PromptResult
    {
        internal PromptIntegerResult(PromptStatus enStatus, string sStringResult, int iValue)
            : base(enStatus, sStringResult)
        {
            Value = iValue;
        }

        public int Value { get; private set; }
    }
}
