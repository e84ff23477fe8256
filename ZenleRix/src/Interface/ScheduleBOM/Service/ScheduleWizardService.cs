/*
 * Holds the schedule wizard's shared static state: the chosen category, two MEP flags and the name
 * of the last selected schedule, which is kept in the current user's registry so it survives
 * restarts. Setting Category can raise CategoriesChanged, and reset clears both the category and
 * every subscriber.
 */
using System;
using Microsoft.Win32;

namespace ZenleRix.Interface.ScheduleBOM.Service
{
    public class ScheduleWizardService
    {
        #region Fields

        public const string CONST_S_REGISTRY_ROOT = @"SOFTWARE\PelreNor\Shared";
        public const string CONST_S_REGISTRY_SHARED_SCHEDULE = "Schedule";
        public static String CONST_S_LAST_SCHEDULE = "lastschedule";
        private static ZenleRix.ScheduleBOM.Model.OFCScheduleCategory _oCategory;
        private static bool _bIsMEPProduct = false;
        private static bool _bIsMEPElectrical = false;

        #endregion

        #region Properties

        /// <summary>
        /// The getter hands out the result of OFCScheduleCategory.Copy, or a new empty category
        /// when none is set, so it never returns null. The setter stores a Copy of value and raises
        /// CategoriesChanged only on the first assignment or when the name changes. Assigning a
        /// category with the same name keeps the stored one.
        /// </summary>
        public static ZenleRix.ScheduleBOM.Model.OFCScheduleCategory Category
        {
            get
            {
                if (_oCategory == null)
                    return new ZenleRix.ScheduleBOM.Model.OFCScheduleCategory();
                return ZenleRix.ScheduleBOM.Model.OFCScheduleCategory.Copy(_oCategory);
            }
            set
            {
                if (_oCategory == null || !_oCategory.Name.Equals(value.Name))
                {
                    _oCategory = ZenleRix.ScheduleBOM.Model.OFCScheduleCategory.Copy(value);
                    onCategoriesChanged(EventArgs.Empty);
                }
            }
        }

        public static bool IsMEPProduct
        {
            get { return _bIsMEPProduct; }
            set { _bIsMEPProduct = value; }
        }

        public static bool IsMEPElectrical
        {
            get { return _bIsMEPElectrical; }
            set { _bIsMEPElectrical = value; }
        }

        #endregion

        #region Events
        public static event EventHandler CategoriesChanged;
        /// <summary>
        /// The sender is the type itself because there is no instance; the null check covers the
        /// case with no subscribers.
        /// </summary>
        private static void onCategoriesChanged(EventArgs e)
        {
            if (CategoriesChanged != null)
                CategoriesChanged(typeof(ScheduleWizardService), e);
        }
        #endregion

        #region Methods

        public static void reset()
        {
            _oCategory = null;
            CategoriesChanged = null;
        }

        /// <summary>
        /// CreateSubKey opens both keys and creates them if absent. The result is true when the
        /// Schedule key holds any value; otherwise sScheduleName is left as passed in.
        /// </summary>
        public static bool getLastScheduleSelName(ref string sScheduleName)
        {
            bool bResult = false;

            // Open root key.
            RegistryKey keyRoot = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
            // Open Schedule key. 
            RegistryKey keySchedule = keyRoot.CreateSubKey(CONST_S_REGISTRY_SHARED_SCHEDULE);
            // Get all keys present.
            if (keySchedule.ValueCount > 0)
            {
                sScheduleName = keySchedule.GetValue(CONST_S_LAST_SCHEDULE).ToString();
                bResult = true;
            }

            return bResult;
        }

        public static void setLastScheduleSelName(string sScheduleName)
        {
            RegistryKey keyRoot = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
            RegistryKey keySchedule = keyRoot.CreateSubKey(CONST_S_REGISTRY_SHARED_SCHEDULE);
            keySchedule.SetValue(CONST_S_LAST_SCHEDULE, sScheduleName);
        }
        #endregion
    }
}
