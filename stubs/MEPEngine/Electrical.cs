// Stand-in for the vendor's native MEP engine, which no file holds and which is not rebuilt: its
// electrical side, whose panels, circuits and conduits are its own entities, behind 022's
// OFCElectricalCADServices hooks. It keeps, while the program runs, the panels the add-in hands it
// (each with its circuits) and each drawing's distribution system; a new circuit is an object of the
// drawing, so that its id is valid. A kit's circuit is the circuit that lists the kit. It draws
// nothing, and it places no conduit (its conduit command is native), so it knows no conduit's diameter.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZenleRix.MEP.Electrical.Model;

public static partial class SyraRelMEPElectricalSystem
{
    private const string CONST_S_CIRCUITS = "SyraRelMEPElectricalCircuits";

    private static readonly Dictionary<ObjectId, OFCElectricalPanel> _dicPanels = new Dictionary<ObjectId, OFCElectricalPanel>();
    private static readonly Dictionary<Database, OFCElectricalSystem> _dicSystems = new Dictionary<Database, OFCElectricalSystem>();

    #region Panels and circuits
    /// <summary>
    /// A new circuit of the panel, of the type, named by the first number none of the panel's circuits
    /// has; its object goes in the drawing's SyraRelMEPElectricalCircuits dictionary.
    /// </summary>
    internal static void AddCircuit(OFCElectricalPanel oPanel, int iType, ref OFCElectricalPanelCircuit oCircuit)
    {
        int iName = 1;
        while (oPanel.Circuits.Any(objCircuit => objCircuit.Name == iName.ToString()))
        {
            iName++;
        }
        Guid objGuid = Guid.NewGuid();
        Database objDatabase = Application.DocumentManager.MdiActiveDocument.Database;
        ObjectId id;
        using (Transaction objTransaction = objDatabase.TransactionManager.StartTransaction())
        {
            DBDictionary objNamed = (DBDictionary)objTransaction.GetObject(objDatabase.NamedObjectsDictionaryId, OpenMode.ForWrite);
            if (!objNamed.Contains(CONST_S_CIRCUITS))
            {
                DBDictionary objNew = new DBDictionary();
                objNamed.SetAt(CONST_S_CIRCUITS, objNew);
                objTransaction.AddNewlyCreatedDBObject(objNew, true);
            }
            DBDictionary objCircuits = (DBDictionary)objTransaction.GetObject(objNamed.GetAt(CONST_S_CIRCUITS), OpenMode.ForWrite);
            Xrecord objRecord = new Xrecord();
            id = objCircuits.SetAt(objGuid.ToString(), objRecord);
            objTransaction.AddNewlyCreatedDBObject(objRecord, true);
            objTransaction.Commit();
        }
        oCircuit = new OFCElectricalPanelCircuit(objGuid, id, (OFCElectricalCircuitType)iType, oPanel);
        oCircuit.Name = iName.ToString();
        _dicPanels[oPanel.Id] = oPanel;
    }

    internal static void MoveCircuit(OFCElectricalPanel oTargetPanel, OFCElectricalPanelCircuit oCircuit)
    {
        oCircuit.Owner = oTargetPanel;
        _dicPanels[oTargetPanel.Id] = oTargetPanel;
    }

    /// <summary>
    /// The engine's circuit is the one its panel holds: the panel is kept.
    /// </summary>
    internal static void UpdateUnmanagedCircuit(OFCElectricalPanelCircuit oManagedCircuit)
    {
        if (oManagedCircuit.Owner != null)
        {
            _dicPanels[oManagedCircuit.Owner.Id] = oManagedCircuit.Owner;
        }
    }

    internal static void DeleteCircuit(ObjectId idCircuit)
    {
        using (Transaction objTransaction = idCircuit.Database.TransactionManager.StartTransaction())
        {
            objTransaction.GetObject(idCircuit, OpenMode.ForWrite).Erase();
            objTransaction.Commit();
        }
    }

    internal static void UpdatePanels(IList<OFCElectricalPanel> lstPanels)
    {
        foreach (OFCElectricalPanel objPanel in lstPanels)
        {
            _dicPanels[objPanel.Id] = objPanel;
        }
    }

    internal static void CircuitPanelIdToManagedPanel(ObjectId idCircuitPanel, ref OFCElectricalPanel pManagedPanel)
    {
        pManagedPanel = GetCircuitPanel(idCircuitPanel);
    }

    /// <summary>
    /// The panel of that id that the engine holds; null for one it does not.
    /// </summary>
    internal static OFCElectricalPanel GetCircuitPanel(ObjectId panelId)
    {
        OFCElectricalPanel objPanel;
        _dicPanels.TryGetValue(panelId, out objPanel);
        return objPanel;
    }

    /// <summary>
    /// The active power of the panel's circuits by type, how many are independent and their highest
    /// voltage.
    /// </summary>
    internal static void TotalPowerByCircuitType(ObjectId idPanel, ref IDictionary<OFCElectricalCircuitType, double> dicTotalPowerByCircuitType, out int iNumCircuitsIndependents, out OFCElectricalDistributionVoltage nHighVoltage)
    {
        iNumCircuitsIndependents = 0;
        nHighVoltage = OFCElectricalDistributionVoltage.ev127;
        OFCElectricalPanel objPanel = GetCircuitPanel(idPanel);
        if (objPanel == null)
        {
            return;
        }
        foreach (OFCElectricalPanelCircuit objCircuit in objPanel.Circuits)
        {
            double dPower;
            dicTotalPowerByCircuitType.TryGetValue(objCircuit.Type, out dPower);
            dicTotalPowerByCircuitType[objCircuit.Type] = dPower + objCircuit.TotalPower;
            if (objCircuit.Type == OFCElectricalCircuitType.ectIndependent)
            {
                iNumCircuitsIndependents++;
            }
            if (objCircuit.Voltage > nHighVoltage)
            {
                nHighVoltage = objCircuit.Voltage;
            }
        }
    }
    #endregion

