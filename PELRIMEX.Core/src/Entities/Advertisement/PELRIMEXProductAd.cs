namespace PELRIMEX.Core.Entities.Advertisement
{
    /// <summary>
    /// Class that represents Product ad entity.
    /// </summary>
    public class PELRIMEXProductAd
    {
        /// <summary>
        /// Copy constructor; throws NullReferenceException if product is null. Name and Term are
        /// strings, so sharing them keeps the copy independent.
        /// </summary>
        public PELRIMEXProductAd(PELRIMEXProductAd product)
        {
            CopyData(product);
        }

        /// <summary>
        /// Starts with empty strings rather than null so callers can read Name and Term without
        /// null checks.
        /// </summary>
        public PELRIMEXProductAd()
        {
            Name = string.Empty;            
            Seed = 0;            
            Term = string.Empty;
        }

        /// <summary>
        /// Name of product 
        /// </summary>        
        public string Name { get; set; }

        /// <summary>
        /// Seed of product 
        /// </summary>
        public int Seed { get; set; }

        /// <summary>
        /// Term of product
        /// </summary>        
        public string Term { get; set; }

        private void CopyData(PELRIMEXProductAd product)
        {
            Name = product.Name;
            Seed = product.Seed;
            Term = product.Term;
        }
    }
}
