/*
 * Runs the AutoCAD command-line selection steps of an electrical panel manager. It prompts for
 * kit, conduit or panel entities, each filtered by a class name, reads any keyword option the user
 * types during the prompt, and then edits a circuit's Entities or Conduits collections or panel
 * Owner links. Work that touches the wider model, such as reading kit components, adding or
 * removing circuit references and counting grouped circuits, goes through public static delegate
 * fields. Other code assigns these fields, and each call site here skips the step when its field
 * is null. The keyword prompts share one pattern: a local handler copies the last keyword typed
 * into a captured string that starts at the default option, and the handler is detached after the
 * prompt.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using ZenleRix.MEP.Electrical.Model;
using ZenleRix.Properties;
using System;
using System.Collections.Generic;
using System.IO; //Tratamiento de archivos
using System.Linq;
using System.Windows; //Message box

using acApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using acRx = Autodesk.AutoCAD.Runtime;

namespace ZenleRix.MEP.Electrical
{
    /// <summary>
    /// getGenericClassFilter is called unqualified throughout but is not declared in this class, so
    /// it comes from the base type; every prompt here builds its SelectionFilter through it from
    /// one or more class names.
    /// </summary>
    public class OFCElectricalCADServices : ZenleRix.Utils.OFCCADServices
    {
        /// <summary>
        /// Class names that the selection filters match: kits for circuit items, conduits for
        /// circuit routing, and panels for circuits that feed another panel.
        /// </summary>
        const string CONST_S_KIT_CLASS_NAME = "GrSyMEPElecKit";
        const string CONST_S_CONDUIT_CLASS_NAME = "GrSyMEPElecConduit";
        const string CONST_S_PANEL_CLASS_NAME = "GrSyMEPElecPanel";

        /// <summary>
        /// Result of SelectCommandEntities: Cancel when the prompt yields no selection, Error when
        /// an exception is caught, and otherwise the command that matches the keyword in effect
        /// when selection ended.
        /// </summary>
        public enum ResultSelectionCommand
        {
            Cancel,
            Error,
            Create,
            Edit,
            Delete
        }

        /// <summary>
        /// Callback signatures for model work done outside this class; results come back through
        /// ref and out parameters, not return values, except for GetCircuitPanel.
        /// </summary>
        public delegate void AddCircuit(OFCElectricalPanel oPanel, int iType, ref OFCElectricalPanelCircuit oCircuit);
        public delegate void MoveCircuit(OFCElectricalPanel oTargetPanel, OFCElectricalPanelCircuit oCircuit);
        public delegate void UpdateUnmanagedCircuit(OFCElectricalPanelCircuit oManagedCircuit);
        public delegate void DeleteCircuit(ObjectId idCircuit);
        public delegate void UpdatePanels(IList<OFCElectricalPanel> lstPanels);
        public delegate void UpdateGraphicsModifiedEnts(ObjectIdCollection arrIds);
        public delegate void RemoveReferenceCircuitItems(ObjectIdCollection arrIds, IList<ZenleRix.MEP.Electrical.Model.CheckedListItem<OFCElectricalComponent>> lstComponents);
        public delegate void RemoveExistOldReferencesCircuitSelection(ObjectIdCollection arrIds, ref IList<OFCElectricalPanel> lstPanels, out bool bRet, IList<ZenleRix.MEP.Electrical.Model.CheckedListItem<OFCElectricalComponent>> lstComponents = null);
        public delegate void TotalApparentPowerCircuitByIds(OFCElectricalPanelCircuit pCircuit, ref double dTotalApparentPower, ref double dTotalPower);
        public delegate void CircuitPanelIdToManagedPanel(ObjectId idCircuitPanel, ref OFCElectricalPanel pManagedPanel);
        public delegate void SaveDistributionSystem(OFCElectricalSystem oElecSystem, bool bCreateIfNotFound, bool bUpdateIfFound);
        public delegate void AddReferencesKits(ObjectIdCollection arrIds, ObjectId idCircuit, ObjectId idPanel, IList<ZenleRix.MEP.Electrical.Model.CheckedListItem<OFCElectricalComponent>> lstComponents = null);
        public delegate void FindGroupedCircuits(ObjectIdCollection arrIds, ObjectId idCircuit, out int iGroupedCircuits);
        public delegate void TotalPowerByCircuitType(ObjectId idCircuit, ref IDictionary<OFCElectricalCircuitType, double> dicTotalPowerByCircuitType, out int iNumCircuitsIndependents, out OFCElectricalDistributionVoltage nHighVoltage);
        public delegate void RetrieveComponents(ObjectId idKit, ref IList<OFCElectricalComponent> lstComponents, out bool bRet, ObjectId idCircuit);
        public delegate void TotalPowerAllKits(out double dTotalPower);
        public delegate void DistributionSystem(OFCElectricalSystem oElectricalSystem);
        public delegate void RemoveExistReferencesByCircuit(ObjectId idCircuit, ObjectIdCollection arrIds, ref IList<OFCElectricalPanel> lstPanels, out bool bRet);
        public delegate void GetNominalDiameter(ObjectIdCollection arrIds, ref IDictionary<string, ObjectIdCollection> dicConduitsByDiameter);
        public delegate OFCElectricalPanel GetCircuitPanel(ObjectId panelId);

        /// <summary>
        /// Process-wide hooks shared by every caller; a null field means that step is silently
        /// skipped. Of these, only OnRetrieveComponents, OnRemoveReferenceCircuitItems,
        /// OnRemoveExistReferencesByCircuit, OnRemoveExistOldReferencesCircuitSelection,
        /// OnAddReferencesKits and OnFindGroupedCircuits are invoked in this class.
        /// </summary>
        public static AddCircuit DoAddCircuit;
        public static MoveCircuit DoMoveCircuit;
        public static UpdateUnmanagedCircuit DoUnmanagedUpdateCircuit;
        public static DeleteCircuit DoDeleteCircuit;
        public static UpdatePanels OnUpdatePanels;
        public static UpdateGraphicsModifiedEnts OnUpdateUpdateGraphicsModifiedEnts;
        public static RemoveReferenceCircuitItems OnRemoveReferenceCircuitItems;
        public static RemoveExistOldReferencesCircuitSelection OnRemoveExistOldReferencesCircuitSelection;
        public static TotalApparentPowerCircuitByIds OnTotalApparentPowerCircuitByIds;
        public static CircuitPanelIdToManagedPanel OnCircuitPanelIdToManagedPanel;
        public static SaveDistributionSystem DoSaveDistributionSystem;
        public static AddReferencesKits OnAddReferencesKits;
        public static FindGroupedCircuits OnFindGroupedCircuits;
        public static TotalPowerByCircuitType OnTotalPowerByCircuitType;
        public static RetrieveComponents OnRetrieveComponents;
        public static TotalPowerAllKits OnTotalPowerAllKits;
        public static DistributionSystem GetDistributionSystem;
        public static RemoveExistReferencesByCircuit OnRemoveExistReferencesByCircuit;
        public static GetNominalDiameter DoGetNominalDiameter;
        public static GetCircuitPanel DoGetCircuitPanel;

        /// <summary>
        /// For each kit id in the circuit, fetches that kit's components in the context of this
        /// circuit, marks every one as checked, and asks OnRemoveReferenceCircuitItems to drop
        /// their references. Each call passes the whole Entities collection together with the
        /// components of one kit. The collection is emptied only after the loop.
        /// </summary>
        private static void CleanCircuitEntitiesKit(OFCElectricalPanelCircuit circuit)
        {
            IList<ZenleRix.MEP.Electrical.Model.CheckedListItem<OFCElectricalComponent>> lstChildsComponentsSelected;
            IList<OFCElectricalComponent> lstChildsCompnents;
            bool bRet;

            foreach (ObjectId id in circuit.Entities) //Borrar referencias de los componentes de los kits del circuito
            {
                // Fresh lists per kit, so components found for one kit are never sent again with
                // the next kit.
                lstChildsComponentsSelected = new List<ZenleRix.MEP.Electrical.Model.CheckedListItem<OFCElectricalComponent>>();
                lstChildsCompnents = new List<OFCElectricalComponent>();
                bRet = false;

                // When this hook is unassigned the component list stays empty, and the removal
                // hook is still called with an empty checked list.
                if (OnRetrieveComponents != null)
                {
                    OnRetrieveComponents(id, ref lstChildsCompnents, out bRet, circuit.Id);
                }

                foreach (OFCElectricalComponent oChildComponent in lstChildsCompnents)
                {
                    lstChildsComponentsSelected.Add(new ZenleRix.MEP.Electrical.Model.CheckedListItem<OFCElectricalComponent>(oChildComponent, true));
                }

                if (OnRemoveReferenceCircuitItems != null)
                {
                    OnRemoveReferenceCircuitItems(circuit.Entities, lstChildsComponentsSelected);
                }
            }

            // The clear must come after the loop, because the loop enumerates this same
            // collection.
            circuit.Entities.Clear();
        }

        /// <summary>
        /// Empties the circuit without calling any reference hooks, unlike the kit path.
        /// </summary>
        private static void CleanCircuitEntitiesPanel(OFCElectricalPanelCircuit circuit)
        {
            circuit.Entities.Clear();
        }

        /// <summary>
        /// Solicitar la seleccion de kits "GrSyMEPElecKit" y la opcion de comando (crear, editar o borrar)
        /// </summary>
        /// <param name="colObjectIds">Lista de seleccion de kits</param>
        /// <returns></returns>
        public static ResultSelectionCommand SelectCommandEntities(ref ObjectIdCollection colObjectIds)
        {
            // The result starts at Cancel and changes only on a matching keyword. A selection that
            // ends with some other keyword text still replaces colObjectIds but returns Cancel.
            ResultSelectionCommand resultSelectionCommand = ResultSelectionCommand.Cancel;
            SelectionFilter objFilter = getGenericClassFilter(new List<string> { CONST_S_KIT_CLASS_NAME });
            Editor acDocEditor = acApp.DocumentManager.MdiActiveDocument.Editor;

            PromptSelectionOptions selOpts = new PromptSelectionOptions();
            selOpts.Keywords.Add(Resources.msgSelectComponentsForCommandCreate);
            selOpts.Keywords.Add(Resources.msgSelectComponentsForCommandEdit); //Para futuras versiones
            selOpts.Keywords.Add(Resources.msgSelectComponentsForCommandDelete); //Para futuras versiones
            selOpts.Keywords.Default = Resources.msgSelectComponentsForCommandCreate;

            // The keyword list is appended to the prompt so the user can see the available options
            // while picking entities.
            string sKeywords = selOpts.Keywords.GetDisplayString(false);
            selOpts.MessageForAdding = Resources.msgSelectComponentsForCommand + sKeywords;

            // This matches Keywords.Default, so a plain pick with no keyword typed yields Create.
            string sSelectedOption = Resources.msgSelectComponentsForCommandCreate;

            // The handler is declared before it is assigned so that the same delegate instance can
            // be removed in the finally block.
            SelectionTextInputEventHandler kiwehandler = null;
            kiwehandler = (sender, e) =>
            {
                sSelectedOption = e.Input;
            };
            try
            {
                selOpts.KeywordInput += kiwehandler;

                PromptSelectionResult selRes = acDocEditor.GetSelection(selOpts, objFilter);

                // Processing continues when the status is OK or when a selection value exists.
                // Otherwise Cancel is returned, and the finally block still detaches the handler.
                if (selRes.Status == PromptStatus.OK || selRes.Value != null)
                {
                    colObjectIds = new ObjectIdCollection(selRes.Value.GetObjectIds());

                    if (sSelectedOption.Equals(Resources.msgSelectComponentsForCommandCreate))
                    {
                        resultSelectionCommand = ResultSelectionCommand.Create;
                    }
                    else if (sSelectedOption.Equals(Resources.msgSelectComponentsForCommandEdit))
                    {
                        resultSelectionCommand = ResultSelectionCommand.Edit;
                    }
                    else if (sSelectedOption.Equals(Resources.msgSelectComponentsForCommandDelete))
                    {
                        resultSelectionCommand = ResultSelectionCommand.Delete;
                    }
                }
                else
                {
                    return ResultSelectionCommand.Cancel;
                }
            }
            catch (System.Exception)
            {
                // Any exception maps to Error. colObjectIds may already hold the new selection by
                // then.
                resultSelectionCommand = ResultSelectionCommand.Error;
            }
            finally
            {
                selOpts.KeywordInput -= kiwehandler;
            }

            return resultSelectionCommand;
        }

        public static void CleanCircuitEntities(OFCElectricalPanelCircuit circuit)
        {
            // Circuits of type ectPoweOutles are only cleared. Every other type takes the kit
            // path, which first removes component references through the hooks.
            if (circuit.Type == OFCElectricalCircuitType.ectPoweOutles)
            {
                CleanCircuitEntitiesPanel(circuit);
            }
            else
            {
                CleanCircuitEntitiesKit(circuit);
            }
        }

        /// <summary>
        /// Prompts for kits, with Add, Replace or Delete typed as a keyword. Delete hands the
        /// picked ids to OnRemoveExistReferencesByCircuit and returns them in colRemoveEntities
        /// without touching oCircuit.Entities. Add and Replace first let
        /// OnRemoveExistOldReferencesCircuitSelection veto the change, then register the kits
        /// through OnAddReferencesKits, and then merge or swap the circuit's entity ids. Returns
        /// false on a null circuit, cancel, veto, declined confirmation or exception.
        /// </summary>
        public static bool SelectCircuitEntities(ref OFCElectricalPanelCircuit oCircuit, ref IList<OFCElectricalPanel> lstPanels, ObjectId idPanel, System.Windows.Window oMainWindow, ref ObjectIdCollection colRemoveEntities)
        {
            bool bRet = false;

            if (oCircuit == null)
            {
                return bRet;
            }

            Editor acDocEditor = acApp.DocumentManager.MdiActiveDocument.Editor;
            // This holds the collection object the circuit had before any edit. Replace later
            // assigns a new collection to Entities, so this variable still refers to the old set
            // of kits whose references must be removed.
            ObjectIdCollection objCircuitReferences = oCircuit.Entities;
            ObjectIdCollection objIdsSel = null;
            SelectionFilter objFilter = getGenericClassFilter(new List<string> { CONST_S_KIT_CLASS_NAME });

            PromptSelectionOptions selOpts = new PromptSelectionOptions();
            selOpts.Keywords.Add(Resources.msgPanelManagerEditCircuitItemsOptionAdd);
            selOpts.Keywords.Add(Resources.msgPanelManagerEditCircuitItemsOptionReplace);
            selOpts.Keywords.Add(Resources.msgPanelManagerEditCircuitItemsOptionDelete);
            selOpts.Keywords.Default = Resources.msgPanelManagerEditCircuitItemsOptionAdd;

            string sKeywords = selOpts.Keywords.GetDisplayString(false);
            // The prompt and the keyword text are joined before formatting, so the circuit name
            // fills the resource's placeholder.
            selOpts.MessageForAdding = string.Format(Resources.msgPanelManagerSelCircuitItems + sKeywords, oCircuit.Name);

            string sSelectedOption = Resources.msgPanelManagerEditCircuitItemsOptionAdd;

            SelectionTextInputEventHandler kiwehandler = null;
            kiwehandler = (sender, e) =>
            {
                sSelectedOption = e.Input;
            };
            try
            {
                selOpts.KeywordInput += kiwehandler;

                PromptSelectionResult selRes = acDocEditor.GetSelection(selOpts, objFilter);

                if (selRes.Status == PromptStatus.OK || selRes.Value != null)
                {
                    objIdsSel = new ObjectIdCollection(selRes.Value.GetObjectIds());
                    IList<ZenleRix.MEP.Electrical.Model.CheckedListItem<OFCElectricalComponent>> lstChildsComponentsSelected = null;

                    // Picking individual components happens only when exactly one kit is selected.
                    // With several kits, lstChildsComponentsSelected stays null and is passed as
                    // null to the later hooks.
                    if (objIdsSel.Count == 1 && OnRetrieveComponents != null)
                    {
                        IList<OFCElectricalComponent> lstChildsComponents = new List<OFCElectricalComponent>();
                        // No circuit id is passed here. If the hook reports failure, the method
                        // returns at once, and the finally block still detaches the handler.
                        OnRetrieveComponents(objIdsSel[0], ref lstChildsComponents, out bRet, ObjectId.Null);

                        if (!bRet)
                        {
                            return bRet;
                        }

                        // A kit with zero or one component skips the dialog and leaves the
                        // component selection null.
                        if (lstChildsComponents.Count > 1)
                        {
                            OFCElectricalKit oKit = new OFCElectricalKit(lstChildsComponents);

                            ZenleRix.Interface.MEP.Electrical.SelectItem.SelectItem oSelectItemWindow = new ZenleRix.Interface.MEP.Electrical.SelectItem.SelectItem(oKit);
                            oSelectItemWindow.Owner = oMainWindow;

                            bool? bDialogResult = oSelectItemWindow.ShowDialog();

                            // The choice is accepted only when the dialog returned true. A false
                            // or null result leaves the method without changing the circuit.
                            if (bDialogResult.GetValueOrDefault() && bDialogResult.HasValue)
                            {
                                lstChildsComponentsSelected = oSelectItemWindow.CheckedItems;
                            }
                            else
                            {
                                return bRet;
                            }
                        }
                    }

                    if (sSelectedOption.Equals(Resources.msgPanelManagerEditCircuitItemsOptionDelete))
                    {
                        if (OnRemoveExistReferencesByCircuit != null)
                        {
                            OnRemoveExistReferencesByCircuit(oCircuit.Id, objIdsSel, ref lstPanels, out bRet);
                        }

                        // In the Delete path the caller receives the picked kits in
                        // colRemoveEntities and is left to act on them; Entities itself is not
                        // edited here.
                        colRemoveEntities = objIdsSel;
                    }
                    else
                    {
                        bool bExistOldReferences;

                        if (OnRemoveExistOldReferencesCircuitSelection != null)
                        {
                            OnRemoveExistOldReferencesCircuitSelection(objIdsSel, ref lstPanels, out bExistOldReferences, lstChildsComponentsSelected);

                            // The veto applies only when the hook is assigned. When it reports
                            // false, the method stops before any references are added or ids
                            // changed.
                            if (!bExistOldReferences)
                            {
                                return false;
                            }
                        }

                        if (OnAddReferencesKits != null)
                        {
                            OnAddReferencesKits(objIdsSel, oCircuit.Id, idPanel, lstChildsComponentsSelected);
                        }

                        // Add keeps the existing order and appends only new ids; for example,
                        // Entities {A,B} with selection {B,C} becomes {A,B,C}.
                        if (sSelectedOption.Equals(Resources.msgPanelManagerEditCircuitItemsOptionAdd))
                        {
                            foreach (ObjectId objId in objIdsSel)
                            {
                                if (!oCircuit.Entities.Contains(objId))
                                {
                                    oCircuit.Entities.Add(objId);
                                }
                            }
                        }
                        else if (sSelectedOption.Equals(Resources.msgPanelManagerEditCircuitItemsOptionReplace))
                        {
                            // Confirmation is asked only when the removal hook is assigned and the
                            // circuit already had entities. Any answer other than Yes returns
                            // false with Entities unchanged.
                            if (OnRemoveReferenceCircuitItems != null && objCircuitReferences.Count > 0)
                            {
                                MessageBoxResult msgResult = System.Windows.MessageBox.Show(Resources.msgPanelManagerSelCircuitOverrideItems, Resources.msgPanelManagerTitle, MessageBoxButton.YesNo, MessageBoxImage.Question);

                                if (msgResult != MessageBoxResult.Yes)
                                {
                                    return false;
                                }

                                OnRemoveReferenceCircuitItems(objCircuitReferences, lstChildsComponentsSelected);
                            }
                            // The circuit now holds the selection collection itself, so the
                            // caller's objIdsSel and oCircuit.Entities are the same object.
                            oCircuit.Entities = objIdsSel;
                        }
                    }
                }
                else
                {
                    return false;
                }

                // Any path that reaches this line reports success, whichever keyword was used.
                bRet = true;
            }
            catch (System.Exception)
            {
                // Exceptions from the prompt, the dialog or any hook give false. Changes made
                // before the throw are not rolled back.
                bRet = false;
            }
            finally
            {
                selOpts.KeywordInput -= kiwehandler;
            }
            return bRet;
        }

        /// <summary>
        /// Prompts for conduits with Add or Delete as keywords and edits oCircuit.Conduits in
        /// place. The membership checks make Add skip ids already present and Delete ignore ids not
        /// in the circuit; for example, Conduits {A,B} with Delete on {B,C} becomes {A}.
        /// </summary>
        public static bool SelectCircuitConduits(ref OFCElectricalPanelCircuit oCircuit, System.Windows.Window oMainWindow)
        {
            bool bRet = false;

            if (oCircuit == null)
            {
                return bRet;
            }

            Editor acDocEditor = acApp.DocumentManager.MdiActiveDocument.Editor;
            ObjectIdCollection objIdsSel = null;
            SelectionFilter objFilter = getGenericClassFilter(new List<string> { CONST_S_CONDUIT_CLASS_NAME });

            PromptSelectionOptions selOpts = new PromptSelectionOptions();
            selOpts.Keywords.Add(Resources.msgPanelManagerEditCircuitItemsOptionAdd);
            selOpts.Keywords.Add(Resources.msgPanelManagerEditCircuitItemsOptionDelete);
            selOpts.Keywords.Default = Resources.msgPanelManagerEditCircuitItemsOptionAdd;

            string sKeywords = selOpts.Keywords.GetDisplayString(false);
            selOpts.MessageForAdding = string.Format(Resources.msgPanelManagerSelConduitsItems + sKeywords, oCircuit.Name);

            string sSelectedOption = Resources.msgPanelManagerEditCircuitItemsOptionAdd;

            SelectionTextInputEventHandler kiwehandler = null;
            kiwehandler = (sender, e) => { sSelectedOption = e.Input; };
            try
            {
                selOpts.KeywordInput += kiwehandler;

                PromptSelectionResult selRes = acDocEditor.GetSelection(selOpts, objFilter);

                // Same acceptance rule as the kit prompts: status OK or a non-null value
                // continues, and anything else returns false.
                if (selRes.Status == PromptStatus.OK || selRes.Value != null)
                {
                    objIdsSel = new ObjectIdCollection(selRes.Value.GetObjectIds());

                    if (sSelectedOption.Equals(Resources.msgPanelManagerEditCircuitItemsOptionDelete))
                    {
                        foreach (ObjectId objId in objIdsSel)
                        {
                            if (oCircuit.Conduits.Contains(objId))
                            {
                                oCircuit.Conduits.Remove(objId);
                            }
                        }
                    }
                    else if (sSelectedOption.Equals(Resources.msgPanelManagerEditCircuitItemsOptionAdd))
                    {
                        foreach (ObjectId objId in objIdsSel)
                        {
                            if (!oCircuit.Conduits.Contains(objId))
                            {
                                oCircuit.Conduits.Add(objId);
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
                bRet = true;
            }
            catch (System.Exception)
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Lets the user choose the one panel this circuit feeds. A circuit with exactly one entity
        /// is treated as already feeding that panel, and the user must confirm the override, which
        /// clears that panel's Owner. The prompt repeats until an acceptable panel is picked, and
        /// then that panel's id becomes the circuit's only entity and its Owner becomes the
        /// circuit.
        /// </summary>
        public static bool SelectCircuitPanel(ref OFCElectricalPanelCircuit oCircuit, ref IList<OFCElectricalPanel> lstPanels, OFCElectricalPanel oSelectedPanel)
        {
            if (oCircuit == null)
            {
                return false;
            }

            ObjectId idCurrentPanel = ObjectId.Null;

            // Only a count of exactly one counts as a current panel. Zero or several entities
            // leave the id Null, so no confirmation is shown and no Owner is cleared.
            if (oCircuit.Entities.Count == 1)
            {
                idCurrentPanel = oCircuit.Entities[0];
            }
            Editor acDocEditor = acApp.DocumentManager.MdiActiveDocument.Editor;
            SelectionFilter objFilter = getGenericClassFilter(new List<string> { CONST_S_PANEL_CLASS_NAME });
            OFCElectricalPanel oOldPanel = null;
            OFCElectricalPanelCircuit oOldOwner = null;

            if (idCurrentPanel.IsValid)
            {
                MessageBoxResult msgResult = System.Windows.MessageBox.Show(Resources.msgPanelManagerSelCircuitOverrideItems, Resources.msgPanelManagerTitle, MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (msgResult == MessageBoxResult.Yes)
                {
                    // If the current panel id is not in lstPanels, oOldPanel stays null and
                    // nothing is restored on cancel.
                    foreach (OFCElectricalPanel oPanel in lstPanels)
                    {
                        if (idCurrentPanel == oPanel.Id)
                        {
                            oOldPanel = oPanel;
                            // The previous owner is saved so that cancelling the later prompt can
                            // restore it.
                            oOldOwner = oPanel.Owner;
                            oPanel.Owner = null;
                            break;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }

            bool bRepeat = true;

            PromptSelectionResult selRes;

            do
            {
                // SingleOnly means the selection holds one id, so index 0 is the panel the user
                // picked.
                selRes = acDocEditor.GetSelection(new PromptSelectionOptions() { MessageForAdding = string.Format(Resources.msgPanelManagerSelCircuitPanel, oCircuit.Name), SingleOnly = true }, objFilter);

                if (selRes.Status != PromptStatus.Cancel && selRes.Value != null)
                {
                    // Picking the panel passed in as oSelectedPanel is refused with a message, and
                    // the prompt repeats.
                    if (selRes.Value.GetObjectIds()[0] == oSelectedPanel.Id)
                    {
                        MessageBox.Show(Resources.msgPanelManagerSelCircuitCurrentPanelEqualSelected, Resources.msgPanelManagerTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        bRepeat = true;
                    }
                    else
                    {
                        // A picked panel that is not in lstPanels never sets bRepeat to false, so
                        // the user is prompted again; only panels from the caller's list can be
                        // accepted.
                        foreach (OFCElectricalPanel oPanel in lstPanels)
                        {
                            if (selRes.Value.GetObjectIds()[0] != oPanel.Id)
                            {
                                continue;
                            }

                            // A panel for which HasCircuitPanel returns true is refused and the
                            // prompt repeats.
                            if (oPanel.HasCircuitPanel())
                            {
                                MessageBox.Show(Resources.msgPanelManagerSelectedPanelHasCircuitPanel, Resources.msgPanelManagerTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                bRepeat = true;
                                break;
                            }
                            else
                            {
                                bRepeat = false;
                            }
                        }
                    }
                }
                else
                {
                    // Escape ends the loop with false; the previously fed panel gets its Owner back.
                    if (oOldPanel != null)
                    {
                        oOldPanel.Owner = oOldOwner;
                    }
                    return false;
                }
            }
            while (bRepeat);

            // The circuit's entities are reduced to the chosen panel id alone.
            oCircuit.Entities.Clear();
            oCircuit.Entities.Add(selRes.Value.GetObjectIds()[0]);

            // Only the newly chosen panel gets this circuit as Owner. The previous panel keeps the
            // null Owner set during confirmation, unless it is the same panel picked again.
            foreach (OFCElectricalPanel oPanel in lstPanels)
            {
                if (selRes.Value.GetObjectIds()[0] == oPanel.Id)
                {
                    oPanel.Owner = oCircuit;
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Selects every conduit in the drawing without prompting and lets OnFindGroupedCircuits
        /// write the count for the given circuit. The result stays 1 when the hook is unassigned or
        /// the selection is rejected.
        /// </summary>
        public static int GetCircuitsGrouped(ObjectId idCircuit)
        {
            int iIndex = 1;
            Editor acDocEditor = acApp.DocumentManager.MdiActiveDocument.Editor;
            SelectionFilter objFilter = getGenericClassFilter(new List<string> { CONST_S_CONDUIT_CLASS_NAME });
            PromptSelectionResult selRes = acDocEditor.SelectAll(objFilter);

            // The hook is called when the status is OK or a value exists; otherwise the default of
            // 1 is returned.
            if (selRes.Status == PromptStatus.OK || selRes.Value != null)
            {
                if (OnFindGroupedCircuits != null)
                {
                    OnFindGroupedCircuits(new ObjectIdCollection(selRes.Value.GetObjectIds()), idCircuit, out iIndex);
                }
            }

            return iIndex;
        }

        /// <summary>
        /// Shared helper for the simple pickers below. All class names go into one filter, the
        /// prompt text and the single or multiple mode come from the caller, and the picked ids are
        /// copied into the caller's collection in selection order. Unlike the keyword prompts,
        /// success requires both an OK status and a value.
        /// </summary>
        public static bool SelectEntitiesIds(ObjectIdCollection ids, string sMessage, bool singleOnly, params string[] classNames)
        {
            SelectionFilter objFilter = null;

            objFilter = getGenericClassFilter(classNames.ToList());

            PromptSelectionResult selRes = acApp.DocumentManager.MdiActiveDocument.Editor.GetSelection(new PromptSelectionOptions() { MessageForAdding = sMessage, SingleOnly = singleOnly }, objFilter);

            bool bRet = false;
            // The collection is cleared before the result is checked, so a cancelled prompt leaves
            // it empty rather than holding its previous contents.
            ids.Clear();
            if (selRes.Status == PromptStatus.OK && selRes.Value != null)
            {
                foreach (ObjectId objId in selRes.Value.GetObjectIds())
                {
                    ids.Add(objId);
                }

                bRet = true;
            }

            return bRet;
        }

        public static bool SelectKits(ObjectIdCollection kits)
        {
            // Multiple kits can be picked; returns false and an empty collection on cancel.
            return SelectEntitiesIds(kits, Resources.msgSelectOneMoreKits, false, CONST_S_KIT_CLASS_NAME);
        }

        public static bool SelectPanels(ObjectIdCollection panels)
        {
            return SelectEntitiesIds(panels, Resources.msgSelectOneMorePanels, false, CONST_S_PANEL_CLASS_NAME);
        }

        public static bool SelectKitsAndPanels(ObjectIdCollection kitsAndPanels)
        {
            // Accepts panels and kits in one prompt and reuses the kits prompt text.
            return SelectEntitiesIds(kitsAndPanels, Resources.msgSelectOneMoreKits, false, CONST_S_PANEL_CLASS_NAME, CONST_S_KIT_CLASS_NAME);
        }

        public static bool SelectConduits(ref ObjectIdCollection conduits)
        {
            // The ref parameter is only filled in place; the caller's collection object is never
            // replaced.
            return SelectEntitiesIds(conduits, Resources.msgSelectOneMoreConduits, false, CONST_S_CONDUIT_CLASS_NAME);
        }
    }
}
