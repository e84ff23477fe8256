/*
 * Fills web list controls with year, month and day choices and preselects today's values. Date
 * calls Year, then Month, then Day, and the day list's length comes from the year and month passed
 * in, not from what the controls show. Year lists run from 1900, or from a given start year, up to
 * the current year. Month lists the twelve names of MonthEnglishList with values 1 to 12, and Day
 * lists 1 up to the month's length. Each can first add an 'All' entry with value "0". Month clears
 * its control first, while Year and Day only append.
 */
namespace PririNor.Utilities.WebForm {
    using System;
    using System.Web.UI.WebControls;

    public class GSDate {
        /// <summary>
        /// Enum names serve as the month labels and their values 1 to 12 as item values. These
        /// match DateTime month numbers, so DateTime.Now.Month.ToString() always finds an item.
        /// </summary>
        public enum MonthEnglishList {
            January = 1,
            February = 2,
            March = 3,
            April = 4,
            May = 5,
            June = 6,
            July = 7,
            August = 8,
            September = 9,
            October = 10,
            November = 11,
            December = 12,
        }

        /// <summary>
        /// Uses the same 1 to 12 numbering as MonthEnglishList; the Month methods here read only
        /// MonthEnglishList.
        /// </summary>
        public enum MonthPortuguesehList {
            Janeiro = 1,
            Fevereiro = 2,
            Marco = 3,
            Abril = 4,
            Maio = 5,
            junho = 6,
            Julho = 7,
            Agosto = 8,
            Setembro = 9,
            Outubro = 10,
            Novembro = 11,
            Dezembro = 12,
        }

        /// <summary>
        /// The class keeps no state and every other member is static, so there is nothing to set
        /// up.
        /// </summary>
        public GSDate() {
        }
        
        /// <summary>
        /// Fills all three lists, with years from 1900. iYear and iMonth only size the day list,
        /// and the selections still land on today's year, month and day. Year and Day append, so
        /// pass empty year and day controls or their entries repeat.
        /// </summary>
        public static void Date(DropDownList cboYear, DropDownList cboMonth, DropDownList cboDay, bool bAllYears, bool bAllMonths, bool bAllDays, int iYear, int iMonth) {
            Year(cboYear, bAllYears);
            Month(cboMonth, bAllMonths);
            Day(iYear, iMonth, cboDay, bAllDays);
        }

        /// <summary>
        /// Same as the other overload, but the year list starts at iStartYear. For example, a start
        /// three years before the current one yields four year items.
        /// </summary>
        public static void Date(DropDownList cboYear, DropDownList cboMonth, DropDownList cboDay, bool bAllYears, bool bAllMonths, bool bAllDays, int iStartYear, int iYear, int iMonth) {
            Year(cboYear, iStartYear, bAllYears);
            Month(cboMonth, bAllMonths);
            Day(iYear, iMonth, cboDay, bAllDays);
        }

        /// <summary>
        /// Appends one item for each year from 1900 through the current year, optionally after the
        /// 'All' entry, and selects the current year.
        /// </summary>
        public static void Year(DropDownList cboControlID, bool bAllYears) {
            int icount = 1900;
            int iYear = DateTime.Now.Year;
            
            if (bAllYears == true) {
                // The 'All' choice goes first with value "0", which cannot clash with any year
                // value.
                cboControlID.Items.Add(GetListItem("- All Years","0"));
            }
            // The bound is inclusive, so the current year is listed and is the last item.
            while(icount <= iYear) {
                cboControlID.Items.Add(GetListItem(icount.ToString(),icount.ToString()));
                icount++;
            }
            // Matches the last item the loop added.
            cboControlID.SelectedValue = DateTime.Now.Year.ToString();
        }

        /// <summary>
        /// iYearStart must not exceed the current year. Otherwise no year is added, and setting
        /// SelectedValue to a value missing from a non-empty item list, such as one holding only
        /// the 'All' entry, throws ArgumentOutOfRangeException.
        /// </summary>
        public static void Year(DropDownList cboControlID, int iYearStart, bool bAllYears) {
            int icount = iYearStart;
            int iYear = DateTime.Now.Year;
            
            if (bAllYears == true) {
                cboControlID.Items.Add(GetListItem("- All Years","0"));
            }
            while(icount <= iYear) {
                cboControlID.Items.Add(GetListItem(icount.ToString(),icount.ToString()));
                icount++;
            }
            cboControlID.SelectedValue = DateTime.Now.Year.ToString();
        }

        /// <summary>
        /// CheckBoxList version of the 1900-based list. Assigning SelectedValue checks only the
        /// current year's box and unchecks the rest.
        /// </summary>
        public static void Year(CheckBoxList chklControlID, bool bAllYears) {
            int icount = 1900;
            int iYear = DateTime.Now.Year;
            
            if(bAllYears == true){
                chklControlID.Items.Add(GetListItem("- All Years","0"));
            }
            while(icount <= iYear){
                chklControlID.Items.Add(GetListItem(icount.ToString(),icount.ToString()));
                icount++;
            }
            chklControlID.SelectedValue = DateTime.Now.Year.ToString();
        }

