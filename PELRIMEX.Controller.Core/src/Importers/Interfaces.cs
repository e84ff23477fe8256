/*
 * Declares the reader contracts that the DAO Import calls consume, one per kind of data: options,
 * option groups, rules, limitations, classifications, products, product and option prices, price
 * zones and typicals. Each is a cursor over records. An OpenReaderForNext... method returns a
 * bool, Read... methods return the fields of the current record, and ReadNext... methods return a
 * bool to step through nested lists such as layers, child options or prices. A close method ends
 * the current record. Every reader also extends IDisposable, so its owner can release the
 * underlying source with using.
 */
using System;

using PELRIMEX.Core.Entities;
using Pelrimex = PELRIMEX.Core.Entities;


using PELRIMEX.Requirements;

namespace PELRIMEX.Controller.Core.Importers
{
    #region Option importers

    /// <summary>
    /// Option reader, consumed by IControllerOptionDAO.ImportOptions.
    /// </summary>
    public interface IImportOption : IDisposable
    {
        #region Option properties

        bool OpenReaderForNextOption();

        string ReadNumber();

        string ReadDisplayNumber();

        string ReadDescription();

        string ReadSubGroupNumber();

        /// <summary>
        /// Colour is exposed both as one int and as separate R, G and B ints.
        /// </summary>
        int ReadColor();

        int ReadColorR();

        int ReadColorG();

        int ReadColorB();

        string ReadMainTexture();

        #region Option layers

        /// <summary>
        /// Layer members repeat in IImportOptionGroup and IImportProduct with the same four fields:
        /// number, rotation as a double, texture number and TextureMapType.
        /// </summary>
        bool ReadNextLayer();

        string ReadLayerNumber();

        double ReadLayerRotation();

        string ReadLayerTextureNumber();

        TextureMapType ReadLayerMapType();


        #endregion

        /// <summary>
        /// Options close with CloseCurrentReader, while groups, rules and limitations use
        /// CloseReader.
        /// </summary>
        void CloseCurrentReader();

        #endregion
    }


    public interface IImportOptionGroup : IDisposable
    {
        #region Group properties

        bool OpenReaderForNextGroup();

        string ReadNumber();

        string ReadName();


        #region Children options

        bool ReadNextChildOption();

        string ReadOptionNumber();

        #endregion

        #region Group layers

        bool ReadNextLayer();

        string ReadLayerNumber();

        double ReadLayerRotation();

        string ReadLayerTextureNumber();

        TextureMapType ReadLayerMapType();

        #endregion

        void CloseReader();

        #endregion
    }

    public interface IImportOptionRule : IDisposable
    {
        #region Rule properties

        bool OpenReaderForNextRule();

        string ReadNumber();

        string ReadDescription();

        #region Rule groups

        bool ReadNextChildGroup();

        string ReadGroupNumber();
        #endregion

        void CloseReader();

        #endregion
    }

    /// <summary>
    /// Limitation records carry only flat fields, including two int position orders, with no nested
    /// ReadNext list.
    /// </summary>
    public interface IImportOptionLimitation : IDisposable
    {

        #region Limitation properties

        bool OpenReaderForNextLimitation();

        String ReadOptionLimiterRuleNumber();

        String ReadAllowedOptionNumber();

        String ReadOptionLimiterNumber();

        int ReadOptionLimiterRulePositionOrder();

        int ReadAllowedOptionRulePositionOrder();
        #endregion

        void CloseReader();

    }

    #endregion

    #region Classification importer

    public interface IImportClassification : IDisposable
    {
        #region Classification properties

        bool OpenReaderForNextClassification();

        String ReadNumber();

        String ReadName();

        int ReadOrder();

        /// <summary>
        /// The parent is given as a number string, so a classification's place in a tree is
        /// expressed by number rather than by object.
        /// </summary>
        String ReadParentNumber();

        #region Child products

        /// <summary>
        /// A classification lists two kinds of children: products by part number and typicals by
        /// typical number.
        /// </summary>
        bool ReadNextProduct();

        String ReadProductPartNumber();

        #endregion

        #region Child typicals

        bool ReadNextTypical();

