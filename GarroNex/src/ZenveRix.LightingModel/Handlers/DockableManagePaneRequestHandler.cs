/*
 * Runs the lighting-model manage panel's commands inside Revit's API context. Execute takes one
 * pending RequestId from m_Request and dispatches it to a handler that builds analytical views,
 * colours reflection surfaces, checks the model, exports, or edits the mapping dictionary. Ray
 * tracing crosses threads: Calculation prepares an ExternalShellCalculator and starts RayTrace on
 * a worker thread, which repeatedly requests RayTraceNext so that ProceedBundle advances the
 * calculator one bundle per Execute call. The worker and ProceedBundle share m_ShellCalculator,
 * m_Progress and the done flags. When tracing ends the worker requests Build or
 * BuildExternalShell, and both read the traced shell back from the same calculator.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using ZenveRix.LightingModel.Dialogs;
using ZenveRix.LightingModel.Mapping;
using ZenveRix.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace ZenveRix.LightingModel {
    class DockableManagePaneRequestHandler : IExternalEventHandler {
        /// <summary>
        /// Object-type codes compared against AnalyticalObjectEntityManager.GetObjectType; only
        /// these four values are acted on here, and any other code is ignored by every switch and
        /// filter below.
        /// </summary>
        private const int ObjectType_Space = 1;
        private const int ObjectType_Door = 3;
        private const int ObjectType_Window = 5;
        private const int ObjectType_ReflectionSurface = 9;

        /// <summary>
        /// Set by Calculation and ComputeInfo, and each call replaces the previous calculator;
        /// RayTrace, ProceedBundle, BuildExternalShell and Build all use whichever instance is
        /// current.
        /// </summary>
        private ExternalShellCalculator m_ShellCalculator = null;
        /// <summary>
        /// Percentage accumulated by ProceedBundle from GetProgressStep and pushed to the panel by
        /// the RayTrace worker; reset to 0 at the start of each trace.
        /// </summary>
        private int m_Progress = 0;

        /// <summary>
        /// Cross-thread handshake: RayTrace clears m_RayTraceIsDone and loops until ProceedBundle
        /// sets it from the calculator's Next() result, while m_RayTrace2IsDone marks that the
        /// current bundle has been processed. All flags start true, so an idle handler reads as
        /// finished.
        /// </summary>
        private bool m_RayTraceIsDone = true;
        private bool m_ComputeInfoIsDone = true;
        private bool m_RayTrace2IsDone = true;

        private object m_CurrentArguments = null;
        private bool m_WorkIsDone = true;
        /// <summary>
        /// Returned by GetName, which Revit uses to identify this external event handler.
        /// </summary>
        private string m_Name = "Lightning Model Manage Panel Handler";


        /// <summary>
        /// Holds the pending RequestId, which Execute reads through Take on every call.
        /// </summary>
        private Request m_Request = null;
        /// <summary>
        /// Owning panel; actions read settings from it and write results to its CalculationInfo,
        /// and Execute's finally block dereferences it, so it must be assigned before any request
        /// runs.
        /// </summary>
        private LightningModelManagePanel m_Parent = null;

        private Dictionary<ElementId, HashSet<Reference>> m_LastShellObjectsSet = null;

        /// <summary>
        /// Exposed so the panel can read the running percentage; values are added per bundle and
        /// are not clamped here, and RayTrace forces 100 only after its loop ends.
        /// </summary>
        public int Progress
        {
            get { return this.m_Progress; }
            set { this.m_Progress = value; }
        }

        public bool ComputeInfoIsDone { get => m_ComputeInfoIsDone; set => m_ComputeInfoIsDone = value; }
        public bool RayTraceIsDone { get => m_RayTraceIsDone; set => m_RayTraceIsDone = value; }
        public bool RayTrace2IsDone { get => m_RayTrace2IsDone; set => m_RayTrace2IsDone = value; }
        public bool WorkIsDone { get => m_WorkIsDone; set => m_WorkIsDone = value; }

        // Properties

        public Request Request
        {
            get { return this.m_Request; }
        }
        public LightningModelManagePanel Parent
        {
            get { return this.m_Parent; }
            set { this.m_Parent = value; }
        }

        /// <summary>
        /// Chains to the parameterless constructor so the Request exists, then records the owning
        /// panel.
        /// </summary>
        public DockableManagePaneRequestHandler(LightningModelManagePanel _Parent)
            : this()
        {
            this.m_Parent = _Parent;
        }
        /// <summary>
        /// Creates the Request holder; Parent stays null until assigned through the property.
        /// </summary>
        public DockableManagePaneRequestHandler()
        {
            this.m_Request = new Request();
        }

        #region Actions
        // ACTIONS
        public void Clear(Document _Doc)
        {
            // Removes analytical objects and analytical views in a single transaction, so both
            // deletions are committed together.
            Transaction transaction = new Transaction(_Doc, string.Format("{0}:{1}-{2}", Localizer.LOC("2"), Localizer.LOC("Lightning_model"), Localizer.LOC("RemoveAllAnalyticalObjectsAndViews")));
            transaction.Start();
            AnalyticalObjectsDataBase.Clear(_Doc);
            var views_cleared = AnalyticalViewsDataBase.Clear(_Doc);
            transaction.Commit();

            // Panel statistics and progress are reset only when the view database reports that
            // views were removed; otherwise the displayed info is left as it was.
            if (views_cleared)
            {

                m_CurrentArguments = null;

                ManagePanelCalculateInfo info = this.m_Parent.CalculationInfo;
                info.SceneClear();
                info.TimeClear();
                info.ShellClear();
                info.ModelClear();

                m_Parent.SetProgressValueFromOutside(0);
            }
        }

        public void ExportBimML(UIApplication _UIApp)
        {
            // Receives the path returned by ViewHandler.Handle; it stays null when the user
            // cancels the folder dialog.
            string _XMLPath = null;

            Document document = _UIApp.ActiveUIDocument.Document;
            // Only null-reference and Revit argument exceptions are caught here; any other
            // exception propagates to Execute, which shows its message.
            try
            {
                if (document.IsFamilyDocument)
                {
                    System.Windows.Forms.MessageBox.Show("Активный документ является документом семейства. Экспорт недоступен.", "ОРИОН:БимДамп-Экспорт");
                    return;
                }

                ViewHandler _ViewHandler = null;

                // An invalid parent view id means the active view is not registered as an
                // analytical view, so export stops with a message before any folder is requested.
                if (AnalyticalViewEntityManager.GetParentViewId(document.ActiveView) == ElementId.InvalidElementId)
                {
                    MessageBoxUtils.ShowMessageBox("Активный вид не является светотехнической моделью.");
                    return;
                }

                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _ViewHandler = new ViewHandler(document, document.ActiveView);
                    _ViewHandler.SetOutputFolder(folderBrowserDialog.SelectedPath);
                    _XMLPath = _ViewHandler.Handle(true, String.Empty);
                }
            }
            catch (NullReferenceException _EX)
            {
                System.Windows.Forms.MessageBox.Show(_EX.Message);
            }

            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Colours reflection surfaces by their diffuse-reflection parameter. The scale from
        /// Dictionary.LoadDiffuseScale maps threshold values to a colour and an alpha value, and
        /// one material is prepared per threshold. Each surface's faces are then painted with the
        /// material of the threshold band its value falls in. Nothing changes when there are no
        /// analytical objects or the scale is empty.
        /// </summary>
        private void DiffuseReflection(Document document)
        {
            FilteredElementCollector collector;

            Dictionary<ElementId, DirectShape> _Objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(document);
            if (_Objects == null)
            {
                return;
            }

            Dictionary<double, Tuple<Color, int>> _DiffuseScale = Dictionary.LoadDiffuseScale();
            if (_DiffuseScale.Count == 0)
            {
                return;
            }

            // Existing materials are indexed by name, so a scale entry whose material already
            // exists is reused and recoloured rather than created again.
            Dictionary<string, Material> _SharedMaterials = new Dictionary<string, Material>();
            collector = new FilteredElementCollector(document);
            foreach (Element element in collector.OfClass(typeof(Material)).ToElements())
            {
                Material _SharedMaterial = (Material)element;
                _SharedMaterials.Add(_SharedMaterial.Name, _SharedMaterial);
            }

            Dictionary<double, Material> _Materials = new Dictionary<double, Material>();

            // Materials are created and committed in their own transaction before painting starts,
            // so they remain in the document even if the painting transaction fails.
            Transaction _MatCreate = new Transaction(document, "ALVIRIA:Materials creation");
            _MatCreate.Start();
            foreach (KeyValuePair<double, Tuple<Color, int>> _Pair in _DiffuseScale)
            {
                // The threshold key is embedded in the name, e.g. key 0.3 yields
                // Alviria.Abstract.Diffuse.0.3 when the current culture uses a dot as decimal
                // separator.
                string _MatName = string.Format("Alviria.Abstract.Diffuse.{0}", _Pair.Key);
                Material _Material = null;
                if (_SharedMaterials.ContainsKey(_MatName))
                {
                    _Material = _SharedMaterials[_MatName];
                }
                else
                {
                    ElementId _SharedMaterialId = Material.Create(document, _MatName);
                    _Material = (Material)document.GetElement(_SharedMaterialId);
                }

                _Material.Color = _Pair.Value.Item1;
                // Treats the second tuple item as 0–255 and converts it to Revit's 0–100
                // transparency with integer division, e.g. 128 gives 12800 / 255 = 50 and 255
                // gives 100.
                _Material.Transparency = (_Pair.Value.Item2 * 100) / 255;

                _Materials.Add(_Pair.Key, _Material);
            }
            _MatCreate.Commit();

            Transaction _Transaction = new Transaction(document, "ALVIRIA:Diffuse reflection coloring");
            _Transaction.Start();
            foreach (KeyValuePair<ElementId, DirectShape> _Pair in _Objects)
            {
                DirectShape _Entity = _Pair.Value;
                int _Type = AnalyticalObjectEntityManager.GetObjectType(_Entity);
                if (_Type != ObjectType_ReflectionSurface)
                {
                    continue;
                }

                Parameter _DiffuseParameter = _Entity.LookupParameter(Constants.Parameter_DiffuseReflection);
                if (_DiffuseParameter == null)
                {
                    continue;
                }

                double _DiffuseReflectionValue = _DiffuseParameter.AsDouble();
                Material _DiffuseMaterial = null;

                // Walks the thresholds in dictionary enumeration order, keeping the last one not
                // greater than the value and stopping at the first that exceeds it; with ascending
                // keys 0, 0.2 and 0.5, a value of 0.3 gets the 0.2 material and a value below 0
                // gets none.
                foreach (KeyValuePair<double, Material> _Key in _Materials)
                {
                    if (_Key.Key <= _DiffuseReflectionValue)
                    {
                        _DiffuseMaterial = _Key.Value;
                    }
                    else
                    {
                        break;
                    }
                }
                // Surfaces whose value lies below the first threshold are left unpainted.
                if (_DiffuseMaterial == null)
                {
                    continue;
                }

                Options _Options = new Options();
                GeometryElement _Geometry = _Entity.get_Geometry(_Options);
                if (_Geometry == null)
                {
                    continue;
                }

                // Paints every face reachable in the shape's geometry, including faces inside
                // nested geometry instances.
                ApplyMaterialToGeometry(document, _Entity, _Geometry, _DiffuseMaterial);
            }
            _Transaction.Commit();
        }
        /// <summary>
        /// Same procedure as DiffuseReflection, driven by the direct-reflection parameter and the
        /// scale from LoadDirectScale.
        /// </summary>
        private void DirectReflection(Document document)
        {
            FilteredElementCollector collector;

            Dictionary<ElementId, DirectShape> _Objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(document);
            if (_Objects == null)
            {
                return;
            }

            Dictionary<double, Tuple<Color, int>> _DirectScale = Dictionary.LoadDirectScale();
            if (_DirectScale.Count == 0)
            {
                return;
            }

            Dictionary<string, Material> _SharedMaterials = new Dictionary<string, Material>();
            collector = new FilteredElementCollector(document);
            foreach (Element element in collector.OfClass(typeof(Material)).ToElements())
            {
                Material _SharedMaterial = (Material)element;
                _SharedMaterials.Add(_SharedMaterial.Name, _SharedMaterial);
            }

            Dictionary<double, Material> _Materials = new Dictionary<double, Material>();

            Transaction _MatCreate = new Transaction(document, "ALVIRIA:Materials creation");
            _MatCreate.Start();
            foreach (KeyValuePair<double, Tuple<Color, int>> _Pair in _DirectScale)
            {
                // The Direct prefix keeps these materials separate from the Diffuse set, even when
                // both scales contain identical threshold keys.
                string _MatName = string.Format("Alviria.Abstract.Direct.{0}", _Pair.Key);
                Material _Material = null;
                if (_SharedMaterials.ContainsKey(_MatName))
                {
                    _Material = _SharedMaterials[_MatName];
                }
                else
                {
                    ElementId _SharedMaterialId = Material.Create(document, _MatName);
                    _Material = (Material)document.GetElement(_SharedMaterialId);
                }

                _Material.Color = _Pair.Value.Item1;
                _Material.Transparency = (_Pair.Value.Item2 * 100) / 255;

                _Materials.Add(_Pair.Key, _Material);
            }
            _MatCreate.Commit();

            Transaction _Transaction = new Transaction(document, "ALVIRIA:Direct reflection coloring");
            _Transaction.Start();
            foreach (KeyValuePair<ElementId, DirectShape> _Pair in _Objects)
            {
                DirectShape _Entity = _Pair.Value;

                int _Type = AnalyticalObjectEntityManager.GetObjectType(_Entity);
                if (_Type != ObjectType_ReflectionSurface)
                {
                    continue;
                }

                Parameter _DirectParameter = _Entity.LookupParameter(Constants.Parameter_DirectReflection);
                if (_DirectParameter == null)
                {
                    continue;
                }

                double _DirectReflectionValue = _DirectParameter.AsDouble();
                Material _DirectMaterial = null;

                // Same threshold search as in DiffuseReflection: the last key not above the value
                // wins, and a value below every key leaves the surface unpainted.
                foreach (KeyValuePair<double, Material> _Key in _Materials)
                {
                    if (_Key.Key <= _DirectReflectionValue)
                    {
                        _DirectMaterial = _Key.Value;
                    }
                    else
                    {
                        break;
                    }
                }

                if (_DirectMaterial == null)
                {
                    continue;
                }

                Options _Options = new Options();
                GeometryElement _Geometry = _Entity.get_Geometry(_Options);
                if (_Geometry == null)
                {
                    continue;
                }

                ApplyMaterialToGeometry(document, _Entity, _Geometry, _DirectMaterial);
            }
            _Transaction.Commit();
        }

        /// <summary>
        /// Exports only when the active view's exact runtime type is View3D; any other view returns
        /// without a message.
        /// </summary>
        private void ExportIFC(Document document)
        {
            if (document.ActiveView.GetType() != typeof(View3D)) return;

            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string _SavePath = folderBrowserDialog.SelectedPath;

                View3D _ActiveView = (View3D)document.ActiveView;

                IfcUtils.Export(document, _ActiveView, _SavePath);
            }
        }
        /// <summary>
        /// Loads a mapping dictionary from a user-chosen file; a false return from Dictionary.Read
        /// shows the load-error message, and cancelling the dialog does nothing.
        /// </summary>
        private void DictionaryImport(Document document)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!Dictionary.Read(openFileDialog.FileName))
                {
                    MessageBoxUtils.ShowMessageBox(Constants.Message_MappingDictLoadError);
                }
            }
        }
        /// <summary>
        /// Lets the user edit the current dictionary text, then reloads it by writing the edit to a
        /// temporary file, because Dictionary.Read takes a path; the file is deleted after reading.
        /// Any exception here is shown as a message instead of reaching Execute.
        /// </summary>
        private void DictionaryEdit(Document document)
        {
            try
            {
                TextEditDialog _TextEdit = new TextEditDialog(Dictionary.Content);
                if (_TextEdit.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string _Path = Path.GetTempFileName();
                    File.WriteAllText(_Path, _TextEdit.GetContent());
                    if (!Dictionary.Read(_Path))
                        MessageBoxUtils.ShowMessageBox(Constants.Message_MappingDictLoadError);
                    File.Delete(_Path);
                }
            }
            catch (Exception e)
            {
                MessageBoxUtils.ShowMessageBox(e.Message);
            }
        }

        /// <summary>
        /// Builds an analytical view from all rooms or spaces, windows, doors and stairs of the
        /// document, with OpenShellAsSolid false and no external-shell objects; otherwise it
        /// follows the same steps as BuildTopology.
        /// </summary>
        private void TopologyCalculation(UIApplication uiApplication)
        {
            Document _Document = uiApplication.ActiveUIDocument.Document;

            LightingModelTopologyCreator _TopoCreator = new LightingModelTopologyCreator(_Document);


            _TopoCreator.OpenShellAsSolid = false;


            // The collector is not scoped to a view, so every SpatialElement instance in the
            // document is collected, not only those visible in the active view.
            List<SpatialElement> _Rooms = new List<SpatialElement>();
            var _RoomCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _RoomCollector.OfClass(typeof(SpatialElement)).WhereElementIsNotElementType().ToElements())
            {
                SpatialElement _Room = (SpatialElement)_Element;
                _Rooms.Add(_Room);
            }

            List<FamilyInstance> _Windows = new List<FamilyInstance>();
            var _WindowCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _WindowCollector.OfCategory(BuiltInCategory.OST_Windows).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType().ToElements())
            {
                FamilyInstance _Window = (FamilyInstance)_Element;
                _Windows.Add(_Window);
            }

            List<FamilyInstance> _Doors = new List<FamilyInstance>();
            var _DoorCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _DoorCollector.OfCategory(BuiltInCategory.OST_Doors).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType().ToElements())
            {
                FamilyInstance _Door = (FamilyInstance)_Element;
                _Doors.Add(_Door);
            }

            List<Stairs> _Stairs = new List<Stairs>();
            var _StairCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _StairCollector.OfCategory(BuiltInCategory.OST_Stairs).OfClass(typeof(Stairs)).WhereElementIsNotElementType().ToElements())
            {
                Stairs _Stair = (Stairs)_Element;
                _Stairs.Add(_Stair);
            }

            _TopoCreator.SetRooms(_Rooms);
            _TopoCreator.SetWindows(_Windows);
            _TopoCreator.SetDoors(_Doors);
            _TopoCreator.SetStairs(_Stairs);

            // The view is created from the active view under the localized model prefix; a null
            // result means creation failed, and nothing is counted or activated.
            string _ModelName = Localizer.LOC("lm_analytical_model_prefix");
            View _NewSchemaView = _TopoCreator.Create(_Document.ActiveView, _ModelName);
            if (_NewSchemaView == null)
            {
                MessageBoxUtils.ShowMessageBox(string.Format("Не удалось создать аналитический вид {0}", _ModelName));
                return;
            }

            // Counts rooms, doors and windows over all analytical objects stored in the document,
            // not only those of the new view, and adds them onto the existing CalculationInfo
            // counts without resetting them first.
            Dictionary<ElementId, DirectShape> _Objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(_Document);
            if (_Objects != null)
            {
                foreach (KeyValuePair<ElementId, DirectShape> _Pair in _Objects)
                {
                    int _ObjType = AnalyticalObjectEntityManager.GetObjectType(_Pair.Value);

                    switch (_ObjType)
                    {
                        case ObjectType_Space:
                            this.Parent.CalculationInfo.ModelRoomCount++;
                            break;
                        case ObjectType_Door:
                            this.Parent.CalculationInfo.ModelDoorCount++;
                            break;
                        case ObjectType_Window:
                            this.Parent.CalculationInfo.ModelWindowCount++;
                            break;
                    }
                }
            }

            AnalyticalViewManager.ActivateView(uiApplication, _NewSchemaView);
        }
        /// <summary>
        /// Builds an analytical view from the traced external shell alone: no rooms, openings or
        /// stairs are passed, and if no calculator exists the creator runs without shell objects.
        /// RayTrace requests this step when tracing was started by the Calculation request.
        /// </summary>
        private void BuildExternalShell(UIApplication uiApplication)
        {
            Document _Document = uiApplication.ActiveUIDocument.Document;

            LightingModelTopologyCreator _TopoCreator = new LightingModelTopologyCreator(_Document);


            _TopoCreator.OpenShellAsSolid = true;


            if (m_ShellCalculator != null)
            {
                // GetExternalShell maps each shell element id to its set of references, which the
                // topology creator receives unchanged.
                Dictionary<ElementId, HashSet<Reference>> _ObjectsSet = m_ShellCalculator.GetExternalShell();
                _TopoCreator.SetExternalShellObjects(_ObjectsSet);
            }

            string _ModelName = Localizer.LOC("lm_analytical_model_prefix");
            View _NewSchemaView = _TopoCreator.Create(_Document.ActiveView, _ModelName);
            if (_NewSchemaView == null)
            {
                MessageBoxUtils.ShowMessageBox(string.Format("Не удалось создать аналитический вид {0}", _ModelName));
                return;
            }

            Dictionary<ElementId, DirectShape> _Objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(_Document);
            if (_Objects != null)
            {
                foreach (KeyValuePair<ElementId, DirectShape> _Pair in _Objects)
                {
                    int _ObjType = AnalyticalObjectEntityManager.GetObjectType(_Pair.Value);

                    switch (_ObjType)
                    {
                        case ObjectType_Space:
                            this.Parent.CalculationInfo.ModelRoomCount++;
                            break;
                        case ObjectType_Door:
                            this.Parent.CalculationInfo.ModelDoorCount++;
                            break;
                        case ObjectType_Window:
                            this.Parent.CalculationInfo.ModelWindowCount++;
                            break;
                    }
                }
            }

            AnalyticalViewManager.ActivateView(uiApplication, _NewSchemaView);
        }
        /// <summary>
        /// Handles both TopologyCalculation and TopologyFinalCalculation. It builds the analytical
        /// view from every room, window, door and stair with OpenShellAsSolid true, but without
        /// external-shell objects.
        /// </summary>
        private void BuildTopology(UIApplication uiApplication)
        {
            Document _Document = uiApplication.ActiveUIDocument.Document;

            LightingModelTopologyCreator _TopoCreator = new LightingModelTopologyCreator(_Document);


            _TopoCreator.OpenShellAsSolid = true;


            List<SpatialElement> _Rooms = new List<SpatialElement>();
            var _RoomCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _RoomCollector.OfClass(typeof(SpatialElement)).WhereElementIsNotElementType().ToElements())
            {
                SpatialElement _Room = (SpatialElement)_Element;
                _Rooms.Add(_Room);
            }

            List<FamilyInstance> _Windows = new List<FamilyInstance>();
            var _WindowCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _WindowCollector.OfCategory(BuiltInCategory.OST_Windows).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType().ToElements())
            {
                FamilyInstance _Window = (FamilyInstance)_Element;
                _Windows.Add(_Window);
            }

            List<FamilyInstance> _Doors = new List<FamilyInstance>();
            var _DoorCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _DoorCollector.OfCategory(BuiltInCategory.OST_Doors).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType().ToElements())
            {
                FamilyInstance _Door = (FamilyInstance)_Element;
                _Doors.Add(_Door);
            }

            List<Stairs> _Stairs = new List<Stairs>();
            var _StairCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _StairCollector.OfCategory(BuiltInCategory.OST_Stairs).OfClass(typeof(Stairs)).WhereElementIsNotElementType().ToElements())
            {
                Stairs _Stair = (Stairs)_Element;
                _Stairs.Add(_Stair);
            }

            _TopoCreator.SetRooms(_Rooms);
            _TopoCreator.SetWindows(_Windows);
            _TopoCreator.SetDoors(_Doors);
            _TopoCreator.SetStairs(_Stairs);

            string _ModelName = Localizer.LOC("lm_analytical_model_prefix");
            View _NewSchemaView = _TopoCreator.Create(_Document.ActiveView, _ModelName);
            if (_NewSchemaView == null)
            {
                MessageBoxUtils.ShowMessageBox(string.Format("Не удалось создать аналитический вид {0}", _ModelName));
                return;
            }

            Dictionary<ElementId, DirectShape> _Objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(_Document);
            if (_Objects != null)
            {
                foreach (KeyValuePair<ElementId, DirectShape> _Pair in _Objects)
                {
                    int _ObjType = AnalyticalObjectEntityManager.GetObjectType(_Pair.Value);

                    switch (_ObjType)
                    {
                        case ObjectType_Space:
                            this.Parent.CalculationInfo.ModelRoomCount++;
                            break;
                        case ObjectType_Door:
                            this.Parent.CalculationInfo.ModelDoorCount++;
                            break;
                        case ObjectType_Window:
                            this.Parent.CalculationInfo.ModelWindowCount++;
                            break;
                    }
                }
            }

            AnalyticalViewManager.ActivateView(uiApplication, _NewSchemaView);
        }
        /// <summary>
        /// Full model build, reached through ModelCalculation after a CalculationClear trace. It
        /// combines the traced external shell with all rooms, windows, doors and stairs, reading
        /// the shell from the current m_ShellCalculator that RayTrace has driven to completion
        /// before requesting this step.
        /// </summary>
        private void Build(UIApplication uiApplication)
        {
            Document _Document = uiApplication.ActiveUIDocument.Document;

            LightingModelTopologyCreator _TopoCreator = new LightingModelTopologyCreator(_Document);


            _TopoCreator.OpenShellAsSolid = true;


            List<SpatialElement> _Rooms = new List<SpatialElement>();
            var _RoomCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _RoomCollector.OfClass(typeof(SpatialElement)).WhereElementIsNotElementType().ToElements())
            {
                SpatialElement _Room = (SpatialElement)_Element;
                _Rooms.Add(_Room);
            }

            List<FamilyInstance> _Windows = new List<FamilyInstance>();
            var _WindowCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _WindowCollector.OfCategory(BuiltInCategory.OST_Windows).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType().ToElements())
            {
                FamilyInstance _Window = (FamilyInstance)_Element;
                _Windows.Add(_Window);
            }

            List<FamilyInstance> _Doors = new List<FamilyInstance>();
            var _DoorCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _DoorCollector.OfCategory(BuiltInCategory.OST_Doors).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType().ToElements())
            {
                FamilyInstance _Door = (FamilyInstance)_Element;
                _Doors.Add(_Door);
            }

            List<Stairs> _Stairs = new List<Stairs>();
            var _StairCollector = new FilteredElementCollector(_Document);
            foreach (Element _Element in _StairCollector.OfCategory(BuiltInCategory.OST_Stairs).OfClass(typeof(Stairs)).WhereElementIsNotElementType().ToElements())
            {
                Stairs _Stair = (Stairs)_Element;
                _Stairs.Add(_Stair);
            }

            // Without a calculator the build proceeds with rooms, openings and stairs only.
            if (m_ShellCalculator != null) {
                Dictionary<ElementId, HashSet<Reference>> _ObjectsSet = m_ShellCalculator.GetExternalShell();
                _TopoCreator.SetExternalShellObjects(_ObjectsSet);
            }

            _TopoCreator.SetRooms(_Rooms);
            _TopoCreator.SetWindows(_Windows);
            _TopoCreator.SetDoors(_Doors);
            _TopoCreator.SetStairs(_Stairs);

            string _ModelName = Localizer.LOC("lm_analytical_model_prefix");
            View _NewSchemaView = _TopoCreator.Create(_Document.ActiveView, _ModelName);
            if (_NewSchemaView == null)
            {
                MessageBoxUtils.ShowMessageBox(string.Format("Не удалось создать аналитический вид {0}", _ModelName));
                return;
            }

            Dictionary<ElementId, DirectShape> _Objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(_Document);
            if (_Objects != null)
            {
                foreach (KeyValuePair<ElementId, DirectShape> _Pair in _Objects)
                {
                    int _ObjType = AnalyticalObjectEntityManager.GetObjectType(_Pair.Value);

                    switch (_ObjType)
                    {
                        case ObjectType_Space:
                            this.Parent.CalculationInfo.ModelRoomCount++;
                            break;
                        case ObjectType_Door:
                            this.Parent.CalculationInfo.ModelDoorCount++;
                            break;
                        case ObjectType_Window:
                            this.Parent.CalculationInfo.ModelWindowCount++;
                            break;
                    }
                }
            }

            AnalyticalViewManager.ActivateView(uiApplication, _NewSchemaView);
        }
        /// <summary>
        /// Resets the shell count and measured time and configures the static ray-trace settings
        /// from the panel. It then prepares a new calculator on the active view and, if preparation
        /// succeeds, hands the work to a background RayTrace thread, so Execute returns at once.
        /// The flag chooses what RayTrace requests at the end: true leads to ModelCalculation
        /// (Build), false to BuildExternalShell.
        /// </summary>
        private void Calculation(UIApplication uiApplication, bool full)
        {
            Document _Document = uiApplication.ActiveUIDocument.Document;

            m_Parent.CalculationInfo.ShellObjectCount = 0;
            m_Parent.CalculationInfo.ActualTimeMS = 0;


            // Step, RaysCount and DrawRays are static, so they apply to every
            // ExternalShellCalculator, including the one constructed next.
            ExternalShellCalculator.Step = m_Parent.GetStep();
            ExternalShellCalculator.RaysCount = m_Parent.GetRaysCount();
            ExternalShellCalculator.DrawRays = false;

            m_ShellCalculator = new ExternalShellCalculator(_Document);

            // Windows, doors and stairs are excluded from tracing; Build supplies them to the
            // topology creator separately.
            m_ShellCalculator.ExcludeCategory(BuiltInCategory.OST_Windows);
            m_ShellCalculator.ExcludeCategory(BuiltInCategory.OST_Doors);
            m_ShellCalculator.ExcludeCategory(BuiltInCategory.OST_Stairs);

            // If Prepare fails, no thread starts and nothing is reported, but the new calculator
            // still replaces the previous one in m_ShellCalculator.
            if (m_ShellCalculator.Prepare(_Document.ActiveView))
            {
                m_ShellCalculator.Split(100);

                // The thread argument is an object[] whose first element is the flag, matching the
                // unpacking in RayTrace.
                Thread _RayTraceThread = new Thread(this.RayTrace);
                _RayTraceThread.Start(new object[] { full });
            }
        }
        /// <summary>
        /// Colours each space object in the active view by whether its source element's name maps
        /// to a code in the dictionary. Valid codes get Dictionary.ColorValid and missing or blank
        /// codes get ColorInvalid, both at 50% surface transparency with black lines.
        /// </summary>
        private void ApplyDictionary(UIApplication uiApplication)
        {
            Document document = uiApplication.ActiveUIDocument.Document;

            Dictionary<ElementId, DirectShape> _Objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(document);
            if (_Objects == null)
            {
                return;
            }

            Transaction _Transaction = new Transaction(document, "ALVIRIA:Mapping");
            _Transaction.Start();

            // The first solid fill pattern found is used for all four pattern slots; if none
            // exists the id stays InvalidElementId.
            ElementId _SolidFillId = ElementId.InvalidElementId;
            FilteredElementCollector collector = new FilteredElementCollector(document);
            foreach (Element element in collector.OfClass(typeof(FillPatternElement)).ToElements())
            {
                FillPatternElement fillPatternElement = (FillPatternElement)element;
                if (fillPatternElement.GetFillPattern().IsSolidFill)
                {
                    _SolidFillId = element.Id;
                    break;
                }
            }

            foreach (KeyValuePair<ElementId, DirectShape> _Pair in _Objects)
            {
                DirectShape _Entity = _Pair.Value;

                int _Type = AnalyticalObjectEntityManager.GetObjectType(_Entity);
                if (_Type != ObjectType_Space)
                {
                    continue;
                }

                string _GisName = String.Empty;

                // An object whose parent element no longer exists keeps an empty code and is
                // painted with the invalid colour.
                ElementId _ParentId = AnalyticalObjectEntityManager.GetParent(_Entity);
                Element _Parent = document.GetElement(_ParentId);
                if (_Parent != null)
                {
                    _GisName = Dictionary.GetCode(_Parent.Name);
                }

                Color _Black = new Color(0, 0, 0);
                Color _Color = Dictionary.ColorValid;

                // Whitespace-only codes count as invalid, the same as null or empty ones.
                if (String.IsNullOrEmpty(_GisName) || String.IsNullOrWhiteSpace(_GisName))
                {
                    _Color = Dictionary.ColorInvalid;
                }

                OverrideGraphicSettings _Override = new OverrideGraphicSettings();

                _Override.SetSurfaceBackgroundPatternId(_SolidFillId);
                _Override.SetSurfaceForegroundPatternId(_SolidFillId);
                _Override.SetCutBackgroundPatternId(_SolidFillId);
                _Override.SetCutForegroundPatternId(_SolidFillId);

                _Override.SetSurfaceTransparency(50);

                _Override.SetSurfaceForegroundPatternColor(_Color);
                _Override.SetSurfaceBackgroundPatternColor(_Color);

                _Override.SetProjectionLineColor(_Black);
                _Override.SetCutLineColor(_Black);
                _Override.SetCutLineWeight(1);

                // Overrides apply to the active view only, so the same objects in other views keep
                // their graphics.
                document.ActiveView.SetElementOverrides(_Entity.Id, _Override);
            }

            _Transaction.Commit();
        }

        /// <summary>
        /// Formal check of the reflection surfaces that target the active view: for each with both
        /// reflection parameters, direct plus diffuse must lie within 0 to 1, e.g. 0.6 + 0.5 = 1.1
        /// fails. The first failure shows the failure message and stops. Surfaces missing either
        /// parameter are skipped, so success is reported even when none were checked, while a null
        /// object set is reported as a failure.
        /// </summary>
        private void ModelCheck(UIApplication uiApplication)
        {
            Document _Document = uiApplication.ActiveUIDocument.Document;

            Dictionary<ElementId, DirectShape> _Objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(_Document);

            if (_Objects == null)
            {
                MessageBoxUtils.ShowMessageBox(Constants.Message_ModelFormalCheckFailed);
                return;
            }

            foreach (KeyValuePair<ElementId, DirectShape> _Pair in _Objects)
            {
                DirectShape _Entity = _Pair.Value;
                ElementId _TargetView = AnalyticalObjectEntityManager.GetTargetView(_Entity);

                if (_Document.ActiveView.Id != _TargetView)
                {
                    continue;
                }
                if (AnalyticalObjectEntityManager.GetObjectType(_Entity) != ObjectType_ReflectionSurface)
                {
                    continue;
                }

                Parameter _DiffuseParameter = _Entity.LookupParameter(Constants.Parameter_DiffuseReflection);
                Parameter _DirectParameter = _Entity.LookupParameter(Constants.Parameter_DirectReflection);

                if (_DiffuseParameter == null || _DirectParameter == null)
                {
                    continue;
                }

                double _DiffuseReflectionValue = _DiffuseParameter.AsDouble();
                double _Sum = _DirectParameter.AsDouble() + _DiffuseReflectionValue;

                if (_Sum > 1.0 || _Sum < 0.0)
                {
                    MessageBoxUtils.ShowMessageBox(Constants.Message_ModelFormalCheckFailed);
                    return;
                }
            }

            MessageBoxUtils.ShowMessageBox(Constants.Message_ModelFormalCheckSucceed);
        }

        /// <summary>
        /// Estimates the trace workload without running it. It creates a fresh calculator with the
        /// panel's step and ray count, prepares it on the active view, and copies the scene object,
        /// face and ray counts and the expected time into CalculationInfo. If preparation fails
        /// nothing is copied here, though Execute still refreshes the panel.
        /// </summary>
        private void ComputeInfo(UIApplication uiApplication)
        {
            Document _Document = uiApplication.ActiveUIDocument.Document;

            ExternalShellCalculator.Step = m_Parent.GetStep();
            ExternalShellCalculator.RaysCount = m_Parent.GetRaysCount();
            m_ShellCalculator = new ExternalShellCalculator(_Document);

            if (m_ShellCalculator.Prepare(_Document.ActiveView))
            {
                m_Parent.CalculationInfo.SceneObjectCount = m_ShellCalculator.GetSceneElementsCount();
                m_Parent.CalculationInfo.SceneFaceCount = m_ShellCalculator.GetSceneFacesCount();
                m_Parent.CalculationInfo.SceneRayCount = m_ShellCalculator.GetSceneRaysCount();
                m_Parent.CalculationInfo.ExpectedTime = m_ShellCalculator.GetRayTraceDoneExpectedTime();

                m_Parent.UpdateCalculationInfo();
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Worker-thread loop that drives tracing one bundle at a time without calling the Revit
        /// API itself. Each pass asks the panel for RayTraceNext, which Execute routes to
        /// ProceedBundle, then publishes m_Progress and adds the pass's wall-clock time to
        /// ActualTimeMS. Panel buttons stay blocked for the whole loop.
        /// </summary>
        private void RayTrace(object args)
        {
            if (m_ShellCalculator == null)
            {
                return;
            }

            // args must be the object[] built in Calculation; the casts throw for any other shape.
            bool _RunModelCalculation = (bool)((object[])args)[0];

            m_Parent.BlockButtonsFromOutside(true);

            m_Progress = 0;

            // Cleared before the loop, so the loop keeps running until ProceedBundle reports
            // completion.
            m_RayTraceIsDone = false;
            m_Parent.SetProgressValueFromOutside(0);
            while (!m_RayTraceIsDone)
            {
                Stopwatch stopwatch = Stopwatch.StartNew();

                // m_RayTrace2IsDone is reset before each request; if the bundle has not been
                // processed yet, the worker pauses 10 ms once before publishing progress and
                // timing the pass.
                m_RayTrace2IsDone = false;
                m_Parent.MakeRequest(RequestId.RayTraceNext);
                if (!m_RayTrace2IsDone)
                {
                    Thread.Sleep(10);
                }

                m_Parent.SetProgressValueFromOutside(m_Progress);

                stopwatch.Stop();

                m_Parent.CalculationInfo.ActualTimeMS += (int)stopwatch.ElapsedMilliseconds;
            }
            // Progress is forced to 100 at the end, whatever total the accumulated steps reached.
            m_Parent.SetProgressValueFromOutside(100);

            m_Parent.BlockButtonsFromOutside(false);

            // The follow-up depends on the flag from Calculation: CalculationClear passes true and
            // leads to Build, while Calculation passes false and leads to BuildExternalShell.
            if (_RunModelCalculation)
            {
                m_Parent.MakeRequest(RequestId.ModelCalculation);
            }
            else
            {
                m_Parent.MakeRequest(RequestId.BuildExternalShell);
            }
        }
        /// <summary>
        /// Runs one bundle of the trace on Revit's side; Next() returning false ends the RayTrace
        /// loop. On completion it records how close the actual and expected times were as min/max ×
        /// 100, e.g. actual 80 and expected 100 give 80, along with the number of shell elements
        /// found. m_ShellCalculator must be set, which RayTrace checks before requesting this step.
        /// </summary>
        private void ProceedBundle()
        {
            m_RayTrace2IsDone = false;

            m_RayTraceIsDone = !m_ShellCalculator.Next();
            m_RayTrace2IsDone = true;

            m_Progress += m_ShellCalculator.GetProgressStep();

            if (m_RayTraceIsDone)
            {
                // Both times must be positive, which avoids division by zero; otherwise the
                // percentage is not written.
                if (((m_Parent.CalculationInfo.ActualTime > 0) && (m_Parent.CalculationInfo.ExpectedTime > 0)))
                {
                    m_Parent.CalculationInfo.TimePercentageDifference = (int)((Math.Min(m_Parent.CalculationInfo.ActualTime, m_Parent.CalculationInfo.ExpectedTime) / (double)(Math.Max(m_Parent.CalculationInfo.ActualTime, m_Parent.CalculationInfo.ExpectedTime))) * 100);
                }

                m_Parent.CalculationInfo.ShellObjectCount = m_ShellCalculator.GetExternalShell().Count;
            }

            m_Parent.UpdateCalculationInfo();
        }

        /// <summary>
        /// Fetches the element's geometry with default options and paints it; elements without
        /// geometry are skipped.
        /// </summary>
        private void ApplyMaterial(Document document, Element element, Material material)
        {
            Options _Options = new Options();
            GeometryElement _Geometry = element.get_Geometry(_Options);
            if (_Geometry == null)
            {
                return;
            }

            ApplyMaterialToGeometry(document, element, _Geometry, material);
        }
        /// <summary>
        /// Recursively paints faces with the material: every face of a solid, bare faces directly,
        /// and the contents of geometry instances through recursion. element must be a DirectShape
        /// because of the cast on the first line. Faces that Paint rejects are skipped silently, so
        /// one bad face does not stop the rest.
        /// </summary>
        private void ApplyMaterialToGeometry(Document document, Element element, GeometryElement geometry, Material material)
        {
            AnalyticalObjectEntityManager.GetObjectType((DirectShape)element);

            foreach (GeometryObject _Object in geometry)
            {
                if (_Object.GetType() == typeof(Solid))
                {
                    foreach (Face _Face in ((Solid)_Object).Faces)
                    {
                        try
                        {
                            document.Paint(element.Id, _Face, material.Id);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }
                else if (_Object.GetType() == typeof(Face) || _Object.GetType().BaseType == typeof(Face))
                {
                    // Reached for Face itself or a type deriving directly from it, such as
                    // PlanarFace; deeper subclasses fall through unpainted.
                    try
                    {
                        document.Paint(element.Id, (Face)_Object, material.Id);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                else if (_Object.GetType() == typeof(GeometryInstance))
                {
                    // GetInstanceGeometry returns the instance's geometry in model coordinates,
                    // which is then painted the same way.
                    ApplyMaterialToGeometry(document, element, ((GeometryInstance)_Object).GetInstanceGeometry(), material);
                    continue;
                }
            }
        }
        #endregion

        #region Services
        public virtual string GetName()
        {
            return m_Name;
        }
        /// <summary>
        /// Revit calls this on its API thread when the panel raises the external event;
        /// transactions may only be opened there, which is why background work routes back through
        /// here. One request is taken and handled per call, and unknown ids do nothing. Any
        /// exception is shown as a message, and CalculationInfo is refreshed on every path.
        /// </summary>
        public virtual void Execute(UIApplication uiapp)
        {
            UIDocument uiDoc = uiapp.ActiveUIDocument;
            Document _Document = uiDoc.Document;
            try
            {
                switch (this.m_Request.Take())
                {
                    // Calculation traces and then builds the external shell only; CalculationClear
                    // traces and then runs the full Build.
                    case RequestId.Calculation:
                        this.Calculation(uiapp, false);
                        break;
                    case RequestId.CalculationClear:
                        this.Calculation(uiapp, true);
                        break;
                    case RequestId.ModelClear:
                        this.Clear(_Document);
                        break;
                    case RequestId.ExportBimML:
                        this.ExportBimML(uiapp);
                        break;
                    case RequestId.Import:
                        MessageBoxUtils.ShowMessageBox("Импорт не реализован");
                        break;
                    // TopologyCalculation and TopologyFinalCalculation both go to BuildTopology.
                    case RequestId.TopologyCalculation:
                        this.BuildTopology(uiapp);
                        break;
                    case RequestId.CalculationInfo:
                        this.ComputeInfo(uiapp);
                        break;
                    // Sent repeatedly by the RayTrace worker; each call advances the trace by one
                    // bundle.
                    case RequestId.RayTraceNext:
                        this.ProceedBundle();
                        break;
                    case RequestId.ModelCheck:
                        this.ModelCheck(uiapp);
                        break;
                    case RequestId.DiffuseReflection:
                        this.DiffuseReflection(_Document);
                        break;
                    case RequestId.DirectReflection:
                        this.DirectReflection(_Document);
                        break;
                    case RequestId.ExportIFC:
                        this.ExportIFC(_Document);
                        break;
                    case RequestId.DictionaryImport:
                        this.DictionaryImport(_Document);
                        break;
                    case RequestId.DictionaryEdit:
                        this.DictionaryEdit(_Document);
                        break;
                    case RequestId.ApplyDictionary:
                        this.ApplyDictionary(uiapp);
                        break;
                    case RequestId.BuildExternalShell:
                        this.BuildExternalShell(uiapp);
                        break;
                    case RequestId.TopologyFinalCalculation:
                        this.BuildTopology(uiapp);
                        break;
                    case RequestId.ModelCalculation:
                        this.Build(uiapp);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception _Ex)
            {
                MessageBoxUtils.ShowMessageBox(_Ex.Message);
            }
            finally
            {
                // Runs even after a failure, so the panel always shows the latest counters.
                this.m_Parent.UpdateCalculationInfo();
            }

        }
        #endregion
    }
}
