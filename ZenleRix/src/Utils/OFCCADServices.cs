/*
 * Keeps product flags in static properties shared across the process, and builds a selection
 * filter that matches entities by runtime class. getGenericClassFilter looks up each named class,
 * adds its DXF name and the DXF names of every registered class derived from it, and wraps them in
 * an or-group so that a selection accepts any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;

using PELRIMEX.Controller.Interface;


using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;








using Microsoft.Win32;

using PELRIMEX.MEP.Interface;

namespace ZenleRix.Utils
{
    public class OFCCADServices
    {
        /// <summary>
        /// The protected constructor blocks direct instances but still allows subclasses; every
        /// other member here is static.
        /// </summary>
        protected OFCCADServices()
        {
        }

        private static Boolean _bIsTrial = false;
        public static Boolean IsFree { get { return _bIsFree; } set { _bIsFree = value; } }
        public static Boolean IsTrial { get { return _bIsTrial; } set { _bIsTrial = value; } }

        private static Boolean _bIsFree = false;

        private static int _iMainProductSeed;

        public static int MainProductSeed { get { return _iMainProductSeed; } set { _iMainProductSeed = value; } }

        public static SelectionFilter getGenericClassFilter(List<String> lstClassNames)
        {
            List<TypedValue> lstTypedValue = new List<TypedValue>();
            lstTypedValue.Add(new TypedValue((int)DxfCode.Operator, "<or"));

            foreach (String strClassName in lstClassNames)
            {
                RXClass psLine = null;
                //Try to load the RXClass from the ClassDictionary using the class name
                psLine = Autodesk.AutoCAD.Runtime.SystemObjects.ClassDictionary.At(strClassName) as RXClass;

                // Names missing from the class dictionary are skipped, so if none resolve, the
                // filter holds only the two or-operators.
                if (psLine != null)
                {
                    TypedValue psLineTypedValue = new TypedValue((int)DxfCode.Start, psLine.DxfName);
                    if (!lstTypedValue.Contains(psLineTypedValue))
                    {
                        lstTypedValue.Add(psLineTypedValue);
                    }

                    // Scans all registered classes so that subclasses of the named class also pass
                    // the filter.
                    foreach (System.Collections.DictionaryEntry entry in SystemObjects.ClassDictionary)
                    {
                        RXClass rxClass = entry.Value as RXClass;
                        TypedValue rxClassTypeValue = new TypedValue((int)DxfCode.Start, rxClass.DxfName);

                        // The Contains check keeps each DXF name once when several listed names
                        // share base classes.
                        if (!lstTypedValue.Contains(rxClassTypeValue) && rxClass.IsDerivedFrom(psLine))
                        {
                            lstTypedValue.Add(rxClassTypeValue);
                        }
                    }
                }
            }


            // Closes the or-group opened before the loop; the operators must be paired.
            lstTypedValue.Add(new TypedValue((int)DxfCode.Operator, "or>"));

            return new SelectionFilter(lstTypedValue.ToArray());
        }
    }
}
