/*
 * TYPFIX rotates one library item wherever it appears in that library's typicals. Run asks in turn
 * for author, library, item and rotation, and stops quietly at the first step that yields nothing.
 * FixTypicalItemRotation then reads every .pelrimex file in the library's Common/Typicals folder.
 * It post-multiplies each product whose Id matches the item's part number by a rotation about Z
 * through the origin, and writes every parsed file back. Each Get helper prompts only when there
 * is a real choice, and returns null when the choice is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using ACMgdApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.Geometry;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.IO.File.Parser;
using PELRIMEX.IO.File.Data;

namespace ZenleRix.Utils
{
    public class TypicalFix
    {
        private const string CONST_S_SELECT_AUTHOR = "\nSelect author:";
        private const string CONST_S_NO_AUTHOR_SELECTED = "\nNo author was selected.";
        private const string CONST_S_SELECTED_AUTHOR = "\nSelected author: {0}";
        private const string CONST_S_SELECT_LIBRARY = "\nSelect library:";
        private const string CONST_S_NO_LIBRARY_SELECTED = "\nNo library was selected.";
        private const string CONST_S_SELECTED_LIBRARY = "\nSelected library: {0}";
        private const string CONST_S_ENTER_PARTNUMBER = "\nEnter item name/id or part number:";
        private const string CONST_S_NO_PARTNUMBER_FOUND = "\nThere is no item with the name/id [{0}]. Please enter name/id again.";
        private const string CONST_S_SELECTED_PARTNUMBER = "\nItem found: {0}";
        private const string CONST_S_ENTER_ROTATION = "\nEnter rotation value:";
        private const string CONST_S_INVALID_ROTATION = "\nInvalid rotation value: [{0}]. Please enter rotation again.";
        private const string CONST_S_PARTNUMBER_FOUND_IN_TYPICAL = "\n-- the item [{0}] was found in the typical [{1}]. Fixing item...";
        /// <summary>
        /// Relative folder joined onto the library path, built with the platform separator through
        /// Path.Combine.
        /// </summary>
        private static readonly string CONST_S_TYPICALS_FOLDER = Path.Combine("Common", "Typicals");

        [CommandMethod("TYPFIX")]
        public static void Run()
        {
            //get author
            ModelAuthor objAuthor = GetAuthor();
            if (objAuthor == null)
            {
                return;
            }

            //get library
            ModelLibrary objLibrary = GetLibrary(objAuthor);
            if (objLibrary == null)
            {
                return;
            }
            //get part number
            ModelProduct objProduct = GetProduct(objLibrary);
            if (objProduct == null)
            {
                return;
            }
            //get rotation
            double? dRotation = GetRotation();
            if (!dRotation.HasValue)
            {
                return;
            }

            // Reached only when all four prompts produced a value; each earlier step returns
            // without further output.
            FixTypicalItemRotation(objLibrary, objProduct, dRotation.Value);
        }


        /// <summary>
        /// Rewrites files in place. A missing typicals folder makes Directory.GetFiles throw, which
        /// ends the command, and files that fail to parse are skipped without being rewritten.
        /// </summary>
        private static void FixTypicalItemRotation(ModelLibrary objLibrary, ModelProduct objProduct, double dRotation)
        {
            Editor acEditor = ACMgdApp.DocumentManager.MdiActiveDocument.Editor;
            //calculate rotation in radians
            double dRadians = (dRotation / 180.0) * 3.14159265;
            //get transform matrix
            Matrix3d objTransfMatrix = Matrix3d.Rotation(dRadians, Vector3d.ZAxis, new Point3d());
            //get file path
            string sTypicalsFolder = Path.Combine(objLibrary.Path, TypicalFix.CONST_S_TYPICALS_FOLDER);
            //get typicals paths
            String[] arrTypicalsPaths = Directory.GetFiles(sTypicalsFolder, "*.pelrimex");

            // Reused across loop passes; each pass reassigns these before reading them.
            PELRIMEXProject objIDProject;
            Matrix3d objOldTransformMatrix;
            double[] arrTempTransform;
            //loop through all the typicals
            foreach (String sTypPath in arrTypicalsPaths)
            {
                //read the typical
                objIDProject = PELRIMEXParser.Read(sTypPath);
                if (objIDProject != null)
                {
                    //loop through each product
                    foreach (PELRIMEXProduct objPELRIMEXProduct in objIDProject.Products)
                    {
                        //if the partNumber matches
                        if (objPELRIMEXProduct.Id.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase))
                        {
                            acEditor.WriteMessage(String.Format(TypicalFix.CONST_S_PARTNUMBER_FOUND_IN_TYPICAL, objPELRIMEXProduct.Id, objIDProject.Name));
                            //get the old transform in matrix3d
                            objOldTransformMatrix = new Matrix3d(objPELRIMEXProduct.Transform);
                            //fix the transform together with the rotation
                            objOldTransformMatrix = objOldTransformMatrix * objTransfMatrix;
                            //get the fixed transform as an array
                            arrTempTransform = objOldTransformMatrix.ToArray();
                            //copy the matrix string array to the elem property
                            for (int i = 0; i < objPELRIMEXProduct.Transform.Length; ++i)
                            {
                                // Copies element by element into the existing array, so the
                                // product keeps the same Transform object, and the stored array's
                                // length bounds the copy.
                                objPELRIMEXProduct.Transform[i] = arrTempTransform[i];
                            }
                        }
                    }
                    //write the typical
                    PELRIMEXParser.Write(objIDProject, sTypPath);
                }
            }
        }

        /// <summary>
        /// prompt for the user to select the author.
        /// returns nul if none selected
        /// </summary>
        /// <returns></returns>
        private static ModelAuthor GetAuthor()
        {
            // With exactly one author it is returned without prompting or any message; with none,
            // null is returned silently.
            ObservableCollection<ModelAuthor> objAuthors = ServiceCache.MainLocation.Authors;
            if (objAuthors.Count == 1)
            {
                return objAuthors[0];
            }
            if (objAuthors.Count == 0)
            {
                return null;
            }
            // Each author's Number is the keyword name and Name its display text, and a reply is
            // required.
            PromptKeywordOptions objPrompt = new PromptKeywordOptions(CONST_S_SELECT_AUTHOR);
            objPrompt.AllowNone = false;
            foreach (ModelAuthor objAuthor in objAuthors)
            {
                //add the options
                objPrompt.Keywords.Add(objAuthor.Number, objAuthor.Name);
            }
            //editor
            Editor acEditor = ACMgdApp.DocumentManager.MdiActiveDocument.Editor;
            //request the keywords
            PromptResult objResult = acEditor.GetKeywords(objPrompt);
            if (objResult.Status != PromptStatus.OK)
            {
                return null;
            }
            // Case-insensitive match on Number; if numbers repeat, the first author in collection
            // order wins.
            IEnumerable<ModelAuthor> objAut = from objItem in objAuthors
                                              where objItem.Number.Equals(objResult.StringResult, StringComparison.InvariantCultureIgnoreCase)
                                              select objItem;
            if (objAut.Count() == 0)
            {
                acEditor.WriteMessage(CONST_S_NO_AUTHOR_SELECTED);
                return null;
            }
            ModelAuthor objAuthorFound = objAut.First();
            if (objAuthorFound == null)
            {
                acEditor.WriteMessage(CONST_S_NO_AUTHOR_SELECTED);
                return null;
            }
            acEditor.WriteMessage(String.Format(CONST_S_SELECTED_AUTHOR, objAuthorFound.Name));
            return objAuthorFound;
        }

        /// <summary>
        /// prompt for the user to select the library.
        /// returns nul if none selected
        /// </summary>
        /// <returns></returns>
        private static ModelLibrary GetLibrary(ModelAuthor objAuthor)
        {
            // Same shortcut as authors: one library is returned without a prompt, and none gives
            // null.
            ObservableCollection<ModelLibrary> objLibraries = objAuthor.Libraries;
            if (objLibraries.Count == 1)
            {
                return objLibraries[0];
            }
            if (objLibraries.Count == 0)
            {
                return null;
            }
            PromptKeywordOptions objPrompt = new PromptKeywordOptions(CONST_S_SELECT_LIBRARY);
            objPrompt.AllowNone = false;
            foreach (ModelLibrary objLibrary in objLibraries)
            {
                //add the options
                objPrompt.Keywords.Add(objLibrary.Number, objLibrary.Name);
            }
            //editor
            Editor acEditor = ACMgdApp.DocumentManager.MdiActiveDocument.Editor;
            //request the keywords
            PromptResult objResult = acEditor.GetKeywords(objPrompt);
            if (objResult.Status != PromptStatus.OK)
            {
                return null;
            }
            // Case-insensitive match on library Number, with the first match taken when numbers
            // repeat.
            IEnumerable<ModelLibrary> objLib = from objItem in objLibraries
                                               where objItem.Number.Equals(objResult.StringResult, StringComparison.InvariantCultureIgnoreCase)
                                               select objItem;
            if (objLib.Count() == 0)
            {
                acEditor.WriteMessage(CONST_S_NO_LIBRARY_SELECTED);
                return null;
            }
            ModelLibrary objLibraryFound = objLib.First();
            if (objLibraryFound == null)
            {
                acEditor.WriteMessage(CONST_S_NO_LIBRARY_SELECTED);
            }
            else
            {
                acEditor.WriteMessage(String.Format(CONST_S_SELECTED_LIBRARY, objLibraryFound.Name));
            }
            return objLibraryFound;
        }

        /// <summary>
        /// prompt for the user to select the part number it needs to fix
        /// returns nul if none selected
        /// </summary>
        /// <returns></returns>
        private static ModelProduct GetProduct(ModelLibrary objLibrary)
        {
            // Spaces are allowed so names with spaces can be entered.
            PromptStringOptions objPrompt = new PromptStringOptions(CONST_S_ENTER_PARTNUMBER);
            objPrompt.AllowSpaces = true;
            // The search is scoped to this location, author and library, so the same text
            // elsewhere does not match.
            String sLocNumber = objLibrary.Library.Location.Number;
            String sAutNumber = objLibrary.Author.Number;
            String sLibNumber = objLibrary.Number;
            ModelProduct objProduct = null;
            //editor
            Editor acEditor = ACMgdApp.DocumentManager.MdiActiveDocument.Editor;
            //request the string
            PromptResult objResult = acEditor.GetString(objPrompt);
            // Repeats until a product is found or the prompt is cancelled; cancelling returns null
            // even after earlier failed attempts, because each search overwrites objProduct.
            while (objResult.Status == PromptStatus.OK)
            {
                objProduct = ServiceCache.SearchProduct(sLocNumber, sAutNumber, sLibNumber, objResult.StringResult);
                if (objProduct != null)
                {
                    acEditor.WriteMessage(String.Format(CONST_S_SELECTED_PARTNUMBER, objProduct.PartNumber));
                    break;
                }
                acEditor.WriteMessage(String.Format(CONST_S_NO_PARTNUMBER_FOUND, objResult.StringResult));
                //if not found, request again
                objResult = acEditor.GetString(objPrompt);
            }
            return objProduct;
        }

        /// <summary>
        /// prompt for the user to select the rotation value in degrees
        /// it loop until a valid value is entered
        /// returns nul if canceled
        /// </summary>
        /// <returns></returns>
        private static double? GetRotation()
        {
            // Negative and zero angles are accepted, and 180 is the default.
            PromptDoubleOptions objNumOptions = new PromptDoubleOptions(CONST_S_ENTER_ROTATION);
            objNumOptions.AllowArbitraryInput = false;
            objNumOptions.AllowNegative = true;
            objNumOptions.AllowNone = false;
            objNumOptions.AllowZero = true;
            //set default value to 180
            objNumOptions.DefaultValue = 180;
            //editor
            Editor acEditor = ACMgdApp.DocumentManager.MdiActiveDocument.Editor;
            //ask for value
            PromptDoubleResult objResult = acEditor.GetDouble(objNumOptions);
            //cancel detected
            if (objResult.Status != PromptStatus.OK)
            {
                return null;
            }
            //while invalid value (not in limits)
            while (Math.Abs(objResult.Value) > 360)
            {
                // Echoes the text as the user typed it.
                acEditor.WriteMessage(String.Format(CONST_S_INVALID_ROTATION, objResult.StringResult));
                objResult = acEditor.GetDouble(objNumOptions);
                //cancel detected
                if (objResult.Status != PromptStatus.OK)
                {
                    return null;
                }
            }

            return objResult.Value;
        }
    }
}
