using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using PELRIMEX.IO.File.Data;
using ZenleRix.MEP.Electrical.Model;

/// <summary>
/// The electrical hooks that follow from the drawing: a kit placed in it carries its product (as the
/// insertion keeps it), whose apparent power (VA) and power factor PELRIMEX.Controller.Interface's kit windows write as the
/// properties KIT_POTENCY_DISPLAY and KIT_POTENCY_FACTOR.
/// </summary>
internal partial class Module1
{
    #region Electrical kits
    /// <summary>
    /// The kit's component: its product, with its description and apparent power, on the circuit
    /// asked for; false when the entity carries no product.
    /// </summary>
    internal static void RetrieveComponents(ObjectId idKit, ref IList<OFCElectricalComponent> lstComponents, out bool bRet, ObjectId idCircuit)
    {
        using (Transaction objTransaction = idKit.Database.TransactionManager.StartTransaction())
        {
            PELRIMEXProduct objProduct = PELRIMEXProductInserter.ReadProduct(objTransaction, idKit);
            bRet = objProduct != null;
            if (bRet)
            {
                lstComponents.Add(new OFCElectricalComponent(objProduct.Description, idKit, string.Empty, GetKitValue(objProduct, "KIT_POTENCY_DISPLAY", 0), idCircuit));
            }
        }
    }

    /// <summary>
    /// The apparent and active power of the kits the circuit lists.
    /// </summary>
    internal static void TotalApparentPowerCircuitByIds(OFCElectricalPanelCircuit pCircuit, ref double dTotalApparentPower, ref double dTotalPower)
    {
        using (Transaction objTransaction = Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
        {
            foreach (PELRIMEXProduct objProduct in pCircuit.Entities.Cast<ObjectId>().Select(idKit => PELRIMEXProductInserter.ReadProduct(objTransaction, idKit)).Where(objProduct => objProduct != null))
            {
                dTotalApparentPower += GetKitValue(objProduct, "KIT_POTENCY_DISPLAY", 0);
                dTotalPower += GetKitValue(objProduct, "KIT_POTENCY_DISPLAY", 0) * GetKitValue(objProduct, "KIT_POTENCY_FACTOR", 1);
            }
        }
    }

    /// <summary>
    /// The active power of every kit in the drawing.
    /// </summary>
    internal static void TotalPowerAllKits(out double dTotalPower)
    {
        using (Transaction objTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            dTotalPower = ReadDrawingProducts(objTransaction).Values.Sum(objProduct => GetKitValue(objProduct, "KIT_POTENCY_DISPLAY", 0) * GetKitValue(objProduct, "KIT_POTENCY_FACTOR", 1));
        }
    }

    /// <summary>
    /// The number a kit property holds, read invariant as PELRIMEX.Common.Interface writes it; the default when it holds none.
    /// </summary>
    private static double GetKitValue(PELRIMEXProduct objProduct, string sProperty, double dDefault)
    {
        PELRIMEXProductProperty objProperty = objProduct.GetProperty(sProperty);
        double dValue;
        return objProperty != null && double.TryParse(objProperty.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dValue) ? dValue : dDefault;
    }
    #endregion
}
