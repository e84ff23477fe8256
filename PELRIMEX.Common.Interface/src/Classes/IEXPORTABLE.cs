using System;

namespace PELRIMEX.Common.Interface.Classes
{
    public interface IEXPORTABLE<T>
    {
        /// <summary>
        /// Realize the export operation. The object has all the information needed to do this
        /// </summary>
        String Export(String sFullPath);

        /// <summary>
        /// Like Export(String), but the caller supplies the formatter that writes the entity to the
        /// path.
        /// </summary>
        String Export(CustomFormatter<T> exportFormatter, String sFullPath);

        /// <summary>
        /// If export() can not be executed right now, you can call this method to discover if there is
        /// some problem with the exportable:
        /// ex.: an image export will need a valid image in the exportable to be realized with success.
        /// 
        /// More investigations are necessary.
        /// </summary>
        bool CanExport();

        /// <summary>
        /// The file filter used by the save dialog for this export.
        /// </summary>
        String Filter { get; }

        /// <summary>
        /// When true, the export is expected to run without asking the user for a path.
        /// </summary>
        bool AutoSave { get; }
    }
}