        String ReadChildTypicalNumber();

        #endregion

        void CloseCurrentReader();

        #endregion
    }

    #endregion

    #region Product importer

    /// <summary>
    /// Product reader, the largest of these. It has flat dimension, file-flag and file-detail
    /// fields, plus nested lists for linked classifications, layers, extended properties, sockets
    /// and images.
    /// </summary>
    public interface IImportProduct : IDisposable
    {
        #region Product properties

        bool OpenReaderForNextProduct();

        String ReadPartNumber();

        String ReadDescription();

        String ReadMirrorProductNumber();

        #region Linked classifications

        bool ReadNextLinkedClassification();

        String ReadClassificationNumber();

        String ReadRuleNumber();

        #endregion

        /// <summary>
        /// Dates here are read as UTC DateTime values.
        /// </summary>
        DateTime ReadLastModificationUTC();

        double ReadWidth();

        double ReadHeight();

        double ReadLength();

        double ReadDefaultHeight();

        Category ReadCategory();
        
        bool Read2DDWG();

        bool Read3DDWG();

        bool ReadRFA();

        bool ReadRFAText();
        
        bool ReadRFACSV();

        bool Read2DSKP();

        bool Read3DSKP();

        bool ReadRVT();

        String ReadDATFilename();

        /// <summary>
        /// File size is read as Int64.
        /// </summary>
        Int64 ReadDATFileSize();

        DateTime ReadDATFileDateUTC();

        bool ReadDATIsMirrored();

        String ReadDATDWGLayer();

        String ReadDATRFAFamilyType();

        String ReadSKP2DLayer();

        String ReadSKP3DLayer();

        String ReadRVTIdentifier();

        #region Product layers

        bool ReadNextLayer();

        String ReadLayerNumber();

        double ReadLayerRotation();

        String ReadLayerTextureNumber();

        TextureMapType ReadLayerMapType();

        #endregion

        #region Extended properties

        bool ReadNextExtendedProperty();

        IPRODUCT_EXTENDED_PROPERTIES_MANAGER ReadExtendedProperty();

        #endregion

        #region Sockets

        /// <summary>
        /// Sockets and images are stepped through with their own ReadNext calls. ReadSockets
        /// returns one ISOCKET per step and ReadImage returns one string per step.
        /// </summary>
        bool ReadNextSocket();
        ISOCKET ReadSockets();
        bool ReadNextImages();
        string ReadImage();    


        #endregion

        int ReadSearchWeight();

        void CloseCurrentReader();

        #endregion
    }

    #endregion

    #region Product price importer

    /// <summary>
    /// Each product price record carries a nested list of zone and price pairs, with prices as
    /// doubles.
    /// </summary>
    public interface IImportProductPrice : IDisposable
    {
        bool OpenReaderForNextProduct();

        String ReadPartNumber();

        #region price functions

        bool ReadNextPrice();

        String ReadPriceZone();

        double ReadPrice();

        #endregion

        void CloseCurrentReader();
    }

    #endregion

    #region Option price importer

    public interface IImportOptionPrice : IDisposable
    {
        bool OpenReaderForNextOption();

        String ReadGroupNumber();

        String ReadOptionNumber();

        #region price functions

        bool ReadNextPrice();

        String ReadPriceZone();

        double ReadPrice();

        #endregion

        void CloseCurrentReader();
    }

    #endregion

    #region Price zone importer

    /// <summary>
    /// Price zone records hold only a number and a name, with no nested list.
    /// </summary>
    public interface IImportPriceZone : IDisposable
    {

        bool OpenReaderForNextPriceZone();

        String ReadZoneNumber();

        String ReadZoneName();

        void CloseCurrentReader();
    }

    #endregion

    #region Typical importer

    /// <summary>
    /// Typical records return a whole IProject and IThumbnail rather than separate fields.
    /// </summary>
    public interface IImportTypical : IDisposable
    {
        bool OpenReaderForNextTypical();

        String ReadTypicalNumber();

        IProject ReadProject();

        IThumbnail ReadThumbnail();

        void CloseCurrentReader();

    }

    #endregion
}
