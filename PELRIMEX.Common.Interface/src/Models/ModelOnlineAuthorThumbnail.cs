namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOnlineAuthorThumbnail : AModelOnlineThumbnail
    {
        public ModelOnlineAuthorThumbnail()
        {

        }

        /// <summary>
        /// Default picture shown when an author thumbnail cannot be downloaded.
        /// </summary>
        public override string FailedUri
        {
            get { return "pack://application:,,,/PELRIMEX.Common.Interface;component/Resources/imgAuthorDefault.png"; }
        }
    }
}
