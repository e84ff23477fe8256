namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOnlineLibraryThumbnail : AModelOnlineThumbnail
    {
        public ModelOnlineLibraryThumbnail()
        {
        }

        /// <summary>
        /// An empty string is not an absolute URI, so building the fallback image from it throws.
        /// </summary>
        public override string FailedUri
        {
            get { return string.Empty; }
        }
    }
}
