/*
 * Gives the WPF layer static access to local typicals (groups, creation, copying, removal and
 * sending to the content controller), to library typicals looked up across cached locations, and
 * to thumbnails converted between streams, byte arrays, files and frozen BitmapImage objects.
 * Every local typical call goes through ServiceManager.Current.LocalTypicalServices, and library
 * lookups go through each cached location's own manager. A single LocalTypicalManagerObserver is
 * attached once, when the class is first used, and records the latest error text the service
 * reports. Callers read that text through GetLastLocalTypicalErrorMessage, so no observer type
 * reaches the presentation layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Properties;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Observers;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Requirements;
using PELRIMEX.IO.File.Data;

namespace PELRIMEX.Common.Interface.Services
{
    public static class ServiceTypical
    {
        /// <summary>
        /// Shared by every caller of this static class; it keeps only the most recent error
        /// message, and nothing clears it after a successful call.
        /// </summary>
        private static LocalTypicalManagerObserver _objLocalTypicalManagerObserver;

        static ServiceTypical()
        {
            // Runs once per application domain, before the first member of ServiceTypical is used,
            // so errors from the very first service call are already captured.
            _objLocalTypicalManagerObserver = new LocalTypicalManagerObserver();
            AttachLocalTypicalObserver(_objLocalTypicalManagerObserver);
        }

        // --  Local Typicals  --           
        #region Local Typicals

        #region Groups
        public static List<ModelLocalTypicalGroup> GetLocalTypicalGroups()
        {
            // The service fills this list in place rather than returning one.
            List<ALocalTypicalGroup> lstGroup = new List<ALocalTypicalGroup>();
            ServiceManager.Current
                            .LocalTypicalServices
                            .LoadTypicalGroups(lstGroup);
            
            // create the first typicals group if the user group list is empty
            if (lstGroup.Count == 0)
            {
                // The default name comes from the resources, so a fresh store always shows one
                // group. If the service returns something other than a ModelLocalTypicalGroup, the
                // "as" cast adds null to the list.
                ModelLocalTypicalGroup objGrp = ServiceManager
                                                        .Current
                                                        .LocalTypicalServices
                                                        .CreateTypicalGroup(Resources.LocalTypicalGroup_DefaultName) as ModelLocalTypicalGroup;
                lstGroup.Add(objGrp);
            }

            // The typed range variable casts every loaded group to ModelLocalTypicalGroup, which
            // throws if any element has another concrete type. Sorting by Name uses the default
            // string comparer.
            return (from ModelLocalTypicalGroup objModel in lstGroup orderby objModel.Name 
                                                                      select objModel).ToList();
        }
      
        /// <summary>
        /// Returns a group whose name does not clash, case-insensitively, with any existing group.
        /// For example, with "Panels" and "panels 1" present, a request for "Panels" tries "Panels
        /// 1" and then creates "Panels 2".
        /// </summary>
        public static ModelLocalTypicalGroup CreateNewLocalTypicalGroup(string sNewTypicalName)
        {
            // check if sNewTypicalName does not already exists and generate a new one if needed
            string sName = sNewTypicalName;
            // Calling GetLocalTypicalGroups may itself create the default group, so the clash
            // check also covers that name.
            var lstAll = GetLocalTypicalGroups();

            int iIndex = 0;
            while(true)
            {
                // Invariant culture with ignore case means "GROUP" and "group" count as the same
                // name.
                var lstRes = from objGroup in lstAll where objGroup.Name.Equals(sNewTypicalName, StringComparison.InvariantCultureIgnoreCase)
                             select objGroup;

                if (lstRes.Count() > 0)
                {
                    // The suffix is always built from the original name in sName, so retries give
                    // "X 1", "X 2" and never "X 1 2".
                    sNewTypicalName = string.Format("{0} {1}", sName, ++iIndex);
                    continue;
                }

                break;
            }
            
            // Any validation failure is reported through the attached observer. The result is null
            // when the service does not return a ModelLocalTypicalGroup.
            return ServiceManager.Current.LocalTypicalServices.CreateTypicalGroup(sNewTypicalName) as ModelLocalTypicalGroup;
        }

        /// <summary>
        /// Deletes every typical in the group one by one, then the group itself, so the group is
        /// already empty when RemoveLocalGroup is called.
        /// </summary>
        public static void RemoveLocalTypicalGroup(ModelLocalTypicalGroup objTypicalGroup)
        {
            List<ALocalTypical> lstTypicals = new List<ALocalTypical>();
            
            foreach (ALocalTypical objTypical in objTypicalGroup)
                lstTypicals.Add(objTypical);
                                
            // the group is copied first, so removing does not modify the enumerated collection
            foreach(ALocalTypical objTypical in lstTypicals)
                RemoveLocalTypical(objTypical);

            // This runs only after every member has been passed to RemoveLocalTypical.
            ServiceManager.Current.LocalTypicalServices.RemoveLocalGroup(objTypicalGroup);
        }
        #endregion

        #region Typicals
        /// <summary>
        /// The WPF image is first encoded to BMP bytes by GetTypicalThumbnail, because the service
        /// stores thumbnails as a ModelTypicalThumbnail and not as a BitmapImage.
        /// </summary>
        public static ModelLocalTypical CreateNewLocalTypical(ModelLocalTypicalGroup objGroup,
                                                              string sName,
                                                              string sDescription,
                                                              PELRIMEXProject objProject,
                                                              BitmapImage objThumbnail)
        {
            return ServiceManager.Current
                                 .LocalTypicalServices
                                 .CreateTypical(objGroup,
                                                sName,
                                                sDescription,
                                                objProject,
                                                GetTypicalThumbnail(objThumbnail)) as ModelLocalTypical;
        }

        /// <summary>
        /// Duplicates objSource into objGroup, which may differ from the source's own group.
        /// </summary>
        public static ModelLocalTypical CreateNewLocalTypical(ModelLocalTypicalGroup objGroup, ModelLocalTypical objSource)
        {
            // The copy gets a new unique name but reuses the source description, project and
            // thumbnail. If the source has no PELRIMEXProject, an empty project is used.
            return ServiceManager.Current
                                 .LocalTypicalServices
                                 .CreateTypical(objGroup,
                                                GetCopiedName(objSource.Name),
                                                objSource.Description,
                                                GetProject(objSource),
                                                objSource.Thumbnail) as ModelLocalTypical;
        }

        /// <summary>
        /// Looks the typical up by its number, not its name. The result is null when the service
        /// returns something other than a ModelLocalTypical.
        /// </summary>
        public static ModelLocalTypical GetLocalTypical(string sNumber)
        {
            return ServiceManager.Current.LocalTypicalServices.GetTypical(sNumber) as ModelLocalTypical;
        }

        /// <summary>
        /// Produces "Name - copy" if that is free, otherwise "Name - copy 1", "Name - copy 2" and
        /// so on. For example, with "Box - copy" and "Box - copy 1" taken, the loop stops at "Box -
        /// copy 2". Each step asks the service again, so the cost grows with the number of existing
        /// copies.
        /// </summary>
        private static string GetCopiedName(string sOriginalName)
        {
            string sName = string.Format("{0} - {1}", sOriginalName, "copy");

            int iIndex = 1;
            while (ServiceManager.Current.LocalTypicalServices.HasTypical(sName))
                sName = string.Format("{0} - {1} {2}", sOriginalName, "copy", iIndex++);

            return sName;
        }

        public static void RemoveLocalTypical(ALocalTypical objTypical)
        {
            ServiceManager.Current.LocalTypicalServices.RemoveLocalTypical(objTypical);
        }

        /// <summary>
        /// The "is" test is false for null as well, so a typical with no project or a different
        /// IProject type yields a new, empty PELRIMEXProject instead of null.
        /// </summary>
        public static PELRIMEXProject GetProject(ModelLocalTypical objTypical)
        {
            if (objTypical.Project is PELRIMEXProject)
                return objTypical.Project as PELRIMEXProject;
            
            return new PELRIMEXProject();
        }

        /// <summary>
        /// Applies the same fallback as the local overload, for library typicals.
        /// </summary>
        public static PELRIMEXProject GetProject(ModelLibraryTypical objTypical)
        {
            if (objTypical.Project is PELRIMEXProject)
                return objTypical.Project as PELRIMEXProject;

            return new PELRIMEXProject();
        }
        #endregion

        #region Thumbnails
        /// <summary>
        /// Unlike the other overloads, this one returns null rather than the default preview when
        /// the thumbnail is missing or invalid.
        /// </summary>
        public static BitmapImage GetThumbnail(IThumbnail objTypicalThumbnail)
        {
            if (objTypicalThumbnail == null || !objTypicalThumbnail.IsValid())
                return null;
            
            BitmapImage objImage = new BitmapImage();

            // A fresh stream is requested each time, and it is disposed when the block ends.
            using (Stream objImageStream = objTypicalThumbnail.GetNewImageStreamInstance())
            {
                objImage.BeginInit();
                // OnLoad decodes the whole stream during EndInit, which is what allows the stream
                // to be disposed right afterwards.
                objImage.CacheOption = BitmapCacheOption.OnLoad;
                objImage.StreamSource = objImageStream;
                objImage.EndInit();
                // Freezing makes the image read-only, so it can be shared with other threads and
                // bound without being copied.
                objImage.Freeze();
            }

            return objImage;
        }

        public static BitmapImage GetThumbnail(byte[] arrThumbnail)
        {
            // Null or empty data falls back to the default preview, so callers always get an
            // image.
            if (arrThumbnail == null || arrThumbnail.Length == 0)
                return GetThumbnail();
                        
            BitmapImage objImage = new BitmapImage();

            using (Stream objImageStream = new MemoryStream(arrThumbnail))
            {
                objImage.BeginInit();
                objImage.CacheOption = BitmapCacheOption.OnLoad;
                objImage.StreamSource = objImageStream;
                objImage.EndInit();
                objImage.Freeze();
            }

            return objImage;
        }

        /// <summary>
        /// Builds the default preview from a System.Drawing resource image by re-encoding it as PNG
        /// in memory, because BitmapImage needs a stream.
        /// </summary>
        public static BitmapImage GetThumbnail()
        {
            using (MemoryStream objMemoryStream = new MemoryStream())
            {
                Resources.DefaultTypicalPreview.Save(objMemoryStream, System.Drawing.Imaging.ImageFormat.Png);
                // Save leaves the stream positioned at its end, so it must be rewound before the
                // decoder can read anything.
                objMemoryStream.Position = 0;

                BitmapImage objImage = new BitmapImage();
                objImage.BeginInit();
                objImage.CacheOption = BitmapCacheOption.OnLoad;
                objImage.StreamSource = objMemoryStream;
                objImage.EndInit();
                objImage.Freeze();

                // Returning inside the using block is fine here, because OnLoad has already copied
                // the pixels before the stream is disposed.
                return objImage;
            }
        }

        /// <summary>
        /// A missing file yields the default preview. sImageFilename must be an absolute path,
        /// because a relative path makes the Uri constructor throw.
        /// </summary>
        public static BitmapImage GetThumbnail(string sImageFilename)
        {
            if (!ZlpIOHelper.FileExists(sImageFilename))
                return GetThumbnail();
            
            Uri uri = new Uri(sImageFilename, UriKind.Absolute);
            
            BitmapImage objImage = new BitmapImage();
            objImage.BeginInit();
            // Loading the file fully at EndInit releases the file handle, so the file is not held
            // open while the image is shown.
            objImage.CacheOption = BitmapCacheOption.OnLoad;
            objImage.UriSource = uri;
            objImage.EndInit();
            objImage.Freeze();

            return objImage;
        }        

        public static ModelTypicalThumbnail GetTypicalThumbnail(BitmapImage objImageSource)
        {
            // we need to do the following lines in this mysterious way, because the BitmapFrame.Create
            // will only allow to use and encode a frame at the same stream. So we have to create the encoded
            // frame inside the memory stream
            using (MemoryStream objImageStream = new MemoryStream())
            {
                // we need a bitmap frame from the objImageSource type
                // Im choosing the BMP - windows bitmap image because it provides greater compatibility across
                // diferent operating systems
                BitmapEncoder objBitmapEncoder = new BmpBitmapEncoder();
                // BitmapFrame.Create wraps the source image. The encoder then writes it as BMP
                // into the same memory stream it reads from.
                objBitmapEncoder.Frames.Add(BitmapFrame.Create(objImageSource));
                objBitmapEncoder.Save(objImageStream);

                // ToArray copies the encoded bytes out before the stream is disposed.
                return new ModelTypicalThumbnail(objImageStream.ToArray());
            }
        }        
        #endregion

        #region Observers
        /// <summary>
        /// Observers are held by the service and receive its notifications and error callbacks
        /// until they are detached.
        /// </summary>
        public static void AttachLocalTypicalObserver(ILocalTypicalManagerObserver objObserver)
        {
            ServiceManager.Current.LocalTypicalServices.AttachObserver(objObserver);
        }

        public static void DetachLocalTypicalObserver(ILocalTypicalManagerObserver objObserver)
        {
            ServiceManager.Current.LocalTypicalServices.DetachObserver(objObserver);
        }
        #endregion

        // we will use this method to avoid leaking any type of
        // PELRIMEX.Core.Observers throug the presentation layer
        public static string GetLastLocalTypicalErrorMessage()
        {
            // Returns null until the first error is reported. After that it returns the latest
            // error even if later calls succeeded, so it should be read straight after a failed
            // call.
            return _objLocalTypicalManagerObserver.GetLastErrorMessage();
        }

        /// <summary>
        /// Every element must be a ModelLocalTypical, because the typed range variables cast each
        /// item and would throw otherwise.
        /// </summary>
        public static void SendToContentController(IEnumerable<ModelLocalTypical> lstTypicals)
        {
            // The service receives a new List of ALocalTypical rather than the caller's sequence.
            ServiceManager.Current.LocalTypicalServices.SendToContentControllerInbox((from ModelLocalTypical objType in lstTypicals
                                                                                       select (ALocalTypical)objType).ToList<ALocalTypical>());

            // force any handshake to be unchecked
            (from ModelLocalTypical objType in lstTypicals
             select objType).ToList<ModelLocalTypical>().ForEach( // remember, ToList is used to copy the list, and avoid modification exceptions
                                                                 (objTypical) => objTypical.IsChecked = false);

        }
        #endregion

        // -- Library Typicals --        
        #region Library Typicals
        public static ModelLibraryTypical GetLibraryTypical(string sNumber, string sLibraryNumber, string sAuthorNumber)
        {
            // Checks each cached location in order and returns the first match, so a typical found
            // in an earlier location hides one with the same keys in a later location. The result
            // is null if no location has the typical.
            foreach (ViewModelLocation objViewModelLocation in ServiceCache.Locations)
            {
                ModelLibraryTypical objModelLibraryTypical = objViewModelLocation.Location
                                                                                 .Manager
                                                                                 .LibraryTypicalServices
                                                                                 .GetTypical(sNumber, sLibraryNumber, sAuthorNumber) as ModelLibraryTypical;
                if (objModelLibraryTypical != null)
                    return objModelLibraryTypical;
            }

            return null;
        }

        public static ModelLibraryTypical GetLibraryTypicalByName(string sName, string sLibraryNumber, string sAuthorNumber)
        {
            foreach (ViewModelLocation objViewModelLocation in ServiceCache.Locations)
            {
                // The arguments go to GetTypicalByName in author, library, name order, the reverse
                // of this method's own parameters.
                ModelLibraryTypical objModelLibraryTypical = objViewModelLocation.Location
                                                                                 .Manager
                                                                                 .LibraryTypicalServices
                                                                                 .GetTypicalByName(sAuthorNumber, sLibraryNumber, sName) as ModelLibraryTypical;
                if (objModelLibraryTypical != null)
                    return objModelLibraryTypical;
            }

            return null;
        }

        #endregion
    }

    /// <summary>
    /// Turns the service's error callbacks into one stored message. Every Error method overwrites
    /// _sLastErrorMessage with a fixed constant and ignores its arguments, so only the kind of the
    /// latest error is kept. Several callbacks share a text: both invalid group name cases, both
    /// invalid typical name cases, both thumbnail cases and both description cases.
    /// </summary>
    public class LocalTypicalManagerObserver : ILocalTypicalManagerObserver, R0001, R0002, R0005, R0006
    {
        // constants used in the error messages of some requirements implemented here
        public const string CONST_S_INVALID_GROUP_NAME = "Invalid group name";
        public const string CONST_S_GROUP_NAME_ALREADY_EXISTS = "Group name already exists";
        public const string CONST_S_GROUP_NOT_EMPTY = "Typical group is not empty";
        public const string CONST_S_INVALID_PROJECT = "Invalid Project";
        public const string CONST_S_INVALID_TYPICAL_NAME = "Invalid typical name. Please specify a new one.";
        public const string CONST_S_INVALID_TYPICAL_THUMBNAIL = "Invalid typical thumbnail. Please try selecting an image of type PNG, JPG or BMP.";
        public const string CONST_S_INVALID_TYPICAL_DESCRIPTION = "Invalid typical description. Please specify a new one.";
        public const string CONST_S_TYPICAL_NAME_ALREADY_EXISTS = "Typical name already exists. Please enter a new one.";

        /// <summary>
        /// Starts as null and holds only the most recent error text.
        /// </summary>
        private string _sLastErrorMessage;

        public string GetLastErrorMessage()
        {
            return _sLastErrorMessage;
        }

        // the following notifications need no handling here
        #region Non-implemented methods
        public void GroupListChanged() {}
        /// <summary>
        /// Left empty because list refreshes are not needed just to collect error messages.
        /// </summary>
        public void TypicalListChanged(ALocalTypicalGroup objGroup) {}
        /// <summary>
        /// Left empty; SendToContentController resets IsChecked itself after sending.
        /// </summary>
        public void TypicalSentToInbox(IList<ALocalTypical> lstTypicals) {}
        #endregion

        #region Error Handling
        /// <summary>
        /// Both this method and ErrorInvalidGroupName set the same text, so callers cannot tell a
        /// new-group failure from a rename failure.
        /// </summary>
        public void ErrorInvalidNewGroupName(string sName)
        {
            _sLastErrorMessage = CONST_S_INVALID_GROUP_NAME;
        }

        public void ErrorInvalidGroupName(ALocalTypicalGroup objGroup, string sName)
        {
            _sLastErrorMessage = CONST_S_INVALID_GROUP_NAME;
        }

        public void ErrorGroupNameAlreadyExists(string sName)
        {
            _sLastErrorMessage = CONST_S_GROUP_NAME_ALREADY_EXISTS;
        }

        public void ErrorInvalidNewTypicalName(string sName)
        {
            _sLastErrorMessage = CONST_S_INVALID_TYPICAL_NAME;
        }

        public void ErrorInvalidNewTypicalThumbnail(IThumbnail objThumbnail)
        {
            _sLastErrorMessage = CONST_S_INVALID_TYPICAL_THUMBNAIL;
        }

        public void ErrorInvalidNewTypicalDesc(string sDescription)
        {
            _sLastErrorMessage = CONST_S_INVALID_TYPICAL_DESCRIPTION;
        }

        public void ErrorInvalidTypicalName(ALocalTypical objTypical, string sName)
        {
            _sLastErrorMessage = CONST_S_INVALID_TYPICAL_NAME;
        }

        public void ErrorInvalidTypicalThumbnail(ALocalTypical objTypical, IThumbnail objThumbnail)
        {
            _sLastErrorMessage = CONST_S_INVALID_TYPICAL_THUMBNAIL;
        }

        public void ErrorInvalidTypicalDescription(ALocalTypical objTypical, string sDescription)
        {
            _sLastErrorMessage = CONST_S_INVALID_TYPICAL_DESCRIPTION;
        }

        public void ErrorTypicalNameAlreadyExists(string sName)
        {
            _sLastErrorMessage = CONST_S_TYPICAL_NAME_ALREADY_EXISTS;
        }

        public void ErrorGroupNotEmpty(ALocalTypicalGroup objGroup)
        {
            _sLastErrorMessage = CONST_S_GROUP_NOT_EMPTY;
        }

        /// <summary>
        /// Reports an invalid project with a generic text that does not name the typical or the
        /// project.
        /// </summary>
        public void ErrorInvalidTypicalProject(ALocalTypical objTypical, IProject objProject)
        {
            _sLastErrorMessage = CONST_S_INVALID_PROJECT;
        }
        #endregion
    }
}
