/*
 * Plain data holder pairing a product with its grouped container and a parent identifier string.
 */
using PELRIMEX.IO.File.Data;

namespace PELRIMEX.Common.Interface.Models
{
    public class ProductContainerInfo
    {
        public PELRIMEXProductGrouped Container { get; set; }
        public string ParentID { get; set; }
        public PELRIMEXProduct Item { get; set; }
    }
}
