/*
 * Translates BOM category and column names between US English and the current UI culture, using
 * resource entries whose keys start with a fixed tag. Each public method lazily loads its
 * dictionaries into static fields on first use. It then does a reverse lookup: it finds the
 * resource key whose value equals the given text in one language and returns that key's value in
 * the other. Text that no dictionary knows comes back unchanged, and the keynote methods apply the
 * column lookup to every bracketed name inside a longer string. The culture is read only at first
 * load, so later changes to CurrentUICulture do not reach the cached dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;

namespace ZenleRix.ScheduleBOM
{
    public static class BRAVAFENScheduleCultureService
    {
        /// <summary>
        /// LoadResourceData keeps only the resource entries whose key starts with the requested
        /// prefix, so these two tags split one resource file into a category set and a column set.
        /// </summary>
        private const string CATEGORY_TAG = "dlgBomCat";
        private const string COLUMN_TAG = "dlgBomColumn";
        /// <summary>
        /// Lazy match: in "[Width] x [Height]" it finds "[Width]" and "[Height]" separately, not
        /// one match spanning both brackets; callers strip the brackets from the whole match
        /// instead of reading the group.
        /// </summary>
        private const string KEYNOTE_REGEX = @"\[(.*?)\]";

        /// <summary>
        /// Compared against CurrentUICulture.LCID when choosing the column dictionary, and used to
        /// build the fixed cultures loaded for columns and for English categories.
        /// </summary>
        private const int LCID_EN_US = 1033;
        private const int LCID_PT_BR = 1046;
        private const int LCID_ES_ES = 3082;

        /// <summary>
        /// Resource key to English category name; null until the first category lookup loads it.
        /// </summary>
        private static IDictionary<String, String> categoriesEnUs;

        /// <summary>
        /// Loaded for whatever UI culture is current at first use, not only the three known ones;
        /// its keys line up with those of categoriesEnUs.
        /// </summary>
        private static IDictionary<String, String> categoriesCurrentUICulture;

        /// <summary>
        /// English, Portuguese and Spanish dictionaries in that order, which is also the order
        /// GetColumnName searches them.
        /// </summary>
        private static IList<IDictionary<String, String>> allColumns;
        private static IDictionary<String, String> columnsEnUs;
        private static IDictionary<String, String> columnsPtBr;
        private static IDictionary<String, String> columnsEsEs;
        /// <summary>
        /// Refers to one of the three dictionaries above rather than a separate one; its null state
        /// is what tells the methods that columns are not loaded yet.
        /// </summary>
        private static IDictionary<String, String> columnsCurrentUICulture;

        /// <summary>
        /// Example: if the current-culture dictionary holds key K with the given text and the
        /// English dictionary also holds K, the English value of K is returned; if no key has that
        /// text, or English lacks K, the input is returned as is.
        /// </summary>
        public static string GetCategoryNameEnUS(String categoryName)
        {
            IEnumerable<string> keys = null;
            string enUSName = String.Empty;
            Boolean isTranslated = false;
            if (categoriesEnUs == null)
            {
                LoadCategoriesEnUs();
            }
            if (categoriesCurrentUICulture == null)
            {
                LoadCategoriesCurrentUICulture();
            }

            // String == is ordinal and case-sensitive; when several keys share the text, the first
            // in dictionary enumeration order wins.
            keys = categoriesCurrentUICulture.Where(n => n.Value == categoryName)
                                   .Select(n => n.Key);
            // keys is never null here; Count() runs the query and First() below runs it again.
            if (keys != null && keys.Count() > 0)
            {
                string key = keys.First();
                if (categoriesEnUs.ContainsKey(key))
                {
                    enUSName = categoriesEnUs[key];
                    isTranslated = true;
                }
            }

            if (!isTranslated)
            {
                enUSName = categoryName;
            }
            return enUSName;
        }

        /// <summary>
        /// Inverse of GetCategoryNameEnUS: finds the key of the English name and returns that key's
        /// text in the current UI culture, or the input unchanged when nothing matches.
        /// </summary>
        public static string GetCategoryName(String enUSCategoryName)
        {
            IEnumerable<string> keys = null;
            string categoryName = String.Empty;
            Boolean isTranslated = false;
            if (categoriesEnUs == null)
            {
                LoadCategoriesEnUs();
            }
            if (categoriesCurrentUICulture == null)
            {
                LoadCategoriesCurrentUICulture();
            }

            keys = categoriesEnUs.Where(n => n.Value == enUSCategoryName)
                                   .Select(n => n.Key);
            if (keys != null && keys.Count() > 0)
            {
                string key = keys.First();
                if (categoriesCurrentUICulture.ContainsKey(key))
                {
                    categoryName = categoriesCurrentUICulture[key];
                    isTranslated = true;
                }
            }

            if (!isTranslated)
            {
                categoryName = enUSCategoryName;
            }
            return categoryName;
        }

        /// <summary>
        /// Accepts a name in any of the three loaded languages. The first dictionary, in English,
        /// Portuguese, Spanish order, that has the text under a key the current dictionary also
        /// holds decides the result; anything else is returned unchanged.
        /// </summary>
        public static string GetColumnName(String columnName)
        {
            string translated = string.Empty;
            bool isTranslated = false;
            // Checking columnsCurrentUICulture alone is enough, because LoadAllColumnNames fills
            // allColumns and the three language fields before it sets this one.
            if (columnsCurrentUICulture == null)
            {
                LoadAllColumnNames();
            }

            foreach (IDictionary<String, String> columns in allColumns)
            {
                IEnumerable<string> keys = columns.Where(n => n.Value == columnName)
                                       .Select(n => n.Key);

                if (keys != null && keys.Count() > 0)
                {
                    string key = keys.First();
                    if (columnsCurrentUICulture.ContainsKey(key))
                    {
                        translated = columnsCurrentUICulture[key];
                        isTranslated = true;
                        // Leaves at the first translation so a later language cannot override it.
                        break;
                    }
                }
            }

            if (!isTranslated)
            {
                translated = columnName;
            }
            return translated;
        }

        /// <summary>
        /// Unlike GetColumnName, this searches only the current-culture dictionary, so under a
        /// Portuguese UI an English name is not found and is returned unchanged, which still gives
        /// the English text.
        /// </summary>
        public static string GetColumnNameEnUs(String columnName)
        {
            string enUSName = String.Empty;
            bool isTranslated = false;
            if (columnsCurrentUICulture == null)
            {
                LoadAllColumnNames();
            }
            IEnumerable<string> keys = columnsCurrentUICulture.Where(n => n.Value == columnName)
                                   .Select(n => n.Key);

            if (keys != null && keys.Count() > 0)
            {
                string key = keys.First();
                if (columnsEnUs.ContainsKey(key))
                {
                    enUSName = columnsEnUs[key];
                    isTranslated = true;
                }
            }

            if (!isTranslated)
            {
                enUSName = columnName;
            }
            return enUSName;
        }

        /// <summary>
        /// Example with a Spanish UI: "[A] - [B]" yields matches "[A]" and "[B]"; each inner name
        /// goes through GetColumnName and is put back in brackets, and text outside brackets is
        /// kept.
        /// </summary>
        public static string KeynoteToCurrentCulture(String keynote)
        {
            string keyNode = keynote;
            // Matches are taken from the original keynote before any replacement, so the edits in
            // the loop do not change which names are visited.
            MatchCollection matchCollection = Regex.Matches(keynote, KEYNOTE_REGEX);
            if (columnsCurrentUICulture == null)
            {
                LoadAllColumnNames();
            }

            foreach (Match match in matchCollection)
            {
                string columnNameEnUs = match.Value.Replace("[", "").Replace("]","");
                string columnName = GetColumnName(columnNameEnUs);
                // Replace swaps every occurrence of the bracketed text, so a name that appears
                // twice is rewritten on its first visit and the second visit finds nothing left to
                // change.
                keyNode = keyNode.Replace(match.Value, "[" +columnName +"]");
            }
            return keyNode;
        }

        /// <summary>
        /// Same rewriting as KeynoteToCurrentCulture but toward English, through GetColumnNameEnUs;
        /// names missing from the current-culture dictionary stay as they are.
        /// </summary>
        public static string KeynoteToEnUs(String keynote)
        {
            string keyNode = keynote;
            MatchCollection matchCollection = Regex.Matches(keynote, KEYNOTE_REGEX);
            if (columnsCurrentUICulture == null)
            {
                LoadAllColumnNames();
            }

            foreach (Match match in matchCollection)
            {
                string columnNameEnUs = match.Value.Replace("[", "").Replace("]", "");
                string columnName = GetColumnNameEnUs(columnNameEnUs);
                keyNode = keyNode.Replace(match.Value, "[" + columnName + "]");
            }
            return keyNode;
        }

        /// <summary>
        /// Each loader also stores its dictionary in its own field, and SetColumnsCurrentUICulture
        /// selects from those fields, so that call has to come last.
        /// </summary>
        private static void LoadAllColumnNames()
        {
            allColumns = new List<IDictionary<String, String>>();
            allColumns.Add(LoadColumnsEnUs());
            allColumns.Add(LoadColumnsPtBr());
            allColumns.Add(LoadColumnsEsEs());
            SetColumnsCurrentUICulture();
        }

        private static void SetColumnsCurrentUICulture()
        {
            // Columns follow CurrentUICulture, as categories do, so both come out in the same
            // language. Any other culture ID uses English.
            int lcid = CultureInfo.CurrentUICulture.LCID;
            switch (lcid)
            {
                case LCID_PT_BR:
                    columnsCurrentUICulture = columnsPtBr;
                    break;
                case LCID_ES_ES:
                    columnsCurrentUICulture = columnsEsEs;
                    break;

                case LCID_EN_US:
                default:
                    columnsCurrentUICulture = columnsEnUs;
                    break;
            }
        }

        /// <summary>
        /// Returns the very instance it stores in columnsEnUs, so allColumns and the field share
        /// one dictionary.
        /// </summary>
        private static IDictionary<string, string> LoadColumnsEnUs()
        {
            columnsEnUs = LoadColumns(new CultureInfo(LCID_EN_US));
            return columnsEnUs;
        }

        private static IDictionary<string, string> LoadColumnsPtBr()
        {
            columnsPtBr = LoadColumns(new CultureInfo(LCID_PT_BR));
            return columnsPtBr;
        }

        private static IDictionary<string, string> LoadColumnsEsEs()
        {
            columnsEsEs = LoadColumns(new CultureInfo(LCID_ES_ES));
            return columnsEsEs;
        }

        private static IDictionary<string, string> LoadColumns(CultureInfo culture)
        {
            return LoadResourceData(culture, COLUMN_TAG);
        }

        private static IDictionary<string, string> LoadCategoriesEnUs()
        {
            categoriesEnUs = LoadCategories(new CultureInfo(LCID_EN_US));
            return categoriesEnUs;
        }

        /// <summary>
        /// Uses CurrentUICulture as it is at this moment; a culture without its own resources gets
        /// the fallback described in LoadResourceData.
        /// </summary>
        private static IDictionary<string, string> LoadCategoriesCurrentUICulture()
        {
            categoriesCurrentUICulture = LoadCategories(CultureInfo.CurrentUICulture);
            return categoriesCurrentUICulture;
        }

        private static IDictionary<string, string> LoadCategories(CultureInfo culture)
        {
            return LoadResourceData(culture, CATEGORY_TAG);
        }

        /// <summary>
        /// GetResourceSet is called with createIfNotExists and tryParents both true, so a culture
        /// without its own resources yields its parent's or the neutral set. Any exception while
        /// loading yields an empty dictionary, which makes every lookup above return its input
        /// unchanged.
        /// </summary>
        private static IDictionary<String, String> LoadResourceData(CultureInfo culture, String tag)
        {
            IDictionary<String, String> result = new Dictionary<String, String>();
            try
            {
                ResourceSet resourceSet = Properties.Resources.ResourceManager.GetResourceSet(culture, true, true);
                foreach (System.Collections.DictionaryEntry entry in resourceSet)
                {
                    string key = entry.Key as string;
                    // A non-string resource gives null here; if its key matches the tag, it is
                    // stored with a null value.
                    string value = entry.Value as string;
                    if (key.StartsWith(tag))
                    {
                        result.Add(key, value);
                    }
                }
            }
            catch (Exception)
            {
                result = new Dictionary<String, String>();
            }
            return result;
        }

    }
}
