/*
 * Builds, refreshes and searches plain-text index files of a library's products and typicals. Each
 * library keeps its index as library.idx in the location's common folder for that library, and a
 * .lck file beside it marks a rebuild. CheckIndex rebuilds a missing index and copies it into a
 * per-location cache under the common application data folder, with one folder per author and one
 * <library number>.idx per library. Searches only read those cached copies. They parse each record
 * as a fixed group of lines and score it either with literal term regexes or with an
 * ISearchCriteria applied to the text a builder delegate picks out. Hits become product or typical
 * results, and products also pass through the caller's filter. The writer (GenerateIndexLines,
 * DoRebuildWholeIndex) and every reader depend on the same record layout, so a change to one must
 * be made to all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using System.IO;
using System.Text.RegularExpressions;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Core.DAO.XmlDAO
{
   /// <summary>
   /// Search DAO for one location. It owns that location's cache root and uses the library and
   /// typical DAOs to resolve the authors, libraries, products and typicals that index records
   /// name.
   /// </summary>
   public class XmlDAOSearch : AXMLLocationAwareDAO, ISearchDAO, IIDSLocationAwareDAO, R_RALMETEC2013_0006, R_RALMETEC2013_0009, R_RALMETEC2013_0012
   {
      /// <summary>
      /// Root of the cached copies: CommonApplicationData\pelrenor\Common\LibIndexes\&lt;location
      /// number&gt;. Below it, each author folder holds one &lt;library number&gt;.idx per library.
      /// </summary>
      private String _sCachedIndexRootPath;
      private ILibraryDAO _objLibraryDAO;
      private ILibraryTypicalDAO _objLibraryTypicalDAO;
      /// <summary>
      /// Chooses which part of a record an ISearchCriteria sees. It receives the five kept lines of
      /// a record; the builders below return either every line but the second, or a single line.
      /// </summary>
      private delegate String BuildFullSearchedStringHandler(String sFirstLine, String sSecondLine, String sPreDescriptionLine, String sDescriptionLine, String sPostDescriptionLine);

      /// <summary>
      /// Files that start with "ofcindex_version=n" where n is at least this value are read as six
      /// lines per record with the version line skipped. Files without it are read as version 0,
      /// five lines per record.
      /// </summary>
      private const Int32 CONST_I_SEARCH_INDEX_FIRST_VERSION         = 1;
      private const Int32 CONST_I_SEARCH_INDEX_CURRENT_VERSION       = 1;
      /// <summary>
      /// Ends each graphic slot on a product's second line, and separates number from name on a
      /// typical's first line.
      /// </summary>
      private const Char  CONST_C_INDEX_INFO_SEPARATOR               = '|';
      private const String CONST_S_INNER_INDEX_FILENAME   = "library";
      private const String CONST_S_INDEX_EXTENSION        = "idx";
      private const String CONST_S_INDEX_LOCK_EXTENSION   = "lck";
      /// <summary>
      /// Written by FormatString in place of line breaks so that a multi-line field stays on one
      /// index line. RetrieveString turns it back into "\r\n" when reading.
      /// </summary>
      private const String CONST_S_INDEX_STRING_NEW_LINE_REPLACEMENT = "$#_$";
      private const Char  CONST_C_INDEX_KEY_VALUE_SEPARATOR          = '=';
      /// <summary>
      /// Separates file name from file size inside a graphic slot, as in "DWG2D=a.dwg$2048".
      /// </summary>
      private const Char  CONST_C_INDEX_GRAPHIC_INFO_DETAILS_SEPARATOR = '$';
      private const String CONST_S_INDEX_DWG2D_INFO = "DWG2D";
      private const String CONST_S_INDEX_DWG3D_INFO = "DWG3D";
      private const String CONST_S_INDEX_RFA_INFO   = "RFA";
      private const String CONST_S_INDEX_RVT_INFO   = "RVT";
      /// <summary>
      /// Written as the entire second line of a typical record. Readers compare the second line
      /// with it to tell typicals from products.
      /// </summary>
      private const String CONST_S_TYPICALS_TYPE_IDENTIFIER = "TYPICAL";
      private static readonly String CONST_S_INDEX_CACHE_FOLDER = Path.Combine("pelrenor", "Common", "LibIndexes");

      public XmlDAOSearch( ILOCATION objLocation, ILibraryDAO objLibraryDAO, ILibraryTypicalDAO objLibraryTypicalDAO ) : base( objLocation )
      {
         // Define xml index cache location.
         String sLocalApplicationDirectory = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );
         // Creates the folder at construction, so the recursive Directory.GetFiles calls in
         // SearchTerm and the other searches find an existing root even before any index has been
         // cached.
         _sCachedIndexRootPath = Directory.CreateDirectory( Path.Combine( Path.Combine( sLocalApplicationDirectory, CONST_S_INDEX_CACHE_FOLDER ), objLocation.Number ) ).FullName;
         _objLibraryDAO = objLibraryDAO;
         _objLibraryTypicalDAO = objLibraryTypicalDAO;
      }

      private String GetCachedIndexDirectory( String sAuthorNumber )
      {
         // Because the directory is created here, every path lookup goes through this call and
         // creates the author folder as a side effect. That includes lookups used only for
         // File.Exists or for deletes.
         return Directory.CreateDirectory( Path.Combine( _sCachedIndexRootPath, sAuthorNumber ) ).FullName;
      }

      private String GetCachedIndexFile( ILIBRARY objLibrary )
      {
         return GetCachedIndexFile( objLibrary.Author.Number, objLibrary.Number );
      }

      /// <summary>
      /// Gets the full file path to pre-built index of the specified Author and Library.
      /// </summary>
      private String GetCachedIndexFile( String sAuthorNumber, String sLibraryNumber )
      {
         // For author "A1" and library "L7" this gives <root>\A1\L7.idx. The multi-file searches
         // read the author back from the folder name and the library from the file name without
         // extension.
         return Path.Combine( this.GetCachedIndexDirectory( sAuthorNumber ), sLibraryNumber + "." + CONST_S_INDEX_EXTENSION );
      }

      private String GetLocationIndexDirectory( ILIBRARY objLibrary )
      {
         return GetLocationIndexDirectory( objLibrary.Author.Number, objLibrary.Number );
      }

      /// <summary>
      /// Gets the directory of the pre-built index of the specified Author and Library, which is saved inside the current DOFC Location folder.
      /// </summary>
      private String GetLocationIndexDirectory( String sAuthorNumber, String sLibraryNumber )
      {
         // The folder comes from ServiceManager for this location, author and library, and is
         // created if missing. The file name inside it never varies, so the folder alone
         // identifies the library.
         return Directory.CreateDirectory( ServiceManager.GetCurrentLocationLibraryCommonPath( _objLocation, sAuthorNumber, sLibraryNumber ) ).FullName;
      }

      public String GetLocationIndexFile( ILIBRARY objLibrary )
      {
         // Every library's location index is named library.idx. The .lck lock path used throughout
         // is this path with its extension changed.
         return Path.Combine( this.GetLocationIndexDirectory( objLibrary ), CONST_S_INNER_INDEX_FILENAME + "." + CONST_S_INDEX_EXTENSION );
      }

      public String GetLocationIndexFile( String sAuthorNumber, String sLibraryNumber )
      {
         return Path.Combine( this.GetLocationIndexDirectory( sAuthorNumber, sLibraryNumber ), CONST_S_INNER_INDEX_FILENAME + "." + CONST_S_INDEX_EXTENSION );
      }

      /// <summary>
      /// Generates the index lines of a product.
      /// </summary>
      private String GenerateIndexLines( IPRODUCT objProduct, IList<IEDITABLE_PRODUCT_TAG> lstTags, IEnumerable<KeyValuePair<string, string>> lstParams )
      {
         ILIBRARY objLibrary = objProduct.Library;
         IAUTHOR  objAuthor  = objLibrary.Author;
         // Builds a six-line product record whose last line has no trailing break;
         // DoRebuildWholeIndex adds it. The lines are: part number; graphic slots; author, library
         // and classification names; description; tag names; search weight followed by parameter
         // text. Readers rely on this order.
         StringBuilder sbNewLines = new StringBuilder( );
         sbNewLines.Append( objProduct.PartNumber );
         sbNewLines.AppendLine();
         sbNewLines.Append( BuildGraphicsInfoIndexLine( objProduct ) );
         sbNewLines.AppendLine();
         sbNewLines.Append( FormatString( objAuthor.Name  ) + " " );
         sbNewLines.Append( FormatString( objLibrary.Name ) + " " );
         // Each classification is walked up through its parents. A node "Valves" under
         // "Hydraulics" adds "Valves Hydraulics ". A failure while walking is logged and ends only
         // that chain; the other classifications are still added.
         foreach (IPRODUCT_CLASSIFICATION objClassification in objProduct.Classifications)
         {
            IPRODUCT_CLASSIFICATION objNode = objClassification;
            while ( objNode != null )
            {
               try
               {
                  sbNewLines.Append( objNode.Name + " " );
                  objNode = objNode.Parent;
               }
               catch
               {
                  ServiceLoggerAncestor.TryLogMessage( string.Format( "*** ERROR trying to add a classification to index from one product. It looks like the classification is invalid. Classification number: {0}. Author: {1} - library {2} - product part number: {3}", objNode.Number, objProduct.Library.Author.Name, objProduct.Library.Name, objProduct.PartNumber ) );
                  break;
               }
            }
         }
         sbNewLines.AppendLine();
         sbNewLines.Append( FormatString( objProduct.Description ) + " " );
         sbNewLines.AppendLine();
         // A null tag list leaves the fifth line empty, which readers accept.
         if ( lstTags != null )
         {
            foreach (IEDITABLE_PRODUCT_TAG objTag in lstTags)
            {
               sbNewLines.Append( FormatString( objTag.Name ) + " " );
            }
         }
         sbNewLines.AppendLine();
         sbNewLines.Append( objProduct.SearchWeight );
         // Parameters share the sixth line with the search weight. Readers read this line and
         // discard it, so its text does not take part in term or criteria matching.
         if ( lstParams != null )
         {
            foreach (KeyValuePair<string, string> objParam in lstParams)
            {
               sbNewLines.Append( FormatString( objParam.Key + ' ' + objParam.Value ) + " " );
            }
         }
         return sbNewLines.ToString( );
      }

      /// <summary>
      /// Builds a six-line typical record: "number|name"; the TYPICAL marker; author, library and
      /// the part numbers of the project's items; description; then an empty fifth line. The
      /// returned text ends with a break, and the caller's AppendLine adds the empty sixth line, so
      /// typicals and products take the same number of lines.
      /// </summary>
      private String GenerateIndexLines( ILIBRARY_TYPICAL objTypical )
      {
         ILIBRARY objLibrary = objTypical.Library;
         IAUTHOR  objAuthor  = objLibrary.Author;
         StringBuilder sbNewLines = new StringBuilder( );
         sbNewLines.Append( objTypical.Number );
         sbNewLines.Append( CONST_C_INDEX_INFO_SEPARATOR );
         sbNewLines.Append( objTypical.Name );         
         sbNewLines.AppendLine();
         sbNewLines.Append( CONST_S_TYPICALS_TYPE_IDENTIFIER );         
         sbNewLines.AppendLine();
         sbNewLines.Append( FormatString( objAuthor.Name  ) + " " );
         sbNewLines.Append( FormatString( objLibrary.Name ) + " " );
         // Any exception while reading or formatting the project drops the project part, so a
         // typical without a usable project is still indexed.
         try { sbNewLines.Append( this.FormatString( objTypical.Project ) + " " ); }
         catch { /* No Projects */ }
         sbNewLines.AppendLine();
         sbNewLines.Append( FormatString( ((ITypical)objTypical).Description ) + " " );         
         sbNewLines.AppendLine();
         sbNewLines.AppendLine();
         return sbNewLines.ToString();
      }

      /// <summary>
      /// Always writes four slots in the fixed order DWG2D, DWG3D, RFA, RVT, each ended by '|' and
      /// left empty when that graphic is null. A product with only 2D and RVT graphics gives
      /// "DWG2D=a.dwg$2048|||RVT=b.rvt$512|". GetGraphicsInfo parses this format back.
      /// </summary>
      private static String BuildGraphicsInfoIndexLine( IPRODUCT objProduct )
      {
         StringBuilder sbInfo = new StringBuilder( );
         if ( objProduct.DWG2D != null )
         {
            IPRODUCT_GRAPHIC objGraphic = objProduct.DWG2D;
            sbInfo.Append( CONST_S_INDEX_DWG2D_INFO + CONST_C_INDEX_KEY_VALUE_SEPARATOR + objGraphic.Filename + CONST_C_INDEX_GRAPHIC_INFO_DETAILS_SEPARATOR + objGraphic.FileSize );
         }
         sbInfo.Append( CONST_C_INDEX_INFO_SEPARATOR );
         if ( objProduct.DWG3D != null )
         {
            IPRODUCT_GRAPHIC objGraphic = objProduct.DWG3D;
            sbInfo.Append( CONST_S_INDEX_DWG3D_INFO + CONST_C_INDEX_KEY_VALUE_SEPARATOR + objGraphic.Filename + CONST_C_INDEX_GRAPHIC_INFO_DETAILS_SEPARATOR + objGraphic.FileSize );
         }
         sbInfo.Append( CONST_C_INDEX_INFO_SEPARATOR );
         if ( objProduct.RFA != null )
         {
            IPRODUCT_GRAPHIC objGraphic = objProduct.RFA;
            sbInfo.Append( CONST_S_INDEX_RFA_INFO + CONST_C_INDEX_KEY_VALUE_SEPARATOR + objGraphic.Filename + CONST_C_INDEX_GRAPHIC_INFO_DETAILS_SEPARATOR + objGraphic.FileSize );
         }
         sbInfo.Append( CONST_C_INDEX_INFO_SEPARATOR );
         if ( objProduct.RVT != null )
         {
            IPRODUCT_GRAPHIC objGraphic = objProduct.RVT;
            sbInfo.Append( CONST_S_INDEX_RVT_INFO + CONST_C_INDEX_KEY_VALUE_SEPARATOR + objGraphic.Filename + CONST_C_INDEX_GRAPHIC_INFO_DETAILS_SEPARATOR + objGraphic.FileSize );
         }
         sbInfo.Append( CONST_C_INDEX_INFO_SEPARATOR );
         String sResult = sbInfo.ToString( );
         return sResult;
      }

      /// <summary>
      /// The term regexes are built once and shared across all files. Each file's author is
      /// resolved from its parent folder name and its library from its file name. Files where
      /// either lookup returns null are skipped silently.
      /// </summary>
      private void DoSearchCachedProducts( String sTerm, String[] arrIndexFiles, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter )
      {
         Regex[] arrTermsRegex = GetSearchedTermRegex( sTerm );         
         foreach (String sIndexFile in arrIndexFiles)
         {
            var fileInfo = new FileInfo( sIndexFile );
            var dirInfo = fileInfo.Directory;
            var author = this._objLibraryDAO.GetAuthor(dirInfo.Name);
            if (author != null)
            {
               var library = this._objLibraryDAO.GetLibrary(Path.GetFileNameWithoutExtension(fileInfo.Name), author);
               if (library != null)
                  this.DoSearchCachedProducts(arrTermsRegex, sIndexFile, library, lstResults, objFilter);
            }
         }
      }

      /// <summary>
      /// Single-file path: the caller supplies the library, so no author or library lookup from the
      /// path is made.
      /// </summary>
      private void DoSearchCachedProducts( String sTerm, String sIndexFile, ILIBRARY objLibrary, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter )
      {
         Regex[] arrTermsRegex = GetSearchedTermRegex( sTerm );
         DoSearchCachedProducts( arrTermsRegex, sIndexFile, objLibrary, lstResults, objFilter );
      }

      // version 1 api
      private void DoSearchCachedProducts( Regex[] arrRegex, String sIndexFile, ILIBRARY objLibrary, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter )
      {
         // The whole file is read first only to find the version. A null or empty result means
         // nothing is added, and the file is then opened again as a stream for parsing.
         List<String> lstLines = ZlpIOHelper.SafeReadAllLines(sIndexFile);
         if ( lstLines == null || lstLines.Count == 0 )
            return;
         String sLine = lstLines[0];
         // A missing version line or a number that does not parse leaves the version at 0, which
         // selects the five-line record layout.
         Int32 iVersion = 0;
         if ( sLine.StartsWith("ofcindex_version") ) {
            String sVersion = sLine.Replace("ofcindex_version", string.Empty).Replace("=", string.Empty);
            Int32.TryParse(sVersion, out iVersion);
         }
         FileStream objStream = null;
         TextReader objReader = null;
         try
         {
            // Opened read-only with FileShare.Read so that several searches can read the same file
            // at once.
            objStream = new FileStream( sIndexFile, FileMode.Open, FileAccess.Read, FileShare.Read );
            objReader = new StreamReader( objStream );
            this.DoSearchStream( iVersion, arrRegex, objReader, objLibrary, lstResults, objFilter );
         }
         catch (UnauthorizedAccessException e)
         {
            // if '.idx' file is locked and has a '.lck' we know it probably 
            // means that the library is being updated in the current location,
            // no need to log it here
            if (!File.Exists(Path.ChangeExtension(sIndexFile, CONST_S_INDEX_LOCK_EXTENSION)))
               throw e;
         }
         finally
         {
            // Both are closed here even when parsing throws. A lock-related
            // UnauthorizedAccessException is swallowed above only when a .lck file sits beside the
            // file being read.
            if (objStream != null)
               objStream.Close();
            
            if (objReader != null)
               objReader.Close();
         }
      }

      // version 1 api
      private void DoSearchStream( Int32 iVersion, Regex[] arrRegex, TextReader objReader, ILIBRARY objLibrary, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter )
      {
         // In version 1 and later files the first line read is the version line, so it is replaced
         // by the next line. In older files it is already the first record's identifiers.
         String sFirstLine = objReader.ReadLine();          // Expect: ofcindex_version=n (identifiers in older indexes)
         if ( iVersion >= CONST_I_SEARCH_INDEX_FIRST_VERSION )
            sFirstLine = objReader.ReadLine();              // Expect: identifiers

         // Each pass consumes one whole record. The loop ends when the line that would start the
         // next record is at end of file.
         while ( sFirstLine != null )
         {
            String sWeightAndPartnumberLine = sFirstLine;
            String sSecondLine             = objReader.ReadLine(); // Expect: DWG2D=file.ext$size|DWG3D=file.ext$size|RFA=file.ext$size|RVT=file.ext$size| or TYPICAL
            String sPreDescriptionLine     = RetrieveString( objReader.ReadLine() ); // Expect: Author Library Classifications
            String sDescriptionLine        = RetrieveString( objReader.ReadLine() ); // Expect: Description - Beware!!!: some products do not have description
            String sPostDescriptionLine    = RetrieveString( objReader.ReadLine() ); // Expect: Tags - Beware!!!: some products do not have tags
            if ( iVersion >= CONST_I_SEARCH_INDEX_FIRST_VERSION )
               RetrieveString( objReader.ReadLine() );                                // Expect: ExtraStrings - Beware!!!: some products do not have extra strings

            // The second line (graphic slots or the TYPICAL marker) is left out of the matched
            // text, so graphic file names cannot be found by term.
            Int32 iWeight = Matches( (sWeightAndPartnumberLine + " " + sPreDescriptionLine + " " + sDescriptionLine + " " + sPostDescriptionLine), arrRegex );
            if ( iWeight > -1 )
            {
               // A typical is looked up by the number before '|' and added without passing through
               // the filter. If the typical DAO returns null, the record is dropped.
               if ( sSecondLine.Equals( CONST_S_TYPICALS_TYPE_IDENTIFIER ) )
               {
                  String[] arrTypicalInfo = sWeightAndPartnumberLine.Split( CONST_C_INDEX_INFO_SEPARATOR );
                  String sTypicalNumber = arrTypicalInfo[0];
                  IEDITABLE_TYPICAL objTypical = _objLibraryTypicalDAO.GetTypical( objLibrary, sTypicalNumber );
                  if ( objTypical != null )
                     lstResults.Add( new TypicalSearchResult( objTypical, iWeight ) );
               }
               else
               {
                  String sIdentifiersLine = sWeightAndPartnumberLine;
                  String sGraphicsLine   = sSecondLine;
                  // The product is built from the identifiers and description lines, with the
                  // library DAO's GetProduct as callback. It is kept only if the filter accepts
                  // the result together with the parsed graphic slots.
                  IPRODUCT objProduct    = new XmlHollowDescriptedProduct( sIdentifiersLine, sDescriptionLine, objLibrary, new GetProductHandler( _objLibraryDAO.GetProduct ) );
                  ProductSearchResultGraphics objGraphics = GetGraphicsInfo(objProduct, sGraphicsLine);
                  var result = new ProductSearchResult(objProduct, iWeight);
                  if (objFilter.Filter(result, objGraphics))
                     lstResults.Add( result );
               }
            }
            sFirstLine = objReader.ReadLine(); // Move to next line
         }
      }

      /// <summary>
      /// Resolves author and library from each path in the same way as the regex search, then
      /// searches each resolved file with the criteria and the chosen string builder.
      /// </summary>
      void DoSearchCachedCriteria( String sTerm, String[] arrIndexFiles, ICollection<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter, BuildFullSearchedStringHandler evBuildString )
      {
         try { GetSearchedTermRegex( sTerm ); }
         catch (ArgumentException) { /* Regex not used by criteria search. */ }
         foreach (String sIndexFile in arrIndexFiles)
         {
            var fileInfo = new FileInfo( sIndexFile );
            var dirInfo = fileInfo.Directory;
            var author = this._objLibraryDAO.GetAuthor(dirInfo.Name);
            if (author != null)
            {
               var library = this._objLibraryDAO.GetLibrary(Path.GetFileNameWithoutExtension(fileInfo.Name), author);
               if (library != null)
                  this.DoSearchCachedCriteria(sTerm, sIndexFile, library, lstResults, objCriteria, objFilter, evBuildString);
            }
         }
      }

      void DoSearchCachedCriteria( String sTerm, String sIndexFile, ILIBRARY objLibrary, ICollection<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy, BuildFullSearchedStringHandler evBuildString )
      {
         // Same version detection as the regex path: a missing or unparsable "ofcindex_version"
         // line gives version 0.
         List<String> lstLines = ZlpIOHelper.SafeReadAllLines(sIndexFile);
         if ( lstLines == null || lstLines.Count == 0 )
            return;
         String sLine = lstLines[0];
         Int32 iVersion = 0;
         if ( sLine.StartsWith("ofcindex_version") ) {
            String sVersion = sLine.Replace("ofcindex_version", string.Empty).Replace("=", string.Empty);
            Int32.TryParse(sVersion, out iVersion);
         }
         FileStream objStream = null;
         TextReader objReader = null;
         try
         {
            objStream = new FileStream( sIndexFile, FileMode.Open, FileAccess.Read, FileShare.Read );
            objReader = new StreamReader( objStream );
            this.DoSearchStream( iVersion, sTerm, objReader, objLibrary, objCriteria, lstResults, objFilterStrategy, evBuildString );
         }
         catch (FileNotFoundException)
         {
            // look-ahead bug fix: just return fast if the file is not found
         }
         catch ( UnauthorizedAccessException e )
         {
            // if '.idx' file is locked and has a '.lck' we know it probably
            // means that the library is being updated in the current location,
            // no need to log it here
            if (!File.Exists(Path.ChangeExtension(sIndexFile, CONST_S_INDEX_LOCK_EXTENSION)))
               throw e;
         }
         finally
         {
            if (objStream != null)
               objStream.Close( );

            if (objReader != null)
               objReader.Close( );
         }
      }

      /// <summary>
      /// Walks records exactly as the regex version does. The difference is that the criteria
      /// scores only the text evBuildString returns, so BuildDescriptionString makes only the
      /// description count. Minus one means no match; any other value becomes the result weight.
      /// </summary>
      void DoSearchStream( Int32 iVersion, String sTerm, TextReader objReader, ILIBRARY objLibrary, ISearchCriteria objCriteria, ICollection<ISearchResult> lstResults, IFilterStrategy objFilterStrategy, BuildFullSearchedStringHandler evBuildString )
      {
         String sFirstLine = objReader.ReadLine();          // Expect: ofcindex_version=n (identifiers in older indexes)
         if ( iVersion >= CONST_I_SEARCH_INDEX_FIRST_VERSION )
            sFirstLine = objReader.ReadLine();              // Expect: identifiers

         while ( sFirstLine != null )
         {
            String sWeightAndPartnumberLine = sFirstLine;
            String sSecondLine             = objReader.ReadLine(); // Expect: DWG2D=file.ext$size|DWG3D=file.ext$size|RFA=file.ext$size|RVT=file.ext$size| or TYPICAL
            String sPreDescriptionLine     = RetrieveString( objReader.ReadLine() ); // Expect: Author Library Classifications
            String sDescriptionLine        = RetrieveString( objReader.ReadLine() ); // Expect: Description - Beware!!!: some products do not have description
            String sPostDescriptionLine    = RetrieveString( objReader.ReadLine() ); // Expect: Tags - Beware!!!: some products do not have tags
            if ( iVersion >= CONST_I_SEARCH_INDEX_FIRST_VERSION )
               RetrieveString( objReader.ReadLine() );                                // Expect: ExtraStrings - Beware!!!: some products do not have extra strings
            
            Int32 iWeight = objCriteria.Matches( evBuildString( sWeightAndPartnumberLine, sSecondLine, sPreDescriptionLine, sDescriptionLine, sPostDescriptionLine ), sTerm );
            if ( iWeight > -1 )
            {
               if ( sSecondLine.Equals( CONST_S_TYPICALS_TYPE_IDENTIFIER ) )
               {
                  String[] arrTypicalInfo = sWeightAndPartnumberLine.Split( CONST_C_INDEX_INFO_SEPARATOR );
                  String sTypicalNumber = arrTypicalInfo[0];
                  IEDITABLE_TYPICAL objTypical = this._objLibraryTypicalDAO.GetTypical( objLibrary, sTypicalNumber );
                  if ( objTypical != null )
                     lstResults.Add( new TypicalSearchResult( objTypical, iWeight ) );
               }
               else
               {
                  String sIdentifiersLine 		 = sWeightAndPartnumberLine;
                  String sGraphicsLine   		   = sSecondLine;
                  IPRODUCT objProduct    		   = new XmlHollowDescriptedProduct( sIdentifiersLine, sDescriptionLine, objLibrary, new GetProductHandler( _objLibraryDAO.GetProduct ) );
                  ProductSearchResultGraphics objGraphics = GetGraphicsInfo(objProduct, sGraphicsLine);
                  var result = new ProductSearchResult(objProduct, iWeight);
                  if (objFilterStrategy.Filter(result, objGraphics))
                     lstResults.Add(result);
               }
            }
            sFirstLine = objReader.ReadLine(); // Move to next line
         }
      }

      /// <summary>
      /// Joins identifiers, the author/library/classification line, the description and the tags,
      /// separated by spaces. The second line is ignored, as in the regex search.
      /// </summary>
      private String BuildFullString( String sFirstLine, String sSecondLine, String sPreDescriptionLine, String sDescriptionLine, String sPostDescriptionLine )
      {
         return sFirstLine + " " + sPreDescriptionLine + " " + sDescriptionLine + " " + sPostDescriptionLine;
      }

      /// <summary>
      /// Description line only, with line breaks already restored by RetrieveString.
      /// </summary>
      private String BuildDescriptionString( String sFirstLine, String sSecondLine, String sPreDescriptionLine, String sDescriptionLine, String sPostDescriptionLine )
      {
         return sDescriptionLine;
      }

      /// <summary>
      /// Fifth line only: tag names for products, always empty for typicals.
      /// </summary>
      private String BuildTermInTagsString( String sFirstLine, String sSecondLine, String sPreDescriptionLine, String sDescriptionLine, String sPostDescriptionLine )
      {
         return sPostDescriptionLine;
      }

      /// <summary>
      /// First line only: the part number for products, "number|name" for typicals.
      /// </summary>
      private String BuildIdentifiersString( String sFirstLine, String sSecondLine, String sPreDescriptionLine, String sDescriptionLine, String sPostDescriptionLine )
      {
         return sFirstLine;
      }

      /// <summary>
      /// Parses the graphic slots written by BuildGraphicsInfoIndexLine. For
      /// "DWG2D=a.dwg$2048|||RVT=b.rvt$512|", DWG2D and RVT are set and DWG3D and RFA stay unset. A
      /// slot missing its file or size, or whose size is not a valid Int64, is skipped by the
      /// catches. Keys ignore case, and a repeated key keeps its last value.
      /// </summary>
      private static ProductSearchResultGraphics GetGraphicsInfo( IPRODUCT objProduct, String sGraphicsLine )
      {
         Dictionary<String, IGraphicResult> dicGraphicsInfo = new Dictionary<String, IGraphicResult>(StringComparer.InvariantCultureIgnoreCase);

         String[] arrInfos = sGraphicsLine.Split( new Char[] { CONST_C_INDEX_INFO_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries );
         foreach (String sInfo in arrInfos)
         {
            try
            {
               String[] arrKeyValue = sInfo.Split( new Char[] { CONST_C_INDEX_KEY_VALUE_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries );
               String[] arrGraphicData = arrKeyValue[1].Split( new Char[] { CONST_C_INDEX_GRAPHIC_INFO_DETAILS_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries );
               dicGraphicsInfo[arrKeyValue[0]] = new GraphicResult( arrGraphicData[0], Int64.Parse( arrGraphicData[1] ) );
            }
            catch (IndexOutOfRangeException) { /* Ignore Format. */}
            catch (NullReferenceException) { /* Ignore Format. */}
            catch (ArgumentNullException) { /* Ignore Format. */}
            catch (FormatException) { /* Ignore Format. */}
            catch (OverflowException) { /* Ignore Format. */}
         }

         ProductSearchResultGraphics objResult = new ProductSearchResultGraphics();
         if (dicGraphicsInfo.ContainsKey(CONST_S_INDEX_RFA_INFO))
            objResult.RFA = dicGraphicsInfo[CONST_S_INDEX_RFA_INFO];

         if (dicGraphicsInfo.ContainsKey(CONST_S_INDEX_RVT_INFO))
            objResult.RVT = dicGraphicsInfo[CONST_S_INDEX_RVT_INFO];

         if (dicGraphicsInfo.ContainsKey(CONST_S_INDEX_DWG2D_INFO))
            objResult.DWG2D = dicGraphicsInfo[CONST_S_INDEX_DWG2D_INFO];

         if (dicGraphicsInfo.ContainsKey(CONST_S_INDEX_DWG3D_INFO))
            objResult.DWG3D = dicGraphicsInfo[CONST_S_INDEX_DWG3D_INFO];

         return objResult;
      }

      /// <summary>
      /// Every term must match; a single miss returns -1. The score starts at -1 and adds each
      /// term's first match index plus one. Terms "pipe steel" against "steel pipe" give -1 + (6+1)
      /// + (0+1) = 7. An empty term list returns -1, so a blank search matches nothing.
      /// </summary>
      private static Int32 Matches( String sLine, Regex[] arrRegex )
      {
         Int32 iCountMatches = -1;
         foreach (Regex regex in arrRegex)
         {
            Match objMatch = regex.Match( sLine );
            if ( objMatch == null || !objMatch.Success )
               return -1; // Fail
            iCountMatches += objMatch.Index + 1;
         }
         return iCountMatches;
      }

      /// <summary>
      /// Splits on the space character only and drops empty parts, so "  pipe   steel " yields two
      /// terms. Tabs and other whitespace stay inside a term.
      /// </summary>
      private static String[] ExtractTermParts( String sTerm )
      {
         return sTerm.Split( new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
      }

      private static Regex[] CreateTermsRegex( String[] arrTermParts )
      {
         Regex[] arrRegex = new Regex[arrTermParts.Length];
         for ( int i = 0; i < arrTermParts.Length; i++ )
         {
            // Each term is matched as literal text, so characters such as '.', '(' or '+' match
            // themselves.
            arrRegex[i] = new Regex( Regex.Escape( arrTermParts[i] ), RegexOptions.IgnoreCase );            
         }
         return arrRegex;
      }


      /// <summary>
      /// Builds one case-insensitive literal regex per space-separated term, in term order.
      /// </summary>
      private static Regex[] GetSearchedTermRegex( String sTerm )
      {
         String[] arrTermParts = ExtractTermParts( sTerm );
         Regex[] arrRegex      = CreateTermsRegex( arrTermParts );
         return arrRegex;
      }

      /// <summary>
      /// Replaces "\r\n" before the lone "\r" and "\n", so a Windows break becomes one placeholder
      /// rather than two.
      /// </summary>
      private static String FormatString( String sValue )
      {
         return sValue.Replace( "\r\n", CONST_S_INDEX_STRING_NEW_LINE_REPLACEMENT ).Replace( "\r", CONST_S_INDEX_STRING_NEW_LINE_REPLACEMENT ).Replace( "\n", CONST_S_INDEX_STRING_NEW_LINE_REPLACEMENT );
      }

      /// <summary>
      /// Lists the part numbers of the project's non-null items, each followed by a space. A null
      /// project gives an empty string.
      /// </summary>
      private String FormatString( IProject objProject )
      {
         if ( objProject == null )
            return String.Empty;
         StringBuilder sbProjects = new StringBuilder( );
         foreach (IProjectItem objProjectItem in objProject.GetItems( ))
         {
            if ( objProjectItem != null )
            {
               sbProjects.Append( String.Format( "{0} ", objProjectItem.ProductPartNumber ) );
            }
         }
         return sbProjects.ToString( );
      }

      /// <summary>
      /// ReadLine returns null at end of file, and that becomes an empty string here. A truncated
      /// last record therefore reads as empty fields instead of throwing.
      /// </summary>
      private static String RetrieveString( String sValue )
      {
         try
         {
            return sValue.Replace( CONST_S_INDEX_STRING_NEW_LINE_REPLACEMENT, "\r\n" );
         }
         catch (NullReferenceException)
         {
            return String.Empty;
         }
      }

      /// <summary>
      /// Equal when the two times match down to the second. Milliseconds are ignored, so sub-second
      /// differences between the location index and its cached copy do not count as out of date.
      /// </summary>
      private static Boolean CompareDate( DateTime dtSource, DateTime dtCompared )
      {
         return
            dtSource.Year == dtCompared.Year &&
            dtSource.Month == dtCompared.Month &&
            dtSource.Day == dtCompared.Day &&
            dtSource.Hour == dtCompared.Hour &&
            dtSource.Minute == dtCompared.Minute &&
            dtSource.Second == dtCompared.Second;
      }
      #region ISearchDAO Members

      /// <summary>
      /// Checks if the index file exists in DOFC Location folder and its cached copy is up to date.
      /// </summary>
      public Boolean IsIndexBuilt( ILIBRARY objLibrary )
		{
         // Built means both the location index and its cached copy exist, no lock older than the
         // index is present, and the two files' write times match to the second.
         String sLocationIndexPath   = GetLocationIndexFile( objLibrary );
         String sLocationCachedPath  = GetCachedIndexFile( objLibrary );
         if ( !File.Exists( sLocationCachedPath ) || !File.Exists( sLocationIndexPath ) )
         {
            return false;
         }
         String sLocationLockPath = Path.ChangeExtension( sLocationIndexPath, CONST_S_INDEX_LOCK_EXTENSION );
         if ( File.Exists( sLocationLockPath ) )
         {
            // A lock older than the index makes the index count as not built. A newer lock, which
            // IsBuildingIndex reads as a rebuild in progress, does not by itself.
            if ( File.GetLastWriteTimeUtc( sLocationLockPath ) < File.GetLastWriteTimeUtc( sLocationIndexPath ) )
            {
               return false;
            }
         }
         if ( !CompareDate(File.GetLastWriteTimeUtc( sLocationCachedPath ), File.GetLastWriteTimeUtc( sLocationIndexPath )) )
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// Compares the date of the index file with the date of the Library database.
      /// </summary>
      public Int32 CompareIndexDate( ILIBRARY objLibrary )
      {
         String sLocationIndexPath   = GetLocationIndexFile( objLibrary );
         // The library file path comes from the base class for the current location.
         String sLibraryMdbFile      = GetCurrentLocationLibraryFile( objLibrary );
         if ( !File.Exists( sLocationIndexPath ) )
         {
            // A missing index compares as DateTime.MinValue, so the result is negative, the same
            // as an index older than the library file.
            return DateTime.MinValue.ToUniversalTime( ).CompareTo( File.GetLastWriteTimeUtc( sLibraryMdbFile ) );
         }
         // Positive when the index was written after the library file, zero when at the same tick,
         // negative when before.
         return File.GetLastWriteTimeUtc( sLocationIndexPath ).ToUniversalTime( ).CompareTo( File.GetLastWriteTimeUtc( sLibraryMdbFile ).ToUniversalTime( ) );
      }

		/// <summary>
		/// Reports a rebuild in progress when a lock exists and either there is no index yet or the
		/// lock was written after the index. RebuildWholeIndex creates the index before the lock so
		/// that this test holds during a rebuild.
		/// </summary>
		public Boolean IsBuildingIndex( ILIBRARY objLibrary )
		{
         String sLocationIndexPath  = GetLocationIndexFile( objLibrary );
         String sLocationLockPath   = Path.ChangeExtension( sLocationIndexPath, CONST_S_INDEX_LOCK_EXTENSION );

         if ( File.Exists( sLocationLockPath ) )
         {
            if ( !File.Exists( sLocationIndexPath ) )
            {
               return true;
            }
            if ( File.GetLastWriteTimeUtc( sLocationLockPath ) > File.GetLastWriteTimeUtc( sLocationIndexPath ) )
            {
               return true;
            }
				return false;
			}
			return false;
      }

      /// <summary>
      /// May create new index file in DOFC Location folder.
      /// </summary>
      public void CheckIndex( ILIBRARY objLibrary )
		{
         String sLocationCachedPath = GetCachedIndexFile( objLibrary );
         String sLocationIndexPath  = GetLocationIndexFile( objLibrary );

         if ( File.Exists( sLocationIndexPath ) ) { 
            // A location index with zero lines is deleted so that it is rebuilt below. If the
            // delete fails, the empty file stays and is copied to the cache as it is.
            String[] lines = File.ReadAllLines(sLocationIndexPath);
            if (lines.Length == 0) {
               try{
                  File.Delete(sLocationIndexPath);
               }catch{
                  // no acess error => no-op
               }
            }
         }
		   
         String sLocationLockPath   = Path.ChangeExtension( sLocationIndexPath, CONST_S_INDEX_LOCK_EXTENSION );
         // check lock file
         if ( File.Exists( sLocationLockPath ) ) {
            // A lock newer than the index means a rebuild is in progress. The method returns
            // without rebuilding and without refreshing the cached copy.
            if (File.Exists(sLocationIndexPath) &&
                File.GetLastWriteTimeUtc( sLocationLockPath) > File.GetLastWriteTimeUtc( sLocationIndexPath) ) {
                // update lib in progress: just go on with-in the update
               return;
            }
            // stale lock file => try remove it
            try{
               // Any other lock, whether older than the index or with no index beside it, counts
               // as stale and is removed on a best-effort basis.
               File.Delete(sLocationLockPath);
            }catch{
               // no acess error => no-op
            }
         }
         
         if ( !File.Exists( sLocationIndexPath ) ) {
            // A rebuild happens only when no location index exists. An existing index is kept
            // whatever its age compared with the library file.
            this.RebuildWholeIndex( objLibrary, sLocationIndexPath, sLocationLockPath );
         }
         
         if ( !File.Exists( sLocationCachedPath ) || 
              !CompareDate(File.GetLastWriteTimeUtc( sLocationCachedPath), File.GetLastWriteTimeUtc( sLocationIndexPath )) ) {
				// The cached copy is replaced when it is missing or its write time differs from
				// the location index to the second.
				this.UpdateCachedIndex( sLocationIndexPath, sLocationCachedPath );
			}
		}

      private void UpdateCachedIndex( String sLocationIndexPath, String sCachedIndexPath )
      {
         // Overwrites any existing cached copy.
         File.Copy( sLocationIndexPath, sCachedIndexPath, true );
      }

      /// <summary>
      /// The index file is created first. Then any old lock is deleted and a new one written, so
      /// the lock's write time is later than the index's; IsBuildingIndex and CheckIndex read that
      /// as in progress. The finally block removes the lock even if the rebuild throws, leaving an
      /// empty index that the next CheckIndex deletes and rebuilds.
      /// </summary>
      private void RebuildWholeIndex( ILIBRARY objLibrary, String sLocationIndexPath, String sLocationLockPath )
		{
         try
			{
            if ( !File.Exists( sLocationIndexPath ) )
               File.WriteAllText( sLocationIndexPath, "" );
            if ( File.Exists( sLocationLockPath ) )
               File.Delete( sLocationLockPath );
            File.WriteAllText( sLocationLockPath, "" );
            this.DoRebuildWholeIndex( objLibrary, sLocationIndexPath );
			}
			finally
			{
            if ( File.Exists( sLocationLockPath ) )
					File.Delete( sLocationLockPath );
			}
      }

      /// <summary>
      /// Writes "ofcindex_version=1", then one six-line record per product, then one per typical.
      /// The whole content is built in memory and written in a single pass at the end.
      /// </summary>
      private void DoRebuildWholeIndex( ILIBRARY objLibrary, String sLocationIndexPath )
		{
         StringBuilder sbIndexContent = new StringBuilder( );
         String sIndexVersioning = String.Format( "{0}={1}", "ofcindex_version", CONST_I_SEARCH_INDEX_CURRENT_VERSION );
         sbIndexContent.AppendLine( sIndexVersioning );
         List<IEDITABLE_PRODUCT> lstProducts = new List<IEDITABLE_PRODUCT>( );
         this._objLibraryDAO.LoadAllProducts( lstProducts, objLibrary );
         List<IEDITABLE_TYPICAL> lstTypicals = new List<IEDITABLE_TYPICAL>( );
         this._objLibraryTypicalDAO.LoadAllTypicals( lstTypicals, objLibrary );            
         // Families are fetched once for all products and keyed by part number. A product without
         // an entry gets no parameter text.
         Dictionary<String, IEDITABLE_PRODUCT_FAMILY> dicFamilies = _objLibraryDAO.GetFamilyByProdPartNumber( objLibrary, lstProducts );
         foreach (IEDITABLE_PRODUCT objProduct in lstProducts)
         {
            IList<IEDITABLE_PRODUCT_TAG> lstTags = new List<IEDITABLE_PRODUCT_TAG>( );
            this._objLibraryDAO.LoadProductTags( lstTags, objLibrary, objProduct );
            
            // Search By Parameter
            IEnumerable<KeyValuePair<string, string>> lstParams = null;
            if (dicFamilies.ContainsKey(objProduct.PartNumber))
            {
               var objFamilyParemeter = dicFamilies[objProduct.PartNumber];
               lstParams = objFamilyParemeter.GetProductParameters(objProduct.PartNumber);                  
            }

            // AppendLine supplies the break after the sixth product line, which GenerateIndexLines
            // leaves off.
            sbIndexContent.AppendLine( this.GenerateIndexLines( objProduct, lstTags, lstParams ) );
         }

			foreach (IEDITABLE_TYPICAL objTypical in lstTypicals)
			{
				sbIndexContent.AppendLine( this.GenerateIndexLines( objTypical ) );
			}

         // FileShare.None keeps other opens of the file out while the content is written.
         using ( FileStream objStream = new FileStream( sLocationIndexPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None ))
         {
            using (TextWriter objWriter = new StreamWriter( objStream ))
            {
               objWriter.Write( sbIndexContent.ToString( ) );
               objWriter.Flush( );
            }
         }
      }

      /// <summary>
      /// Throws SearchIndexException when a rebuild is in progress, meaning the lock is newer than
      /// the index. Otherwise it deletes the location index and the cached copy; a stale lock is
      /// left for CheckIndex to remove.
      /// </summary>
      public void ClearIndex( ILIBRARY objLibrary )
      {
         String sLocationCacheIndexPath = GetCachedIndexFile( objLibrary );
         String sLocationIndexPath      = GetLocationIndexFile( objLibrary );
         String sLocationLockPath       = Path.ChangeExtension( sLocationIndexPath, CONST_S_INDEX_LOCK_EXTENSION );
         if ( File.Exists( sLocationLockPath ) && File.Exists( sLocationIndexPath ) && File.GetLastWriteTimeUtc( sLocationLockPath ) > File.GetLastWriteTimeUtc( sLocationIndexPath ) )
            throw new SearchIndexException( "Error while attemping to clean locked index" );
         if ( File.Exists( sLocationIndexPath ) )
            File.Delete( sLocationIndexPath );
         if ( File.Exists( sLocationCacheIndexPath ) )
            File.Delete( sLocationCacheIndexPath );
      }

      /// <summary>
      /// Deletes the lock, the location index and the cached copy unconditionally, even during a
      /// rebuild.
      /// </summary>
      public void ClearIndexAndLocks(ILIBRARY objLibrary)
      {
         String sLocationCacheIndexPath = GetCachedIndexFile(objLibrary);
         String sLocationIndexPath = GetLocationIndexFile(objLibrary);
         String sLocationLockPath = Path.ChangeExtension(sLocationIndexPath, CONST_S_INDEX_LOCK_EXTENSION);
         if (File.Exists(sLocationLockPath))
            File.Delete(sLocationLockPath);
         if (File.Exists(sLocationIndexPath))
            File.Delete(sLocationIndexPath);
         if (File.Exists(sLocationCacheIndexPath))
            File.Delete(sLocationCacheIndexPath);
      }

      /// <summary>
      /// Deletes only the lock file and leaves both index files in place.
      /// </summary>
      public void ForceClearLocks(ILIBRARY objLibrary)
      {
         String sLocationCachedPath = GetCachedIndexFile(objLibrary);
         String sLocationIndexPath = GetLocationIndexFile(objLibrary);
         String sLocationLockPath = Path.ChangeExtension(sLocationIndexPath, CONST_S_INDEX_LOCK_EXTENSION);         
         if (File.Exists(sLocationLockPath))
            File.Delete(sLocationLockPath);         
      }

      /// <summary>
      /// Searches for term in all programs from all authors and libraries in the current DOFC Location.
      /// </summary>
      public void SearchTerm( String sTerm, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter )
		{
         // Searches every cached .idx under this location's cache root, across all author folders.
         // Only cached copies are read, so a library whose index has never been copied by
         // CheckIndex is not searched.
         String[] arrIndexFiles = Directory.GetFiles( _sCachedIndexRootPath, "*." + CONST_S_INDEX_EXTENSION, SearchOption.AllDirectories );
         this.DoSearchCachedProducts( sTerm, arrIndexFiles, lstResults, objFilter );
		}

      /// <summary>
      /// Searches for term in all programs of the specified library in the current DOFC Location.
      /// </summary>
      public void SearchTerm( String sTerm, ILIBRARY objLibrary, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter )
		{
         // Reads the library's cached file directly. Nothing is added when the file yields no
         // lines.
         String sIndexFile = GetCachedIndexFile( objLibrary );
         this.DoSearchCachedProducts( sTerm, sIndexFile, objLibrary, lstResults, objFilter );
		}

      /// <summary>
      /// Searches for term in all programs of specified author in the current DOFC Location.
      /// </summary>
      public void SearchTerm( String sTerm, IAUTHOR objAuthor, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter )
		{
         // Covers only the author's cache folder, with each file's library resolved from its name.
         String sIndexDir = GetCachedIndexDirectory( objAuthor.Number );
         String[] arrIndexFiles = Directory.GetFiles( sIndexDir, "*." + CONST_S_INDEX_EXTENSION, SearchOption.AllDirectories );
         this.DoSearchCachedProducts( sTerm, arrIndexFiles, lstResults, objFilter );
		}

		/// <summary>
		/// Searches for term in all programs from all authors and libraries in the current DOFC Location.
		/// </summary>
      public void SearchTerm( String sTerm, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy )
		{
         // The criteria sees the full record text, as built by BuildFullString.
         String[] arrIndexFiles = Directory.GetFiles( _sCachedIndexRootPath, "*." + CONST_S_INDEX_EXTENSION, SearchOption.AllDirectories );
         this.DoSearchCachedCriteria( sTerm, arrIndexFiles, lstResults, objCriteria, objFilterStrategy, this.BuildFullString );
		}

		/// <summary>
		/// Searches for term in all programs of the specified library in the current DOFC Location.
		/// </summary>
		public void SearchTerm( String sTerm, ILIBRARY objLibrary, ICollection<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter )
		{
         String sIndexFile = GetCachedIndexFile( objLibrary );
         this.DoSearchCachedCriteria( sTerm, sIndexFile, objLibrary, lstResults, objCriteria, objFilter, this.BuildFullString );
		}

      /// <summary>
      /// Searches for term in all programs of specified author in the current DOFC Location.
      /// </summary>
      public void SearchTerm( String sTerm, IAUTHOR objAuthor, ICollection<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter )
		{
         String sIndexDir       = this.GetCachedIndexDirectory( objAuthor.Number );
         String[] arrIndexFiles = Directory.GetFiles( sIndexDir, "*." + CONST_S_INDEX_EXTENSION, SearchOption.AllDirectories );
         this.DoSearchCachedCriteria( sTerm, arrIndexFiles, lstResults, objCriteria, objFilter, this.BuildFullString );
		}

		/// <summary>
		/// Searches for term in tags from all programs from all authors and libraries in the current DOFC Location.
		/// </summary>
      public void SearchTermInTags( String sTerm, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy )
		{
         // The criteria sees only the tags line.
         String[] arrIndexFiles = Directory.GetFiles( _sCachedIndexRootPath, "*." + CONST_S_INDEX_EXTENSION, SearchOption.AllDirectories );
         this.DoSearchCachedCriteria( sTerm, arrIndexFiles, lstResults, objCriteria, objFilterStrategy, this.BuildTermInTagsString );
		}

		/// <summary>
		/// Searches for term in tags from all programs of the specified library in the current DOFC Location.
		/// </summary>
      public void SearchTermInTags( String sTerm, ILIBRARY objLibrary, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy )
		{
         String sIndexFile = GetCachedIndexFile( objLibrary );
         this.DoSearchCachedCriteria( sTerm, sIndexFile, objLibrary, lstResults, objCriteria, objFilterStrategy, this.BuildTermInTagsString );
		}

		/// <summary>
		/// Searches for term in identifiers from all programs from all authors and libraries in the current DOFC Location.
		/// </summary>
      public void SearchIdentifiers( String sTerm, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy )
		{
         // The criteria sees only the first line, so typicals can match on either their number or
         // their name.
         String[] arrIndexFiles = Directory.GetFiles( _sCachedIndexRootPath, "*." + CONST_S_INDEX_EXTENSION, SearchOption.AllDirectories );
         this.DoSearchCachedCriteria( sTerm, arrIndexFiles, lstResults, objCriteria, objFilterStrategy, this.BuildIdentifiersString );
		}

		/// <summary>
		/// Searches for term in identifiers from all programs of the specified library in the current DOFC Location.
		/// </summary>
      public void SearchIdentifiers( String sTerm, ILIBRARY objLibrary, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy )
		{
         String sIndexFile = GetCachedIndexFile( objLibrary );
         this.DoSearchCachedCriteria( sTerm, sIndexFile, objLibrary, lstResults, objCriteria, objFilterStrategy, this.BuildIdentifiersString );
		}

		/// <summary>
		/// Searches for term in descriptions from all programs from all authors and libraries in the current DOFC Location.
		/// </summary>
      public void SearchDescription( String sTerm, IList<ISearchResult> lstSearchResult, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy )
		{
         // The criteria sees only the description line.
         String[] arrIndexFiles = Directory.GetFiles( _sCachedIndexRootPath, "*." + CONST_S_INDEX_EXTENSION, SearchOption.AllDirectories );
         this.DoSearchCachedCriteria( sTerm, arrIndexFiles, lstSearchResult, objCriteria, objFilterStrategy, this.BuildDescriptionString );
		}

		/// <summary>
		/// Searches for term in descriptions from all programs of the specified library in the current DOFC Location.
		/// </summary>
      public void SearchDescription( String sTerm, ILIBRARY objLibrary, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy )
      {
         String sIndexFile = GetCachedIndexFile( objLibrary );
         this.DoSearchCachedCriteria( sTerm, sIndexFile, objLibrary, lstResults, objCriteria, objFilterStrategy, this.BuildDescriptionString );
      }

      // version 1 api
      public Int32 MatchDetails( String sTerm, ILIBRARY_ITEM objItem, ISearchCriteria objCriteria )
      {
         // Builds the item's record in memory the way a rebuild would, then reads it back like a
         // file record without a version line. This scores a single item against the criteria with
         // no index file. Items that are neither typicals nor products return -1.
         String sLines;
         if ( objItem is ILIBRARY_TYPICAL ) {
            sLines = this.GenerateIndexLines( ( ILIBRARY_TYPICAL ) objItem );
         } 
         else if ( objItem is IPRODUCT ) {
            List<IEDITABLE_PRODUCT_TAG> lstTags = new List<IEDITABLE_PRODUCT_TAG>( );
            this._objLibraryDAO.LoadProductTags( lstTags, objItem.Library, objItem as IEDITABLE_PRODUCT );
            
            // Search By Parameter
            IEnumerable<KeyValuePair<string, string>> lstParams = null;            
            // Here the family is looked up for one part number, while DoRebuildWholeIndex fetches
            // all families at once.
            var objFamilyParemeter = this._objLibraryDAO.GetFamilyByProdPartNumber(objItem.Library, (objItem as IEDITABLE_PRODUCT).PartNumber);
            if (objFamilyParemeter != null)
            {
               lstParams = objFamilyParemeter.GetProductParameters((objItem as IEDITABLE_PRODUCT).PartNumber);
            }

            sLines           = this.GenerateIndexLines( ( IPRODUCT ) objItem, lstTags, lstParams );
         }else{
            return -1;
         }
         TextReader objReader = new StringReader( sLines );
         String sFirstLine    = objReader.ReadLine( );
         String sSecondLine   = objReader.ReadLine( );
         String sPreDescLine  = RetrieveString( objReader.ReadLine( ) );
         String sDescLine     = RetrieveString( objReader.ReadLine( ) );
         String sPostDescLine = RetrieveString( objReader.ReadLine( ) );
                                // The sixth line is read and ignored, as in the file readers, so
                                // parameter text does not affect the score.
                                RetrieveString( objReader.ReadLine( ) ); // ExtraStrings - Beware!!!
         String sFullString = this.BuildFullString( sFirstLine, sSecondLine, sPreDescLine, sDescLine, sPostDescLine );
         // Returns the criteria's score over the full text; -1 means no match.
         return objCriteria.Matches( sFullString, sTerm );
      }

      // version 1 api
      public Int32 MatchTags( String sTerm, ILIBRARY_ITEM objItem, ISearchCriteria objCriteria )
      {
         // Typicals have no tag text, so they never match on tags.
         if (objItem is ILIBRARY_TYPICAL)
            return -1;
            
         List<IEDITABLE_PRODUCT_TAG> lstTags = new List<IEDITABLE_PRODUCT_TAG>( );
         this._objLibraryDAO.LoadProductTags( lstTags, objItem.Library, objItem as IEDITABLE_PRODUCT );
         // Parameters are left out because only the tags line is scored.
         String sLines           = this.GenerateIndexLines( ( IPRODUCT ) objItem, lstTags, null );
         TextReader objReader = new StringReader( sLines );
         String sFirstLine    = objReader.ReadLine( );
         String sSecondLine   = objReader.ReadLine( );
         String sPreDescLine  = RetrieveString( objReader.ReadLine( ) );
         String sDescLine     = RetrieveString( objReader.ReadLine( ) );
         String sPostDescLine = RetrieveString( objReader.ReadLine( ) );
                                RetrieveString( objReader.ReadLine( ) ); // ExtraStrings - Beware!!!
         String sFullString    = this.BuildTermInTagsString( sFirstLine, sSecondLine, sPreDescLine, sDescLine, sPostDescLine  );
         return objCriteria.Matches( sFullString, sTerm );
      }
      #endregion

      #region AXMLLocationAwareDAO Members

		/// <summary>
		/// Intentionally empty: the cached index copies are managed by CheckIndex, not by this
		/// switch.
		/// </summary>
		public override void DisableCaching()
		{
			// XML Cache is not used in offline software scenario
		}

		/// <summary>
		/// Intentionally empty, matching DisableCaching.
		/// </summary>
		public override void EnableCaching()
		{
			// XML Cache is not used in offline software scenario
		}

		#endregion
	}
}
