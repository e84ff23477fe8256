/*
 * Models a product with one chain of selected options for each position of its rule, and converts
 * it to and from text. Initialize sizes the selection array to the rule's group count.
 * SetFistSelectedOption fills positions in order and raises change events, while the Read methods
 * replace the whole array from a string. GetPositions builds the position proxies once, lazily,
 * and seeds them with the selections present at that moment. GenerateStringIdentifier writes the
 * option-number format that ReadFinishesFromString reads back, which Clone relies on. The
 * display-number parsers need the positions from GetPositions because they look options up per
 * group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.FinishedProduct
{
    /// <summary>
    /// Represents a finished item (<see cref="IPRODUCT"/> with a <see cref="ISelectedOption"/>
    /// per position of the <see cref="IOPTION_RULE"/>).
    /// </summary>
    public class FinishedItem : AFinshedItemAncestor
    {
        /// <summary>
        /// Static separator between part number and the position descriptions.
        /// </summary>
        public const string G_S_PN_DESCRIPTION_SEPARATOR = "-";

        /// <summary>
        /// Static separator between option positions.
        /// </summary>
        public const string G_S_POSITION_DESCRIPTION_SEPARATOR = "|";

        /// <summary>
        /// Static separator for finishes within positions.
        /// </summary>
        public const string G_S_FINISH_DESCRIPTION_SEPARATOR = "";

        /// <summary>
        /// Static separator between part number and the finishes.
        /// </summary>
        public const string G_S_PN_KEY_SEPARATOR = "|";

        /// <summary>
        /// Static separator for finishes within positions.
        /// </summary>
        public const string G_S_FINISH_KEY_SEPARATOR = "|";

        /// <summary>
        /// Static separator between finish positions.
        /// </summary>
        public const string G_S_POSITION_KEY_SEPARATOR = "@*@";

        /// <summary>
        /// Static no-finish-rule representation;
        /// </summary>
        private const string CONST_S_NO_FINISH_RULE = "(no options)";

        /// <summary>
        /// Set by SetFistSelectedOption and the Changed setter, and reset to false by Initialize.
        /// The Read methods replace selections without touching it.
        /// </summary>
        private bool _bChanged = false;
        /// <summary>
        /// Returned by Handle and passed on by Clone, so the copy carries the same handle.
        /// </summary>
        private string _sHandle;

        /// <summary>
        /// The originally used product object.
        /// </summary>
        private IPRODUCT _objOriginalProduct;

        /// <summary>
        /// The proxy objects describing which options are selected per position.
        /// </summary>
        private IList<FinishedOptionGroupPosition> _lstPositions;

        /// <summary>
        /// The proxy objects describing which positions contain with which proxy options.
        /// </summary>
        private FinishedSelectedOption[] _arrSelectedOptions;

        /// <summary>
        /// Loads the positions and the rule name of this item.
        /// </summary>
        public static void LoadRuleAndPositionInfo(FinishedItem objFinishedProd, IList<FinishedOptionGroupPosition> lstProxyPositions, out string sTitle)
        {
            // Builds one position proxy per group of the product's rule, in rule order, each
            // wrapping a group model made by the factory. The title is the rule description. It
            // becomes the no-options text when there is no rule or when anything in the try block
            // throws, and any positions added before the failure stay in the list.
            IOPTION_RULE objRule = objFinishedProd.Product.Rule;
            if (objRule != null)
            {
                try
                {
                    sTitle = objRule.Description;
                    foreach (IOPTION_GROUP objGroup in objRule.Groups)
                    {
                        lstProxyPositions.Add(ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreatePosition(ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateGroup(objGroup)));
                    }
                }
                catch
                {
                    // Reached when the rule's description or groups, or either factory call,
                    // throws.
                    sTitle = CONST_S_NO_FINISH_RULE;
                }
            }
            else
            {
                sTitle = CONST_S_NO_FINISH_RULE;
            }
        }

        /// <summary>
        /// Loads the positions of this item.
        /// </summary>
        public static void LoadRuleAndPositionInfo(FinishedItem objFinishedProd, IList<FinishedOptionGroupPosition> lstProxyPositions)
        {
            // Same as the overload above without the title. Any exception is swallowed, leaving
            // whatever positions were added so far, and a product without a rule adds none.
            IOPTION_RULE objRule = objFinishedProd.Product.Rule;
            if (objRule != null)
            {
                try
                {
                    foreach (IOPTION_GROUP objGroup in objRule.Groups)
                    {
                        lstProxyPositions.Add(ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreatePosition(ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateGroup(objGroup)));
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// For subclasses, which must call Initialize themselves, since the other members
        /// dereference the fields it sets.
        /// </summary>
        protected FinishedItem() { }

        public FinishedItem(string sHandle, IPRODUCT objProduct)
        {
            this.Initialize(sHandle, objProduct);
        }

        public FinishedItem(string sHandle, IPRODUCT objProduct, string sFinishValue)
        {
            // A null finish string becomes empty so the split in ReadFinishesFromString has input.
            // An empty string resolves no option and leaves every position null.
            if (string.IsNullOrEmpty(sFinishValue))
            {
                sFinishValue = string.Empty;
            }

            // Initialize must run first: ReadFinishesFromString sizes its result from the array
            // length that Initialize creates.
            this.Initialize(sHandle, objProduct);
            this.ReadFinishesFromString(sFinishValue);
        }

        protected void Initialize(string sHandle, IPRODUCT objProduct)
        {
            _objOriginalProduct = objProduct;
            _sHandle = sHandle;

            // A product without a rule gives zero positions. A null product or null group list
            // throws NullReferenceException here, which is caught and also gives zero.
            int iCount = 0;
            try
            {
                if (_objOriginalProduct.Rule != null)
                {
                    iCount = _objOriginalProduct.Rule.Groups.Count;
                }
            }
            catch (NullReferenceException) { }
            // One slot per rule group, all null until filled.
            _arrSelectedOptions = new FinishedSelectedOption[iCount];
            // A freshly initialized item reports no change.
            _bChanged = false;
        }

        public virtual IList<FinishedOptionGroupPosition> GetPositions()
        {
            // Built only on the first call and then cached; later selection changes are not pushed
            // into the cached positions by this method.
            if (_lstPositions == null)
            {
                _lstPositions = new List<FinishedOptionGroupPosition>();
                // Uses the overload without a title, so a rule that fails partway through loading
                // leaves a partial list cached.
                FinishedItem.LoadRuleAndPositionInfo(this, _lstPositions);

                if (this.SelectedOptions != null)
                {
                    // Takes the smaller count so a mismatch between the loaded positions and the
                    // array cannot index past either. Example: 3 positions and 2 selections seed
                    // positions 0 and 1 only.
                    int iCount = Math.Min(_lstPositions.Count, this.SelectedOptions.Length);
                    for (int i = 0; i < iCount; ++i)
                    {
                        _lstPositions[i].SetFirstSelectedOption(this.EditableSelectedOptions[i]);
                    }
                }
            }
            return _lstPositions;
        }

        public virtual FinishedItem Clone()
        {
            // Serializes the selections as option numbers without the part number, which is the
            // format ReadFinishesFromString parses.
            return ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateItem(this.Handle, _objOriginalProduct, this.GenerateStringIdentifier(false));
        }

        /// <summary>
        /// Sets the first <see cref="ISelectedOption"/> for a given position.
        /// </summary>
        /// <param name="iPositionIndex">The index of the position (zero-based).</param>
        /// <param name="objSelectedOption">The <see cref="ISelectedOption"/> that should be set at that position.</param>
        public void SetFistSelectedOption(int iPositionIndex, FinishedSelectedOption objSelectedOption)
        {
            // Clearing a position with null skips the ordering check, so a position can be emptied
            // even when earlier ones are empty.
            if (objSelectedOption != null)
            {
                // A non-null option is ignored silently, with no event, when the index is out of
                // range or an earlier position is still empty.
                if (!CanSetFirstOption(iPositionIndex))
                {
                    return;
                }
            }

            _arrSelectedOptions[iPositionIndex] = objSelectedOption;
            _bChanged = true;

            // SelectedOptionsDisplayNumber and both array views derive from the array just
            // changed, so each gets an event alongside Changed.
            FirePropertyChanged("SelectedOptionsDisplayNumber");
            FirePropertyChanged("SelectedOptions");
            FirePropertyChanged("EditableSelectedOptions");
            FirePropertyChanged("Changed");
        }

        /// <summary>
        /// Indicates whether all positions have a <see cref="ISelectedOption"/> set.
        /// </summary>
        /// <returns>A boolean indicating whether this is the case.</returns>
        public bool IsAllFilled()
        {
            // An item with zero positions counts as filled.
            foreach (ISelectedOption option in _arrSelectedOptions)
            {
                if (option == null)
                {
                    return false;
                }

                // Walks the chain of sub-options. Every option whose sub group has at least one
                // option must have a selected sub-option. Example: a top option with a
                // three-option sub group and no sub selection returns false, while a sub group
                // with zero options needs none.
                for (ISelectedOption current = option; current != null; current = current.SelectedSubOption)
                {
                    if (current.Option != null)
                    {
                        if (current.Option.SubGroup != null)
                        {
                            if (current.Option.SubGroup.Options.Count > 0)
                            {
                                if (current.SelectedSubOption == null)
                                {
                                    return false;
                                }
                            }
                        }

                    }

                }
            }
            return true;
        }

        /// <summary>
        /// Indicates whether a first option for a given position can be changed.
        /// </summary>
        /// <param name="iPositionIndex">The index of the position.</param>
        /// <returns>A boolean indicating whether it is allowed to set the first <see cref="ISelectedOption"/> at the given position.</returns>
        private bool CanSetFirstOption(int iPositionIndex)
        {
            // Rejects indexes outside the array. Example: with 3 positions, index 3 or -1 gives
            // false.
            if (iPositionIndex < 0 || iPositionIndex > (_arrSelectedOptions.Length - 1))
            {
                return false;
            }

            if (iPositionIndex == 0)
            {
                return true;
            }

            // Positions fill left to right: index 2 is allowed only when slots 0 and 1 are both
            // set.
            for (int i = 0; i < iPositionIndex; ++i)
            {
                if (_arrSelectedOptions[i] == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Generates an identifier with the part number and the option numbers per position (inter- and intrapositionally separated)
        /// that is used to compare to another <see cref="FinishedItem"/>s, or to later rebuilt this <see cref="FinishedItem"/>.
        /// </summary>
        /// <param name="bIncludePartNumber">A boolean indicating whether to include the part number.</param>
        /// <returns>A string containing the complete identifier.</returns>
        public string GenerateStringIdentifier(bool bIncludePartNumber)
        {
            // Format: the optional part number and '|', then for each position the option numbers
            // of its chain joined by '|', with positions joined by '@*@'. Example: part number P
            // and positions [A with sub B, C] give 'P|A|B@*@C', or 'A|B@*@C' without the part
            // number.
            StringBuilder sbIdentifier = new StringBuilder();

            if (bIncludePartNumber)
            {
                sbIdentifier.Append(_objOriginalProduct.PartNumber + G_S_PN_KEY_SEPARATOR);
            }

            int iCountPositions = _arrSelectedOptions.Length;

            for (int i = 0; i < iCountPositions; ++i)
            {
                ISelectedOption selectedOption = _arrSelectedOptions[i];
                if (selectedOption == null)
                {
                    // An empty position writes only a position separator. So [null, C] gives
                    // '@*@C', which splits back into an empty first entry that resolves to no
                    // option.
                    sbIdentifier.Append(FinishedItem.G_S_POSITION_KEY_SEPARATOR);
                }
                else
                {
                    do
                    {
                        sbIdentifier.Append(selectedOption.Option.Number);
                        sbIdentifier.Append(FinishedItem.G_S_FINISH_KEY_SEPARATOR);
                        selectedOption = selectedOption.SelectedSubOption;
                    }
                    while (selectedOption != null);

                    // Finish by removing the last FINISH-separator'
                    sbIdentifier.Remove(sbIdentifier.Length - FinishedItem.G_S_FINISH_KEY_SEPARATOR.Length, FinishedItem.G_S_FINISH_KEY_SEPARATOR.Length);

                    // The separator goes only between positions; the last filled position gets
                    // none.
                    if (i < (iCountPositions - 1))
                    {
                        sbIdentifier.Append(FinishedItem.G_S_POSITION_KEY_SEPARATOR);
                    }
                }
            }
            return sbIdentifier.ToString();
        }

        /// <summary>
        /// Generates an identifier with the part number and the option display numbers per position (inter- and intrapositionally separated).
        /// </summary>
        /// <param name="bIncludePartNumber">A boolean indicating whether to include the part number.</param>
        /// <returns>A string containing the complete identifier.</returns>
        public string GenerateDisplayNumberIdentifier(bool bIncludePartNumber)
        {
            // Same layout as GenerateStringIdentifier but with display numbers. Without the part
            // number, ReadFinishesFromDisplayNumbers can read it back when given '@*@' and '|' as
            // separators.
            StringBuilder sbIdentifier = new StringBuilder();

            if (bIncludePartNumber)
            {
                sbIdentifier.Append(_objOriginalProduct.PartNumber + FinishedItem.G_S_PN_KEY_SEPARATOR);
            }

            int iCountPositions = _arrSelectedOptions.Length;

            for (int i = 0; i < iCountPositions; ++i)
            {
                ISelectedOption selectedOption = _arrSelectedOptions[i];
                if (selectedOption == null)
                {
                    sbIdentifier.Append(FinishedItem.G_S_POSITION_KEY_SEPARATOR);
                }
                else
                {
                    do
                    {
                        sbIdentifier.Append(selectedOption.Option.DisplayNumber);
                        sbIdentifier.Append(FinishedItem.G_S_FINISH_KEY_SEPARATOR);
                        selectedOption = selectedOption.SelectedSubOption;
                    }
                    while (selectedOption != null);

                    // Finish by removing the last FINISH-separator
                    sbIdentifier.Remove(sbIdentifier.Length - FinishedItem.G_S_FINISH_KEY_SEPARATOR.Length, FinishedItem.G_S_FINISH_KEY_SEPARATOR.Length);

                    if (i < (iCountPositions - 1))
                    {
                        sbIdentifier.Append(FinishedItem.G_S_POSITION_KEY_SEPARATOR);
                    }
                }
            }
            return sbIdentifier.ToString();
        }

        /// <summary>
        /// Generates an identifier with the part number and the option descriptions per position (inter- and intrapositionally separated).
        /// </summary>
        /// <remarks>
        /// You can compare the descriptions if in the <see cref="IOPTION_LIBRARY"/> no multiple
        /// <see cref="IOPTION"/>s with the same description are allowed for an <see cref="IOPTION_GROUP"/>.
        /// </remarks>
        /// <param name="bIncludePartNumber">A boolean indicating whether to include the part number.</param>
        /// <returns>A string containing the complete identifier.</returns>
        public string GenerateDescriptionIdentifier(bool bIncludePartNumber)
        {
            // Same layout as GenerateStringIdentifier with option descriptions. Nothing in this
            // class parses this format back.
            StringBuilder sbIdentifier = new StringBuilder();

            if (bIncludePartNumber)
            {
                sbIdentifier.Append(_objOriginalProduct.PartNumber + FinishedItem.G_S_PN_KEY_SEPARATOR);
            }

            int iCountPositions = _arrSelectedOptions.Length;

            for (int i = 0; i < iCountPositions; ++i)
            {
                ISelectedOption selectedOption = _arrSelectedOptions[i];
                if (selectedOption == null)
                {
                    sbIdentifier.Append(FinishedItem.G_S_POSITION_KEY_SEPARATOR);
                }
                else
                {
                    do
                    {
                        sbIdentifier.Append(selectedOption.Option.Description);
                        sbIdentifier.Append(FinishedItem.G_S_FINISH_KEY_SEPARATOR);
                        selectedOption = selectedOption.SelectedSubOption;
                    }
                    while (selectedOption != null);

                    // Finish by removing the last FINISH-separator'
                    sbIdentifier.Remove(sbIdentifier.Length - FinishedItem.G_S_FINISH_KEY_SEPARATOR.Length, FinishedItem.G_S_FINISH_KEY_SEPARATOR.Length);

                    if (i < (iCountPositions - 1))
                    {
                        sbIdentifier.Append(FinishedItem.G_S_POSITION_KEY_SEPARATOR);
                    }
                }
            }
            return sbIdentifier.ToString();
        }

        public void ReadFinishesFromDisplayNumbers(string sFinishesPortionValue, string sPositionSeparator, string sOptionSeparator)
        {
            // GetPositions supplies the group for each position, loading the positions if needed.
            // The array is replaced wholesale, sized to the position count, and neither Changed
            // nor any change event is touched.
            _arrSelectedOptions = FinishedItem.DoReadFinishesFromDisplayNumbers(_objOriginalProduct.Library, sFinishesPortionValue, GetPositions(), sPositionSeparator, sOptionSeparator);
        }

        public void ReadCompleteFinishedDisplayNumber(string sCompleteDisplayNumber)
        {
            // Parses a display number with no separators, matching each option by the shortest
            // prefix found in its group. On any mismatch every position becomes null.
            _arrSelectedOptions = FinishedItem.DoReadCompleteFinishedDisplayNumber(_objOriginalProduct.Library, sCompleteDisplayNumber, GetPositions());
        }

        public void ReadCompleteFinishedDisplayNumber(string sCompleteDisplayNumber, string sOptionSeparator)
        {
            // Same, but options are separated by sOptionSeparator, with one token per option and
            // per sub-option.
            _arrSelectedOptions = FinishedItem.DoReadCompleteFinishedDisplayNumber(_objOriginalProduct.Library, sCompleteDisplayNumber, GetPositions(), sOptionSeparator);
        }

        public void ReadFinishesFromString(string sFinishesPortionValue)
        {
            // Sized to the current array length rather than to GetPositions, so this works before
            // positions are loaded.
            _arrSelectedOptions = FinishedItem.ReadFinishesFromString(_objOriginalProduct.Library, sFinishesPortionValue, _arrSelectedOptions.Length);
        }

        /// <summary>
        /// Looks an option up by number anywhere in the library. A FinishedOption whose lookup
        /// failed keeps a null Number, which is how a miss is detected here. A miss, an empty input
        /// or a selected option without an option all give null.
        /// </summary>
        private static FinishedSelectedOption GetNewSelectedOption(ILIBRARY objLibrary, string sOptionNumber)
        {
            if (string.IsNullOrEmpty(sOptionNumber))
            {
                return null;
            }

            FinishedOption objOption = ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateOption(objLibrary, sOptionNumber);
            if (objOption.Number == null)
            {
                return null;
            }
            FinishedSelectedOption selectedOption = ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateSelectedOption(objOption);
            if (selectedOption.Option == null)
            {
                return null;
            }
            return selectedOption;
        }

        /// <summary>
        /// Same as above but by display number within the given group, so equal display numbers in
        /// different groups resolve separately.
        /// </summary>
        private static FinishedSelectedOption GetNewSelectedOption(ILIBRARY objLibrary, IOPTION_GROUP objGroup, string sOptionDisplayNumber)
        {
            if (string.IsNullOrEmpty(sOptionDisplayNumber))
            {
                return null;
            }
            FinishedOption objOption = ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateOption(objLibrary, objGroup, sOptionDisplayNumber);
            if (objOption.Number == null)
            {
                return null;
            }
            FinishedSelectedOption selectedOption = ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateSelectedOption(objOption);
            if (selectedOption.Option == null)
            {
                return null;
            }
            return selectedOption;
        }

        #region Static processing

        public static FinishedSelectedOption[] ReadFinishesFromString(ILIBRARY objLibrary, string sFinishesPortionValue, int iPositionsCount)
        {
            // Example: 'A|B@*@C' splits into 'A|B' and 'C'. The first becomes option A with
            // sub-option B, the second option C. Entries beyond iPositionsCount are dropped, and
            // missing entries leave null.
            string[] arrFinishValuesPerPosition = sFinishesPortionValue.Split(new string[] { FinishedItem.G_S_POSITION_KEY_SEPARATOR }, StringSplitOptions.None);
            FinishedSelectedOption[] arrFinishes = new FinishedSelectedOption[iPositionsCount];

            for (int i = 0; i < arrFinishValuesPerPosition.Length; ++i)
            {
                if (i >= arrFinishes.Length)
                {
                    break;
                }
                string sFinishPositionValue = arrFinishValuesPerPosition[i];
                string[] arrFinishValues = sFinishPositionValue.Split(new string[] { FinishedItem.G_S_FINISH_KEY_SEPARATOR }, StringSplitOptions.None);
                if (arrFinishValues.Length > 0)
                {
                    // The first token is the position's top option. If it cannot be resolved, the
                    // whole position stays null.
                    FinishedSelectedOption objOriginal = GetNewSelectedOption(objLibrary, arrFinishValues[0]);
                    if (objOriginal != null)
                    {
                        FinishedSelectedOption objSelectedOption = objOriginal;
                        // Each later token is chained under the previous one, and the first
                        // unresolvable token ends the chain, keeping what was linked so far.
                        // Example: 'A|X|B' with X unknown gives A alone.
                        for (int j = 1; j < arrFinishValues.Length; ++j)
                        {
                            string sNextFinishValue = arrFinishValues[j];
                            FinishedSelectedOption objOldFinish = objSelectedOption;
                            objSelectedOption = GetNewSelectedOption(objLibrary, sNextFinishValue);
                            if (objSelectedOption == null)
                            {
                                break;
                            }

                            if (objOldFinish != null)
                            {
                                objOldFinish.SetSelectedSubOption(objSelectedOption);
                            }
                        }

                        // Set it only if it was a valid finish value
                        arrFinishes[i] = objOriginal;
                    }
                }
            }
            return arrFinishes;
        }

        public static FinishedSelectedOption[] DoReadFinishesFromDisplayNumbers(ILIBRARY objLibrary, string sFinishesPortionValue, IList<FinishedOptionGroupPosition> lstPositions, string sPositionSeparator, string sOptionSeparator)
        {
            // Without positions there are no groups to look options up in, so nothing is parsed.
            if (lstPositions == null)
            {
                return new FinishedSelectedOption[0];
            }

            // Unlike ReadFinishesFromString, the separators are chosen by the caller and the
            // tokens are display numbers, resolved in the position's group.
            string[] arrFinishValuesPerPosition = sFinishesPortionValue.Split(new string[] { sPositionSeparator }, StringSplitOptions.None);
            int iPositionsCount = lstPositions.Count;

            FinishedSelectedOption[] arrFinishes = new FinishedSelectedOption[iPositionsCount];

            for (int i = 0; i < arrFinishValuesPerPosition.Length; ++i)
            {
                if (i >= arrFinishes.Length)
                {
                    break;
                }
                string sFinishPositionValue = arrFinishValuesPerPosition[i];
                string[] arrFinishValues = sFinishPositionValue.Split(new string[] { sOptionSeparator }, StringSplitOptions.None);
                if (arrFinishValues.Length > 0)
                {
                    // The top option comes from the group of the position at the same index as the
                    // split entry.
                    FinishedSelectedOption objOriginal = GetNewSelectedOption(objLibrary, lstPositions[i].Group, arrFinishValues[0]);
                    if (objOriginal != null)
                    {
                        FinishedSelectedOption objSelectedOption = objOriginal;
                        for (int j = 1; j < arrFinishValues.Length; ++j)
                        {
                            string sNextFinishValue = arrFinishValues[j];
                            FinishedSelectedOption objOldFinish = objSelectedOption;
                            // A sub-option's display number is looked up in the sub group of the
                            // option it hangs under, not in the position group.
                            objSelectedOption = GetNewSelectedOption(objLibrary, objOldFinish.GetSubGroup(), sNextFinishValue);
                            if (objSelectedOption == null)
                            {
                                break;
                            }

                            if (objOldFinish != null)
                            {
                                objOldFinish.SetSelectedSubOption(objSelectedOption);
                            }
                        }

                        // Set it only if it was a valid finish value
                        arrFinishes[i] = objOriginal;
                    }
                }
            }
            return arrFinishes;
        }

        /// <summary>
        /// All-or-nothing: an unreadable option, a missing sub-option or leftover characters each
        /// yield an array of nulls sized to the positions.
        /// </summary>
        public static FinishedSelectedOption[] DoReadCompleteFinishedDisplayNumber(ILIBRARY objLibrary, string sCompleteDisplayNumber, IList<FinishedOptionGroupPosition> lstPositions)
        {
            if (lstPositions == null)
            {
                return new FinishedSelectedOption[0];
            }

            int iPositionsCount = lstPositions.Count;
            // Surrounding whitespace is ignored, and an empty string gives all positions null.
            sCompleteDisplayNumber = sCompleteDisplayNumber.Trim();
            if (sCompleteDisplayNumber == null || sCompleteDisplayNumber.Length == 0)
            {
                return new FinishedSelectedOption[iPositionsCount];
            }

            FinishedSelectedOption[] arrResultingSelectedOptions = new FinishedSelectedOption[iPositionsCount];

            // Characters are consumed left to right across all positions, so the order of
            // lstPositions decides how the string is cut.
            Queue<char> queueRemainingChars = new Queue<char>(sCompleteDisplayNumber);

            for (int i = 0; i < iPositionsCount; ++i)
            {
                IOPTION_GROUP objGroup = lstPositions[i].Group;

                // Example with groups G1, G2 and input 'A7B': G1 consumes 'A'. If A has a sub
                // group, '7' is read from it. G2 then consumes 'B', nothing is left, and the
                // result holds A with sub 7, then B.
                FinishedSelectedOption objOriginal = FinishedItem.ReadOptionByQueueDisplayCode(objLibrary, objGroup, queueRemainingChars);
                if (objOriginal != null)
                {
                    FinishedSelectedOption objSelectedOption = objOriginal;
                    // Descends while the current option reports a sub group. Such an option must
                    // be followed by a readable sub-option, or the whole parse fails.
                    while (objSelectedOption != null && objSelectedOption.GetSubGroup() != null)
                    {
                        if (queueRemainingChars.Count == 0)
                        {
                            return new FinishedSelectedOption[iPositionsCount];
                        }

                        // Reads from a copy and takes the copy as the remaining input only after
                        // the sub-option resolved.
                        Queue<char> queueCharsOnSubPosition = new Queue<char>(queueRemainingChars.ToArray());
                        FinishedSelectedOption objParent = objSelectedOption;
                        objSelectedOption = FinishedItem.ReadOptionByQueueDisplayCode(objLibrary, objParent.GetSubGroup(), queueCharsOnSubPosition);

                        if (objSelectedOption != null)
                        {
                            objParent.SetSelectedSubOption(objSelectedOption);
                        }
                        else
                        {
                            return new FinishedSelectedOption[iPositionsCount];
                        }
                        queueRemainingChars = queueCharsOnSubPosition;
                    }
                    arrResultingSelectedOptions[i] = objOriginal;
                }
                else
                {
                    return new FinishedSelectedOption[iPositionsCount];
                }
            }

            // Nothing left?
            if (queueRemainingChars.Count > 0)
            {
                // Characters left after the last position mean the string does not fit this
                // product. Example: with groups G1 and G2, input 'A7BX' leaves 'X' after B, so
                // every position comes back null.
                return new FinishedSelectedOption[iPositionsCount];
            }
            return arrResultingSelectedOptions;
        }

        /// <summary>
        /// Token version: the string is split by sOptionSeparator and each token is exactly one
        /// option or sub-option, in the order the character version consumes them. Example with
        /// ';': 'A;7;B'. An empty, missing or extra token gives all positions null.
        /// </summary>
        public static FinishedSelectedOption[] DoReadCompleteFinishedDisplayNumber(ILIBRARY objLibrary, string sCompleteDisplayNumber, IList<FinishedOptionGroupPosition> lstPositions, string sOptionSeparator)
        {
            if (lstPositions == null)
            {
                return new FinishedSelectedOption[0];
            }

            int iPositionsCount = lstPositions.Count;
            sCompleteDisplayNumber = sCompleteDisplayNumber.Trim();
            if (sCompleteDisplayNumber == null || sCompleteDisplayNumber.Length == 0)
            {
                return new FinishedSelectedOption[iPositionsCount];
            }

            FinishedSelectedOption[] arrResultingSelectedOptions = new FinishedSelectedOption[iPositionsCount];
            Queue<string> queueRemainingChars = new Queue<string>(sCompleteDisplayNumber.Split(new string[] { sOptionSeparator }, StringSplitOptions.None));

            for (int i = 0; i < iPositionsCount; ++i)
            {
                IOPTION_GROUP objGroup = lstPositions[i].Group;

                // Each read takes one token, so sub-options consume their own tokens directly
                // after their parent.
                FinishedSelectedOption objOriginal = FinishedItem.ReadOptionByQueueDisplayCode(objLibrary, objGroup, queueRemainingChars);
                if (objOriginal != null)
                {
                    FinishedSelectedOption objSelectedOption = objOriginal;
                    while (objSelectedOption != null && objSelectedOption.GetSubGroup() != null)
                    {
                        if (queueRemainingChars.Count == 0)
                        {
                            return new FinishedSelectedOption[iPositionsCount];
                        }

                        Queue<string> queueCharsOnSubPosition = new Queue<string>(queueRemainingChars.ToArray());
                        FinishedSelectedOption objParent = objSelectedOption;
                        objSelectedOption = FinishedItem.ReadOptionByQueueDisplayCode(objLibrary, objParent.GetSubGroup(), queueCharsOnSubPosition);

                        if (objSelectedOption != null)
                        {
                            objParent.SetSelectedSubOption(objSelectedOption);
                        }
                        else
                        {
                            return new FinishedSelectedOption[iPositionsCount];
                        }
                        queueRemainingChars = queueCharsOnSubPosition;
                    }
                    arrResultingSelectedOptions[i] = objOriginal;
                }
                else
                {
                    return new FinishedSelectedOption[iPositionsCount];
                }
            }

            // Nothing left?
            if (queueRemainingChars.Count > 0)
            {
                return new FinishedSelectedOption[iPositionsCount];
            }
            return arrResultingSelectedOptions;
        }

        /// <summary>
        /// Grows the candidate one character at a time until it names an option in the group, so
        /// the shortest matching prefix wins. Example: if the group has '1' and '12', input '12'
        /// resolves to '1' and leaves '2' for the next read.
        /// </summary>
        private static FinishedSelectedOption ReadOptionByQueueDisplayCode(ILIBRARY objLibrary, IOPTION_GROUP objGroup, Queue<char> queueOptionChars)
        {
            if (queueOptionChars.Count == 0)
            {
                return null;
            }

            string sCurrentOptionNumber = queueOptionChars.Dequeue().ToString();
            FinishedSelectedOption objSelectedOption = GetNewSelectedOption(objLibrary, objGroup, sCurrentOptionNumber);
            // When no prefix matches, every character is consumed and null is returned, and the
            // callers then discard the whole parse.
            while (objSelectedOption == null && queueOptionChars.Count > 0)
            {
                sCurrentOptionNumber += queueOptionChars.Dequeue();
                objSelectedOption = GetNewSelectedOption(objLibrary, objGroup, sCurrentOptionNumber);
            }
            return objSelectedOption;
        }

        /// <summary>
        /// Consumes exactly one token, trimmed. A blank token gives null without a lookup.
        /// </summary>
        private static FinishedSelectedOption ReadOptionByQueueDisplayCode(ILIBRARY objLibrary, IOPTION_GROUP objGroup, Queue<string> queueOptionCodes)
        {
            if (queueOptionCodes.Count == 0)
            {
                return null;
            }

            string sCurrentOptionNumber = queueOptionCodes.Dequeue().Trim();
            if (sCurrentOptionNumber.Length == 0)
            {
                return null;
            }
            return GetNewSelectedOption(objLibrary, objGroup, sCurrentOptionNumber);
        }
        #endregion

        public override string ToString()
        {
            // Example: part number P and positions [A with sub B, C] give 'P-AB|C', since options
            // within a position are joined with an empty separator.
            return this.ToString(true, true);
        }

        public string ToString(bool bIncludePartNumber, bool bUseSeparator)
        {
            if (bUseSeparator)
            {
                return this.ToString(bIncludePartNumber, FinishedItem.G_S_PN_DESCRIPTION_SEPARATOR, FinishedItem.G_S_POSITION_DESCRIPTION_SEPARATOR, FinishedItem.G_S_FINISH_DESCRIPTION_SEPARATOR);
            }
            // Without separators the same item gives 'PABC'. Without the part number too, this is
            // the form the character-based DoReadCompleteFinishedDisplayNumber reads by prefix.
            return this.ToString(bIncludePartNumber, "", "", "");
        }

        /// <summary>
        /// Generates a description using the given separators. Uses the <see cref="IOPTION"/> display numbers.
        /// </summary>
        /// <param name="bIncludePartNumber">Whether the part number should be included.</param>
        /// <param name="sPNSeparator">Part number separator.</param>
        /// <param name="sPositionSeparator">Position separator.</param>
        /// <param name="sFinishSeparator">Separator between complementary <see cref="ISelectedOption"/>s within a position (usually blank).</param>
        /// <returns>The description.</returns>
        private string ToString(bool bIncludePartNumber, string sPNSeparator, string sPositionSeparator, string sFinishSeparator)
        {
            StringBuilder sbIdentifier = new StringBuilder();

            if (bIncludePartNumber)
            {
                sbIdentifier.Append(_objOriginalProduct.PartNumber + sPNSeparator);
            }

            int iCountPositions = _arrSelectedOptions.Length;

            for (int i = 0; i < iCountPositions; ++i)
            {
                ISelectedOption selectedOption = _arrSelectedOptions[i];
                if (selectedOption == null)
                {
                    // An empty position appends just the position separator, so [null, C] gives
                    // 'P-|C'.
                    sbIdentifier.Append(sPositionSeparator);
                }
                else
                {
                    do
                    {
                        sbIdentifier.Append(selectedOption.Option.DisplayNumber);
                        // With the empty finish separator, the later Remove takes off zero
                        // characters, so nothing of the last display number is lost.
                        sbIdentifier.Append(sFinishSeparator);
                        selectedOption = selectedOption.SelectedSubOption;
                    }
                    while (selectedOption != null);

                    // Finish by removing the last FINISH-separator
                    sbIdentifier.Remove(sbIdentifier.Length - sFinishSeparator.Length, sFinishSeparator.Length);

                    if (i < (iCountPositions - 1))
                    {
                        sbIdentifier.Append(sPositionSeparator);
                    }
                }
            }
            return sbIdentifier.ToString();
        }

        #region Public properties
        /// <summary>
        /// Gets the unique (session wide) reference to this <see cref="FinishedItem"/>.
        /// </summary>
        public string Handle
        {
            get { return _sHandle; }
        }

        /// <summary>
        /// Gets the display numbers of the selected options, without part number and separators.
        /// </summary>
        public string SelectedOptionsDisplayNumber
        {
            // Example: [A with sub B, C] gives 'ABC'.
            get { return this.ToString(false, false); }
        }

        /// <summary>
        /// Gets the descriptions of the selected options, separated per option and position.
        /// </summary>
        public string SelectedOptionDescription
        {
            get
            {
                // Descriptions within a position and between positions are both joined with '|'.
                // Example: descriptions Red, Matte and Oak for [A with sub B, C] give
                // 'Red|Matte|Oak'.
                StringBuilder sbIdentifier = new StringBuilder();
                int iCountPositions = _arrSelectedOptions.Length;

                for (int i = 0; i < iCountPositions; ++i)
                {
                    ISelectedOption selectedOption = _arrSelectedOptions[i];
                    if (selectedOption == null)
                    {
                        // An empty position contributes one separator.
                        sbIdentifier.Append(FinishedItem.G_S_POSITION_DESCRIPTION_SEPARATOR);
                    }
                    else
                    {
                        do
                        {
                            sbIdentifier.Append(selectedOption.Option.Description);
                            sbIdentifier.Append(FinishedItem.G_S_FINISH_KEY_SEPARATOR);
                            selectedOption = selectedOption.SelectedSubOption;
                        }
                        while (selectedOption != null);

                        // Finish by removing the last FINISH-separator'
                        sbIdentifier.Remove(sbIdentifier.Length - FinishedItem.G_S_FINISH_KEY_SEPARATOR.Length, FinishedItem.G_S_FINISH_KEY_SEPARATOR.Length);

                        if (i < (iCountPositions - 1))
                        {
                            sbIdentifier.Append(FinishedItem.G_S_POSITION_DESCRIPTION_SEPARATOR);
                        }
                    }
                }
                return sbIdentifier.ToString();
            }
        }

        /// <summary>
        /// Gets the <see cref="IPRODUCT"/> instance, upon which this <see cref="FinishedItem"/> was built.
        /// </summary>
        public IPRODUCT Product
        {
            get { return _objOriginalProduct; }
        }

        /// <summary>
        /// Gets the currently selected options.
        /// </summary>
        public ISelectedOption[] SelectedOptions
        {
            // Returns the internal array itself, so writes through it bypass the ordering check in
            // SetFistSelectedOption and raise no events.
            get { return _arrSelectedOptions; }
        }

        /// <summary>
        /// Gets the currently selected options.
        /// </summary>
        public FinishedSelectedOption[] EditableSelectedOptions
        {
            // Same array instance as SelectedOptions, typed as FinishedSelectedOption for callers
            // that need the concrete type.
            get { return _arrSelectedOptions; }
        }

        /// <summary>
        /// Indicates whether this finish item has changed since its creation. 
        /// </summary>
        public bool Changed
        {
            get { return _bChanged; }

            // Raises only the Changed event, not the events for the selection views.
            set
            {
                _bChanged = value;
                FirePropertyChanged("Changed");
            }
        }
        #endregion
    }
}
