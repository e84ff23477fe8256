/*
 * Provides a process-wide static event that announces a changed data source preference, and tells
 * whether the online content palette source is selected. That setting is read from the registry
 * service on every access, not cached.
 */
using System;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.DataSources
{
    public class PreferencesListener
    {
        public static event Action DataSourcePreferenceChanged;

        public static void RaiseDataSourcePreferenceChanged()
        {
            if (DataSourcePreferenceChanged != null)
            {
                DataSourcePreferenceChanged();
            }
        }

        public static bool OnlineDataSourceStreategyRequired
        {
            get
            {
                return ServiceRegistryCommon.GetOnlineContentPalleteDataSource();
            }
        }
    }
}
