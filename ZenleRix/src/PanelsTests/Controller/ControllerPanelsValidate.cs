/*
 * Compares a list of part numbers against the products of one panel library and shows the result
 * in a modal window owned by the caller's window. Each library product becomes a row that pairs
 * its part number with itself when the list contains it, or with "-" when it doesn't. The count of
 * unmatched rows is shown as the missing total.
 */
using ZenleRix.PanelsTests.Model;
using ZenleRix.PanelsTests.View;
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;

namespace ZenleRix.PanelsTests.Controller
{
    public class ControllerPanelsValidate
    {
        /// <summary>
        /// carrega a lista dos objetos validados (matching) e ccarrega a lista de objectos nao validado (nao matching)
        /// </summary>
        /// <param name="iParentHwnd"></param>
        /// <param name="lstPartNumber"></param>
        public static void RunPanelsValidate(IntPtr iParentHwnd, List<string> lstPartNumber)
        {
            int iNaoMatcgQuantidade = 0;
            // Only the keys are used, to drop nulls and duplicates before the lookups below; the
            // default comparer makes matching case-sensitive.
            Dictionary<string, bool> dicionarioXMLPartNumbers = new Dictionary<string,bool>();
            foreach (string sPartNumber in lstPartNumber)
            {
                if (sPartNumber != null)
                {
                    if (dicionarioXMLPartNumbers.ContainsKey(sPartNumber) == false)
                    {
                        dicionarioXMLPartNumbers.Add(sPartNumber, true);
                    }
                }
            }
                       

           List<IPRODUCT> lstPanelsLib = new List<IPRODUCT>();
           PELRIMEX.Common.Interface.Services.ServiceCache.GetAllProductsLibary("52CEFD60-D526-4073-94E4-4C885C5282C5", ref lstPanelsLib);
          
           

            // Display Results

            OFCPanelsValidate oFCPanelsValidate = new OFCPanelsValidate();
            OFCVMPanelValidate vmPanVal = new OFCVMPanelValidate();

           
            List<OFCObjectCompare> lstObjectCompare = new List<OFCObjectCompare>();
            // Example: the list [A, A, null, B] and a library with A and C give rows (A, A) and
            // (C, -) and a count of 1; B is not in the library, so it gets no row.
            foreach (IPRODUCT prod in lstPanelsLib)
            {

                if  (dicionarioXMLPartNumbers.ContainsKey(prod.PartNumber.ToString()))
                {
                    lstObjectCompare.Add(new OFCObjectCompare(prod.PartNumber.ToString(), prod.PartNumber.ToString()));
                }
                else
                {
                    lstObjectCompare.Add(new OFCObjectCompare(prod.PartNumber.ToString(), "-"));
                    iNaoMatcgQuantidade++;
                }
       
            }
            


            foreach (OFCObjectCompare objObjectCompare in lstObjectCompare)
            {
                vmPanVal.LstObjectCompare.Add(objObjectCompare);

            }
            vmPanVal.SItensFaltandoXML = iNaoMatcgQuantidade.ToString();
            oFCPanelsValidate.VmPanVal = vmPanVal;


            // AutoCAD doesn't provide a parent window, so we fudge one of our own.
            System.Windows.Interop.WindowInteropHelper interopHelper = new System.Windows.Interop.WindowInteropHelper(oFCPanelsValidate);
            // Setting the owner handle ties the dialog to the caller's window before it is shown
            // modally.
            interopHelper.Owner = iParentHwnd;


            oFCPanelsValidate.ShowDialog();
        }       
    }
}