    #region Kits and conduits
    /// <summary>
    /// The kits the circuit's list gains need no reference of their own.
    /// </summary>
    internal static void AddReferencesKits(ObjectIdCollection arrIds, ObjectId idCircuit, ObjectId idPanel, IList<CheckedListItem<OFCElectricalComponent>> lstComponents)
    {
    }

    /// <summary>
    /// The kits leave the circuit with its list: no reference of their own to remove.
    /// </summary>
    internal static void RemoveReferenceCircuitItems(ObjectIdCollection arrIds, IList<CheckedListItem<OFCElectricalComponent>> lstComponents)
    {
    }

    /// <summary>
    /// The picked kits leave the circuits that list them, to go to the circuit being edited.
    /// </summary>
    internal static void RemoveExistOldReferencesCircuitSelection(ObjectIdCollection arrIds, ref IList<OFCElectricalPanel> lstPanels, out bool bRet, IList<CheckedListItem<OFCElectricalComponent>> lstComponents)
    {
        RemoveKits(lstPanels, arrIds, null);
        bRet = true;
    }

    /// <summary>
    /// The picked kits leave the circuit; true when it lists one of them.
    /// </summary>
    internal static void RemoveExistReferencesByCircuit(ObjectId idCircuit, ObjectIdCollection arrIds, ref IList<OFCElectricalPanel> lstPanels, out bool bRet)
    {
        bRet = RemoveKits(lstPanels, arrIds, idCircuit);
    }

    private static bool RemoveKits(IList<OFCElectricalPanel> lstPanels, ObjectIdCollection arrIds, ObjectId? idCircuit)
    {
        bool bRemoved = false;
        foreach (OFCElectricalPanelCircuit objCircuit in lstPanels.SelectMany(objPanel => objPanel.Circuits).Where(objCircuit => idCircuit == null || objCircuit.Id == idCircuit))
        {
            foreach (ObjectId id in arrIds.Cast<ObjectId>().Where(objCircuit.Entities.Contains).ToList())
            {
                objCircuit.Entities.Remove(id);
                bRemoved = true;
            }
        }
        return bRemoved;
    }

    /// <summary>
    /// How many circuits run through the conduit of the circuit's that most of them share; 1 when it
    /// shares none.
    /// </summary>
    internal static void FindGroupedCircuits(ObjectIdCollection arrIds, ObjectId idCircuit, out int iGroupedCircuits)
    {
        List<OFCElectricalPanelCircuit> lstCircuits = _dicPanels.Values.SelectMany(objPanel => objPanel.Circuits).ToList();
        iGroupedCircuits = 1;
        foreach (OFCElectricalPanelCircuit objCircuit in lstCircuits.Where(objCircuit => objCircuit.Id == idCircuit))
        {
            foreach (ObjectId idConduit in arrIds.Cast<ObjectId>().Where(objCircuit.Conduits.Contains))
            {
                iGroupedCircuits = Math.Max(iGroupedCircuits, lstCircuits.Count(objOther => objOther.Conduits.Contains(idConduit)));
            }
        }
    }

    /// <summary>
    /// The conduits by nominal diameter: the stand-in knows no conduit's diameter, so none is listed.
    /// </summary>
    internal static void GetNominalDiameter(ObjectIdCollection arrIds, ref IDictionary<string, ObjectIdCollection> dicConduitsByDiameter)
    {
    }

    /// <summary>
    /// Redraws the entities: the stand-in draws nothing.
    /// </summary>
    internal static void UpdateGraphicsModifiedEnts(ObjectIdCollection arrIds)
    {
    }
    #endregion

    #region Distribution system
    /// <summary>
    /// Fills the system with the active drawing's (until one is saved, a new system's: 127 V
    /// single-phase).
    /// </summary>
    internal static void GetDistributionSystem(OFCElectricalSystem oElectricalSystem)
    {
        Database objDatabase = Application.DocumentManager.MdiActiveDocument.Database;
        if (!_dicSystems.ContainsKey(objDatabase))
        {
            _dicSystems[objDatabase] = new OFCElectricalSystem();
        }
        CopySystem(_dicSystems[objDatabase], oElectricalSystem);
    }

    internal static void SaveDistributionSystem(OFCElectricalSystem oElecSystem, bool bCreateIfNotFound, bool bUpdateIfFound)
    {
        Database objDatabase = Application.DocumentManager.MdiActiveDocument.Database;
        if (_dicSystems.ContainsKey(objDatabase) ? bUpdateIfFound : bCreateIfNotFound)
        {
            _dicSystems[objDatabase] = new OFCElectricalSystem();
            CopySystem(oElecSystem, _dicSystems[objDatabase]);
        }
    }

    private static void CopySystem(OFCElectricalSystem objFrom, OFCElectricalSystem objTo)
    {
        objTo.Name = objFrom.Name;
        objTo.Distribution = new OFCElectricalDistribution(objFrom.Distribution.Voltage, objFrom.Distribution.IsStarSystem) { Type = objFrom.Distribution.Type };
    }
    #endregion
}
