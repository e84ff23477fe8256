/*
 * Imports price zones, product prices and option prices from importer objects into a library's XML
 * stores, and exposes the inherited pricing operations through the controller pricing interface.
 * Each import takes one store from the library's manager, calls Abort and Reset on it, builds one
 * XML element per imported record, saves each element, then reads the change count and commits.
 * The explicit interface methods forward to inherited members, and the three post methods also
 * update the library's modification date.
 */
using PELRIMEX.Controller.Core.DAO;
using PELRIMEX.Controller.Core.Importers;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using System;
using System.Xml;

namespace PELRIMEX.Controller.Core.DAO.XmlDAO
{
    public class XmlControllerDAOPricing : XmlDAOPricing, IControllerPricingDAO
    {
        public XmlControllerDAOPricing( ILOCATION objLocation)
            : base(objLocation) { }

        /// <summary>
        /// Each zone record from the importer becomes one "zone" element carrying its number and
        /// name; the returned value is the store's change count.
        /// </summary>
        public int ImportPriceZones
        (  ILIBRARY objLibrary
        ,  IImportPriceZone objZoneImporter
        )
        {
            IXmlDB objZonesDB = this.GetManager( objLibrary).PriceZoneDB;
            // Abort and Reset run before any node is built, so the store is prepared for this
            // import before the loop starts saving nodes.
            objZonesDB.Abort();
            objZonesDB.Reset();

            while( objZoneImporter.OpenReaderForNextPriceZone())
            {
                XmlNode objZoneNode = AXmlDB.CreateNewEmptyElement( "zone");
                AXmlDB.AppendStringAttribute
                (  objZoneNode
                ,  "nb"
                ,  objZoneImporter.ReadZoneNumber()
                );
                AXmlDB.AppendStringAttribute
                (  objZoneNode
                ,  "nm"
                ,  objZoneImporter.ReadZoneName()
                );
                // Nodes go through the inherited SaveNode helper, which is given the target store,
                // rather than through the store's own SaveNode.
                this.SaveNode( objZonesDB, objZoneNode);
            }

            // The count is read before Commit, while the imported nodes are still pending in the
            // store.
            int iImportedZones = objZonesDB.GetTotalChangesCount();
            objZonesDB.Commit();
            return iImportedZones;
        }

        public int ImportProductPrices
        (  ILIBRARY objLibrary
        ,  IImportProductPrice objProductImporter
        )
        {
            IXmlDB objProductPricesDB = this.GetManager( objLibrary).ProductPricesDB;
            objProductPricesDB.Abort();
            objProductPricesDB.Reset();

            while( objProductImporter.OpenReaderForNextProduct())
            {
                // The part number is read once per product and copied into every price element for
                // it; a product with prices in three zones yields three "price" nodes sharing the
                // same "p" value.
                String sProductPartNum = objProductImporter.ReadPartNumber();
                while( objProductImporter.ReadNextPrice())
                {
                    XmlNode objPriceNode = AXmlDB.CreateNewEmptyElement( "price");
                    AXmlDB.AppendStringAttribute
                    (  objPriceNode
                    ,  "p"
                    ,  sProductPartNum
                    );
                    AXmlDB.AppendStringAttribute
                    (  objPriceNode
                    ,  "z"
                    ,  objProductImporter.ReadPriceZone()
                    );
                    AXmlDB.AppendDoubleAttribute
                    (  objPriceNode
                    ,  "vl"
                    ,  objProductImporter.ReadPrice()
                    );
                    this.SaveNode( objProductPricesDB, objPriceNode);
                }

                // The reader is closed only after all of the product's prices have been read.
                objProductImporter.CloseCurrentReader();
            }

            int iImportedPrices = objProductPricesDB.GetTotalChangesCount();
            objProductPricesDB.Commit();
            return iImportedPrices;
        }

        public int ImportOptionPrices
        (  ILIBRARY objLibrary
        ,  IImportOptionPrice objOptionPriceImporter
        )
        {
            IXmlDB objOptionPricesDB = this.GetManager( objLibrary).OptionPricesDB;
            objOptionPricesDB.Abort();
            objOptionPricesDB.Reset();

            while( objOptionPriceImporter.OpenReaderForNextOption())
            {
                // Group and option numbers are read once per option and stamped on each of its
                // price nodes; an option priced in two zones gives two nodes with the same "g" and
                // "o".
                String sGroupNumb = objOptionPriceImporter.ReadGroupNumber();
                String sOptionNumb = objOptionPriceImporter.ReadOptionNumber();
                while( objOptionPriceImporter.ReadNextPrice())
                {
                    XmlNode objPriceNode = AXmlDB.CreateNewEmptyElement( "price");
                    AXmlDB.AppendStringAttribute
                    (  objPriceNode
                    ,  "g"
                    ,  sGroupNumb
                    );
                    AXmlDB.AppendStringAttribute
                    (  objPriceNode
                    ,  "o"
                    ,  sOptionNumb
                    );
                    AXmlDB.AppendStringAttribute
                    (  objPriceNode
                    ,  "z"
                    ,  objOptionPriceImporter.ReadPriceZone()
                    );
                    AXmlDB.AppendDoubleAttribute
                    (  objPriceNode
                    ,  "vl"
                    ,  objOptionPriceImporter.ReadPrice()
                    );
                    this.SaveNode( objOptionPricesDB, objPriceNode);
                }
                
                objOptionPriceImporter.CloseCurrentReader();
            }

            int iImportedOptionPrices = objOptionPricesDB.GetTotalChangesCount();
            objOptionPricesDB.Commit();
            return iImportedOptionPrices;
        }

        /// <summary>
        /// Inside the class, this.PostPriceZone resolves to the inherited member rather than to
        /// this explicit interface method, so the call does not recurse; the library modification
        /// date is updated after the post.
        /// </summary>
        void IControllerPricingDAO.PostPriceZone( IEDITABLE_PRICE_ZONE objPriceZone)
        {
            this.PostPriceZone( objPriceZone);
            this.UpdateLibraryModificationDate( objPriceZone.Library);
        }

        void IControllerPricingDAO.PostOptionPrice( IEDITABLE_OPTION_PRICE objPrice)
        {
            this.PostOptionPrice( objPrice);
            this.UpdateLibraryModificationDate( objPrice.Library);
        }

        void IControllerPricingDAO.PostProductPrice( IEDITABLE_PRODUCT_PRICE objPrice)
        {
            this.PostProductPrice( objPrice);
            this.UpdateLibraryModificationDate( objPrice.Library);
        }

        /// <summary>
        /// These explicit implementations forward directly to the inherited members of the same
        /// names.
        /// </summary>
        void IControllerPricingDAO.Reset( ILIBRARY objLibrary)
        {
            this.Reset( objLibrary);
        }

        int IControllerPricingDAO.GetTotalChangesCount( ILIBRARY objLibrary)
        {
            return this.GetTotalChangesCount( objLibrary);
        }

        void IControllerPricingDAO.Commit()
        {
            this.Commit();
        }

        void IControllerPricingDAO.Abort()
        {
            this.Abort();
        }
    }
}
