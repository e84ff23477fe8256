namespace PELRIMEX.Common.Interface.Factories
{
    /// <summary>
    /// Provider of source factory &amp; methods
    /// </summary>
    public static class DoubleSourceFactory
    {
        /// <summary>
        /// A helper method to create a instance of double sources.
        /// The method decides which of instances to be created. e.g normal instance or grouped instance
        /// </summary>
        public static DataSources.DoubleSource CreateDoubleSource(string identifier, int firstPageSize, int pageSize, 
                                                                Interface.DataSources.IListDataLoader objLoader)
        {
            //the instance
            DataSources.DoubleSource objReturn = null;

            //we create the instance
            if (identifier == "TOPFORYOU")
            {
                //double source
                objReturn = new DataSources.GroupedDoubleSource(identifier, firstPageSize, pageSize, objLoader);
            }
            else
            {
                //double source
                objReturn = new DataSources.DoubleSource(identifier, firstPageSize, pageSize, objLoader);
            }

            return objReturn;
        }

    }
}