        /// <summary>
        /// CheckBoxList version starting at iYearStart, with the same rule that the start must not
        /// pass the current year.
        /// </summary>
        public static void Year(CheckBoxList chklControlID, int iYearStart, bool bAllYears) {
            int icount = iYearStart;
            int iYear = DateTime.Now.Year;
            
            if(bAllYears == true){
                chklControlID.Items.Add(GetListItem("- All Years","0"));
            }
            while(icount <= iYear){
                chklControlID.Items.Add(GetListItem(icount.ToString(),icount.ToString()));
                icount++;
            }
            chklControlID.SelectedValue = DateTime.Now.Year.ToString();
        }

        /// <summary>
        /// RadioButtonList version of the 1900-based list; the current year's button starts
        /// selected.
        /// </summary>
        public static void Year(RadioButtonList rblControlID, bool bAllYears) {
            int icount = 1900;
            int iYear = DateTime.Now.Year;
        
            if(bAllYears == true) {
                rblControlID.Items.Add(GetListItem("- All Years","0"));
            }
            while(icount <= iYear) {
                rblControlID.Items.Add(GetListItem(icount.ToString(),icount.ToString()));
                icount++;
            }
            rblControlID.SelectedValue = DateTime.Now.Year.ToString();
        }

        /// <summary>
        /// RadioButtonList version starting at iYearStart; the start must not pass the current
        /// year.
        /// </summary>
        public static void Year(RadioButtonList rblControlID, int iYearStart, bool bAllYears) {
            int icount = iYearStart;
            int iYear = DateTime.Now.Year;
        
            if(bAllYears == true) {
                rblControlID.Items.Add(GetListItem("- All Years","0"));
            }
            while(icount <= iYear) {
                rblControlID.Items.Add(GetListItem(icount.ToString(),icount.ToString()));
                icount++;
            }
            rblControlID.SelectedValue = DateTime.Now.Year.ToString();
        }
        
        /// <summary>
        /// Clears the control first, so calling it again rebuilds the list instead of appending a
        /// second set of months.
        /// </summary>
        public static void Month(DropDownList cboControlID, bool bAllMonths){
            cboControlID.Items.Clear();
            if(bAllMonths == true){
                cboControlID.Items.Add(GetListItem("- All Months","0"));
            }
            // The label is the enum name and the value is its number as a string, so January gives
            // text "January" and value "1".
            cboControlID.Items.Add(GetListItem(MonthEnglishList.January.ToString(),Convert.ToString((int)MonthEnglishList.January)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.February.ToString(),Convert.ToString((int)MonthEnglishList.February)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.March.ToString(),Convert.ToString((int)MonthEnglishList.March)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.April.ToString(),Convert.ToString((int)MonthEnglishList.April)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.May.ToString(),Convert.ToString((int)MonthEnglishList.May)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.June.ToString(),Convert.ToString((int)MonthEnglishList.June)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.July.ToString(),Convert.ToString((int)MonthEnglishList.July)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.August.ToString(),Convert.ToString((int)MonthEnglishList.August)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.September.ToString(),Convert.ToString((int)MonthEnglishList.September)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.October.ToString(),Convert.ToString((int)MonthEnglishList.October)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.November.ToString(),Convert.ToString((int)MonthEnglishList.November)));
            cboControlID.Items.Add(GetListItem(MonthEnglishList.December.ToString(),Convert.ToString((int)MonthEnglishList.December)));
            // Preselects the current month; the value always exists because all twelve months were
            // just added.
            cboControlID.SelectedValue = DateTime.Now.Month.ToString();
        }
        public static void Month(CheckBoxList chklControlID, bool bAllMonths){
            chklControlID.Items.Clear();
            if(bAllMonths == true){
                // This label starts with a space, unlike the drop-down version's "- All Months".
                chklControlID.Items.Add(GetListItem(" - All Months","0"));
            }
            chklControlID.Items.Add(GetListItem(MonthEnglishList.January.ToString(),Convert.ToString((int)MonthEnglishList.January)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.February.ToString(),Convert.ToString((int)MonthEnglishList.February)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.March.ToString(),Convert.ToString((int)MonthEnglishList.March)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.April.ToString(),Convert.ToString((int)MonthEnglishList.April)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.May.ToString(),Convert.ToString((int)MonthEnglishList.May)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.June.ToString(),Convert.ToString((int)MonthEnglishList.June)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.July.ToString(),Convert.ToString((int)MonthEnglishList.July)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.August.ToString(),Convert.ToString((int)MonthEnglishList.August)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.September.ToString(),Convert.ToString((int)MonthEnglishList.September)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.October.ToString(),Convert.ToString((int)MonthEnglishList.October)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.November.ToString(),Convert.ToString((int)MonthEnglishList.November)));
            chklControlID.Items.Add(GetListItem(MonthEnglishList.December.ToString(),Convert.ToString((int)MonthEnglishList.December)));
            chklControlID.SelectedValue = DateTime.Now.Month.ToString();
        }
        /// <summary>
        /// RadioButtonList version of the month list, with the same clearing and preselection.
        /// </summary>
        public static void Month(RadioButtonList rblControlID, bool bAllMonths){
            rblControlID.Items.Clear();
            if(bAllMonths == true){
                rblControlID.Items.Add(GetListItem(" - All Months","0"));
            }
            rblControlID.Items.Add(GetListItem(MonthEnglishList.January.ToString(),Convert.ToString((int)MonthEnglishList.January)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.February.ToString(),Convert.ToString((int)MonthEnglishList.February)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.March.ToString(),Convert.ToString((int)MonthEnglishList.March)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.April.ToString(),Convert.ToString((int)MonthEnglishList.April)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.May.ToString(),Convert.ToString((int)MonthEnglishList.May)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.June.ToString(),Convert.ToString((int)MonthEnglishList.June)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.July.ToString(),Convert.ToString((int)MonthEnglishList.July)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.August.ToString(),Convert.ToString((int)MonthEnglishList.August)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.September.ToString(),Convert.ToString((int)MonthEnglishList.September)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.October.ToString(),Convert.ToString((int)MonthEnglishList.October)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.November.ToString(),Convert.ToString((int)MonthEnglishList.November)));
            rblControlID.Items.Add(GetListItem(MonthEnglishList.December.ToString(),Convert.ToString((int)MonthEnglishList.December)));
            rblControlID.SelectedValue = DateTime.Now.Month.ToString();
        }

