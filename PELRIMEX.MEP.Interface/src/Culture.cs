#region namespaces
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
#endregion

namespace PELRIMEX.MEP.Interface
{
    /// <summary>
    /// Switches the interface language by moving one string dictionary to the end of the merged
    /// list. The last merged dictionary wins when the same key is found in several.
    /// </summary>
    public static class Culture
    {
        /// <summary>
        /// Performs the selecting of the culture.
        /// </summary>
        /// <param name="culture">The name of the culture to be selected.</param>
        /// <param name="resDic">The global resource dictionary to be reorganized.</param>
        public static void SelectCulture(string culture, ResourceDictionary resDic)
        {
            // get all globalized resources
            var resourceList = new List<ResourceDictionary>();
            // Copied into a list so that Find can be used.
            foreach (ResourceDictionary d in resDic.MergedDictionaries)
            {
                resourceList.Add(d);
            }

            // Example: "fr-FR" gives
            // "/PELRIMEX.MEP.Interface;component/Languages/StringResources.fr-FR.xaml".
            string requestedCulture = string.Format("/PELRIMEX.MEP.Interface;component/Languages/StringResources.{0}.xaml", culture);
            ResourceDictionary resourceDictionary = resourceList.Find(d =>
                d.Source.AbsolutePath.Equals(requestedCulture, StringComparison.CurrentCultureIgnoreCase)
            );

            // No dictionary matched, so en-US is used instead.
            if (resourceDictionary == null)
            {
                requestedCulture = "/PELRIMEX.MEP.Interface;component/Languages/StringResources.en-US.xaml";
                resourceDictionary = resourceList.Find(d => d.Source.AbsolutePath == requestedCulture);
            }

            // remove and re-add the culture resource at end specialized by country code.
            if (resourceDictionary != null)
            {
                resDic.MergedDictionaries.Remove(resourceDictionary);
                resDic.MergedDictionaries.Add(resourceDictionary);
            }

            //set current culture
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        }

    }
}
