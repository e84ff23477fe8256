// Stand-in for the CAD program's managed API: selection filters, options, results and sets.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// A filter of typed values: entity type (0, DXF names with wildcards, comma separated), layer
    /// (8) and block name (2), grouped by -4 "&lt;or" ... "or&gt;", "&lt;and", "&lt;not", "&lt;xor";
    /// values outside a group must all match.
    /// </summary>
    public class SelectionFilter
    {
        private readonly TypedValue[] _arrValues;

        public SelectionFilter(TypedValue[] value)
        {
            _arrValues = value ?? new TypedValue[0];
        }

        internal bool Matches(Entity objEntity)
        {
            int iIndex = 0;
            return Evaluate(objEntity, ref iIndex, "and", null);
        }

        private bool Evaluate(Entity objEntity, ref int iIndex, string sOperator, string sCloser)
        {
            List<bool> lstResults = new List<bool>();
            while (iIndex < _arrValues.Length)
            {
                TypedValue objValue = _arrValues[iIndex];
                if (objValue.TypeCode == (short)DxfCode.Operator)
                {
                    string sText = Convert.ToString(objValue.Value).Trim().ToLowerInvariant();
                    iIndex++;
                    if (sText.StartsWith("<", StringComparison.Ordinal))
                    {
                        lstResults.Add(Evaluate(objEntity, ref iIndex, sText.Substring(1), sText.Substring(1) + ">"));
                        continue;
                    }
                    if (sText == sCloser)
                    {
                        break;
                    }
                    throw new Runtime.Exception(ErrorStatus.InvalidInput, "unbalanced selection filter at " + sText);
                }
                lstResults.Add(Test(objEntity, objValue));
                iIndex++;
            }
            switch (sOperator)
            {
                case "or": return lstResults.Exists(bResult => bResult);
                case "xor": return lstResults.FindAll(bResult => bResult).Count == 1;
                case "not": return lstResults.Count > 0 && !lstResults[0];
                default: return lstResults.TrueForAll(bResult => bResult);
            }
        }

        private static bool Test(Entity objEntity, TypedValue objValue)
        {
            string sPattern = Convert.ToString(objValue.Value);
            switch (objValue.TypeCode)
            {
                case (short)DxfCode.Start:
                    return WildcardMatch(RXObject.GetClass(objEntity.GetType()).DxfName, sPattern);
                case (short)DxfCode.LayerName:
                    return WildcardMatch(objEntity.Layer, sPattern);
                case (short)DxfCode.BlockName:
                    return objEntity is BlockReference && WildcardMatch(((BlockReference)objEntity).Name, sPattern);
                // Only group codes 0, 8 and 2 are tested here, and any other throws, while AutoCAD
                // also filters on codes such as 62 (color).
                default:
                    throw new Runtime.Exception(ErrorStatus.NotImplementedYet, "the stand-in does not filter on group code " + objValue.TypeCode);
            }
        }

        /// <summary>
        /// Whether the name matches one of the comma separated patterns (* any run, ? any one
        /// character, # a digit, @ a letter; case ignored).
        /// </summary>
        private static bool WildcardMatch(string sName, string sPatterns)
        {
            foreach (string sPattern in sPatterns.Split(','))
            {
                // Only * ? # @ act as wildcards here; AutoCAD also gives . ~ [ ] and the backquote
                // special meaning, which this stub matches literally.
                string sRegex = "^" + Regex.Escape(sPattern.Trim()).Replace("\\*", ".*").Replace("\\?", ".").Replace("\\#", "[0-9]").Replace("@", "[A-Za-z]") + "$";
                if (Regex.IsMatch(sName ?? "", sRegex, RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class SelectionTextInputEventArgs : EventArgs
    {
        internal SelectionTextInputEventArgs(string sInput)
        {
            Input = sInput;
        }

        public string Input { get; private set; }
    }

    public delegate void SelectionTextInputEventHandler(object sender, SelectionTextInputEventArgs e);

    public class PromptSelectionOptions
    {
        private readonly KeywordCollection _colKeywords = new KeywordCollection();

        public string MessageForAdding { get; set; }
        public string MessageForRemoval { get; set; }
        public bool SingleOnly { get; set; }

        public KeywordCollection Keywords
        {
            get { return _colKeywords; }
        }

        /// <summary>
        /// Raised when a keyword is typed at the selection prompt; the selection goes on.
        /// </summary>
        public event SelectionTextInputEventHandler KeywordInput;

        internal void OnKeywordInput(string sKeyword)
        {
            if (KeywordInput != null)
            {
                KeywordInput(this, new SelectionTextInputEventArgs(sKeyword));
            }
        }
    }

    public class SelectionSet
    {
        private readonly List<ObjectId> _lstIds;

        internal SelectionSet(List<ObjectId> lstIds)
        {
            _lstIds = lstIds;
        }

        /// <summary>
        /// The ids of the selected objects, under the name the add-in calls.
        /// </summary>
        public ObjectId[] GetObjectIds()
        {
            return _lstIds.ToArray();
        }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus enStatus, SelectionSet objValue)
        {
            Status = enStatus;
            Value = objValue;
        }

        public PromptStatus Status { get; private set; }
        public SelectionSet Value { get; private set; }
    }
}