        /// <summary>
        /// Appends days 1 through the length of iMonth in iYear, optionally after the 'All' entry,
        /// and selects today's day number clamped to that length.
        /// </summary>
        public static void Day(int iYear, int iMonth, DropDownList cboControlID, bool bAllDays){
            // DaysInMonth throws ArgumentOutOfRangeException for a month outside 1 to 12 or a year
            // outside 1 to 9999, before any item is added.
            int iTotalDays = System.DateTime.DaysInMonth(iYear,iMonth);
            int iCountDay = 1;
            if(bAllDays == true){
                cboControlID.Items.Add(GetListItem("- All Days","0"));
            }
            while(iCountDay <= iTotalDays){
                cboControlID.Items.Add(GetListItem(iCountDay.ToString(),iCountDay.ToString()));
                iCountDay++;
            }
            // Clamping keeps the selection inside the list. For a non-leap February there are 28
            // days, so on the 31st of the current month "28" is selected instead of the missing
            // "31".
            cboControlID.SelectedValue = Math.Min(DateTime.Now.Day, iTotalDays).ToString();
        }
        /// <summary>
        /// CheckBoxList version of Day; the clamped day is the only box checked.
        /// </summary>
        public static void Day(int iYear, int iMonth, CheckBoxList chklControlID, bool bAllDays) {
            int iTotalDays = System.DateTime.DaysInMonth(iYear,iMonth);
            int iCountDay = 1;
            if(bAllDays == true){
                chklControlID.Items.Add(GetListItem("- All Days","0"));
            }
            while(iCountDay <= iTotalDays){
                chklControlID.Items.Add(GetListItem(iCountDay.ToString(),iCountDay.ToString()));
                iCountDay++;
            }
            chklControlID.SelectedValue = Math.Min(DateTime.Now.Day, iTotalDays).ToString();
        }
        /// <summary>
        /// RadioButtonList version of Day with the same clamping.
        /// </summary>
        public static void Day(int iYear, int iMonth, RadioButtonList rblControlID, bool bAllDays){
            int iTotalDays = System.DateTime.DaysInMonth(iYear,iMonth);
            int iCountDay = 1;
            if(bAllDays == true){
                rblControlID.Items.Add(GetListItem("- All Days","0"));
            }
            while(iCountDay <= iTotalDays){
                rblControlID.Items.Add(GetListItem(iCountDay.ToString(),iCountDay.ToString()));
                iCountDay++;
            }
            rblControlID.SelectedValue = Math.Min(DateTime.Now.Day, iTotalDays).ToString();
        }
        
        /// <summary>
        /// Shared factory for every item added here. sText is what the user sees, and sValue is
        /// what SelectedValue compares against.
        /// </summary>
        private static ListItem GetListItem(string sText, string sValue) {
            return new ListItem(sText, sValue);
        }
    }
}
