/*
 * Registers a Revit external application that, at startup, loads localized UI strings and passes a
 * protection check. It then subscribes to document-open, view-activation and pane-visibility
 * events, builds a ribbon panel with two command buttons, registers two dockable panes and reads a
 * default mapping file from beside the assembly. All state lives in static fields filled during
 * OnStartup, so the static accessors and MakeRequest work only once startup has reached the
 * matching step. Each time a 3D view is activated, the properties pane is refreshed from that
 * view's analytical groups. It is then shown or hidden depending on whether the view has a parent
 * view and whether the user closed the pane earlier.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Reflection;
using System.IO;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;

using ZenveRix.LightingModel;
using ZenveRix.LightingModel.Commands;

using ZenveRix.LightingModel.Visualization;

namespace ZenveRix
{
    /// <summary>
    /// Revit entry point for the plugin. Manual transaction mode means Revit opens no transaction
    /// for this class, so any model change has to start its own transaction.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class Plugin_LightingModel : IExternalApplication
    {

        /// <summary>
        /// Static access to the UI application captured in OnStartup; it is null until OnStartup
        /// has run past the assignment below.
        /// </summary>
        public static UIControlledApplication ControlledApplication
        {
            get => m_ControlledApplication;
            private set => m_ControlledApplication = value;
        }


        #region IExternalApplication Members

        /// <summary>
        /// Startup runs in a fixed order: strings first, then the protection check, then event
        /// subscriptions, ribbon, managers, external event, panes and mapping file. Any exception
        /// escaping the try block makes Revit treat the add-in as failed to load.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {

            // Runs before anything else so the Constants strings used by the ribbon buttons, tab
            // name and messages are filled before BuildRibbonPanel reads them; if the language
            // file is missing, Constants keep their default values.
            Localization();

            // check protection    
            if (0 != SKP.Protection.Protect(1))
            {
                // The text here is hard-coded rather than taken from Constants, so it appears the
                // same whatever the localization outcome.
                Utils.MessageBoxUtils.ShowMessageBox("Ошибка активации. Плагин не был загружен.");

                // Returning Failed before the try block means no events, ribbon items or panes
                // have been registered yet, so nothing is left half set up.
                return Result.Failed;
            }

            try
            {
                // The static field has to be set before the next line, because the subscriptions
                // read it back through the ControlledApplication property.
                m_ControlledApplication = application;
                // Обработка событий
                ControlledApplication.ControlledApplication.DocumentOpened += OnDocumentOpened;
                // Needed so OnDockableFrameVisibilityChanged can tell when the user closes the
                // properties pane.
                ControlledApplication.DockableFrameVisibilityChanged += OnDockableFrameVisibilityChanged;

                // Создание панели
                BuildRibbonPanel(application);

                // These initializations run after the ribbon exists; an exception from any of
                // them, or from icon loading inside BuildRibbonPanel, lands in the catch below and
                // ends startup with Failed.
                AnalyticalViewManager.Initialize();
                AnalyticalObjectManager.Initialize();

                LAMSettings.Init();

                // The handler is created before the event because ExternalEvent.Create binds to
                // that instance; MakeRequest relies on both fields being set here.
                m_ExEventHandler = new ExternalEventHandler();
                m_ExEvent = ExternalEvent.Create(m_ExEventHandler);

                // Registration errors are caught and reported inside CreateDockablePane, so a
                // failed pane registration does not fail startup.
                CreateDockablePane();

                // The path is resolved against the assembly folder rather than the working
                // directory, so the file is found wherever Revit was started from; a read error
                // ends startup with Failed.
                LightingModel.Mapping.Dictionary.Read(Path.Combine(m_AssemblyDirectory, @"Mapping\default.txt"));
                    
            }
            catch (Exception)
            {
                // Every exception is turned into Failed without a message, so a startup problem
                // here is visible only through Revit's add-in failure handling.
                return Result.Failed;
            }

            return Result.Succeeded;
        }


        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        #endregion


        /// <summary>
        /// Stores the request in the handler's request object and raises the external event, after
        /// which Revit calls the handler from its API context when it is idle. Calling this before
        /// OnStartup has created the handler and event throws a NullReferenceException.
        /// </summary>
        public static void MakeRequest(RequestId request)
        {
            m_ExEventHandler.Request.Make(request);
            m_ExEvent.Raise();
        }

        /// <summary>
        /// Reuses an existing panel with the same name on the tab instead of creating a second one,
        /// and creates it only when no match is found.
        /// </summary>
        private RibbonPanel TryCreateRibbonPanel()
        {
            var ribbonPanels = m_ControlledApplication.GetRibbonPanels(Constants.RibbonTabName);
            foreach (RibbonPanel panel in ribbonPanels)
            {
                if (panel.Name == Constants.RibbonGroupNameMini)
                    return panel;
            }

            // Reached only when none of the tab's panels has the wanted name.
            return m_ControlledApplication.CreateRibbonPanel(Constants.RibbonTabName, Constants.RibbonGroupNameMini);
        }

        /// <summary>
        /// CreateRibbonTab throws ArgumentException both when the tab already exists and when the
        /// name is invalid. Only an empty name aborts; an existing tab is accepted, so the method
        /// returns true and its panels are reused.
        /// </summary>
        private bool TryCreateRibbonTab()
        {
            try
            {
                m_ControlledApplication.CreateRibbonTab(Constants.RibbonTabName);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                if (string.IsNullOrEmpty(Constants.RibbonTabName))
                {
                    Utils.MessageBoxUtils.ShowMessageBox(Constants.Message_RibbonTabNameEmpty);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one push button and adds it to m_RibbonPanel, so BuildRibbonPanel must have set
        /// that panel first. The internal button name is the class name, "PushButtonData" and the
        /// code, so each code must be different to keep names unique within the panel.
        /// </summary>
        private void AddButton(string code,
                               string title,
                               string tooltip,
                               string smallIconPath,
                               string largeIconPath,
                               string commandName,
                               string commandAvailName)
        {
            // The button runs commandName from this same assembly (m_AssemblyPath), and Revit
            // calls the class named by AvailabilityClassName to decide when the button is enabled.
            var pushButtonData = new PushButtonData(
                $"{typeof(Plugin_LightingModel).Name}.PushButtonData.{code}",
                title,
                m_AssemblyPath,
                commandName)
            {
                Image = GetIcon(Path.Combine(m_AssemblyDirectory, smallIconPath)),
                LargeImage = GetIcon(Path.Combine(m_AssemblyDirectory, largeIconPath)),
                AvailabilityClassName = commandAvailName,
                ToolTip = tooltip
            };

            // Both icon loads happen before this call; a missing icon file throws from GetIcon, so
            // the button is never added.
            m_RibbonPanel.AddItem(pushButtonData);
        }

        /// <summary>
        /// Adds two buttons, create and properties, each taking its command class, availability
        /// class, icons and code from its command type and its caption and tooltip from Constants.
        /// </summary>
        private void SetupButtons()
        {
            var commandAvailName = CreateCommandAvail.FullClassName;
            var commandName = CreateCommand.FullClassName;
            var largeIconPath = CreateCommand.LargeIconRelativePath;
            var smallIconPath = CreateCommand.SmallIconRelativePath;
            var tooltip = Constants.CreateButtonTooltip;
            var title = Constants.CreateButtonTitle;
            var code = CreateCommand.CodeMini;
            AddButton(code, title, tooltip, smallIconPath, largeIconPath, commandName, commandAvailName);

            commandAvailName = PropertiesCommandAvail.FullClassName;
            commandName = PropertiesCommand.FullClassName;
            largeIconPath = PropertiesCommand.LargeIconRelativePath;
            smallIconPath = PropertiesCommand.SmallIconRelativePath;
            tooltip = Constants.PropertiesButtonTooltip;
            title = Constants.PropertiesButtonTitle;
            code = PropertiesCommand.CodeMini;
            AddButton(code, title, tooltip, smallIconPath, largeIconPath, commandName, commandAvailName);
        }


        /// <summary>
        /// Stops quietly when the tab cannot be made or no panel is returned, so OnStartup goes on
        /// without buttons in those cases.
        /// </summary>
        private void BuildRibbonPanel(UIControlledApplication application)
        {
            if (!TryCreateRibbonTab())
                return;
            
            m_RibbonPanel = TryCreateRibbonPanel();
            if (m_RibbonPanel == null)
                return;

            SetupButtons();
        }

        /// <summary>
        /// Both panes are registered with Revit under their own ids; Revit needs dockable panes
        /// registered during startup, which is why OnStartup calls this.
        /// </summary>
        private void CreateDockablePane()
        {
            m_PropertiesDockablePane = new PropertiesDockablePane();
            // The name is set before registration because GetPaneName is read on the next lines as
            // the title passed to Revit.
            PropertiesDockablePane.SetPaneName(Constants.ApplicationName);
            m_DockableManagePanel = new LightningModelManagePanel();

            try
            {
                m_ControlledApplication.RegisterDockablePane(PropertiesDockablePane.GetPaneId(),
                    PropertiesDockablePane.GetPaneName(), m_PropertiesDockablePane);
                m_ControlledApplication.RegisterDockablePane(LightningModelManagePanel.GetPaneId(),
                    LightningModelManagePanel.GetPaneName(), m_DockableManagePanel);


                // Subscribed only after both registrations succeed, since OnViewActivated looks up
                // the properties pane by its id.
                m_ControlledApplication.ViewActivated += OnViewActivated;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException e)
            {
                // Shows Revit's message and carries on, leaving startup to succeed without the
                // view-activation handler.
                Utils.MessageBoxUtils.ShowMessageBox(e.Message);
            }
        }

        public static void RemoveViewFromVisibilityMap(Document _Doc, ElementId _ViewId)
        {
        }
        public static void SetPanelVisibleInView(Document _Doc, ElementId _ViewId, bool _IsVisible)
        {
        }
        public static bool IsPanelVisibleInView(Document _Doc, ElementId _ViewId)
        {
            return true;
        }


        /// <summary>
        /// Returns the manage panel created in CreateDockablePane, or null before that.
        /// </summary>
        public static LightningModelManagePanel GetLightningModelManagePanel()
        {
            return m_DockableManagePanel;
        }

        public static PropertiesDockablePane GetPropertiesDockablePane()
        {
            return m_PropertiesDockablePane;
        }

        /// <summary>
        /// Asks Revit for the registered pane with the manage panel's id, so this works only after
        /// CreateDockablePane has registered it.
        /// </summary>
        public static DockablePane GetDockablePane()
        {
            return m_ControlledApplication.GetDockablePane(LightningModelManagePanel.GetPaneId());
        }

        /// <summary>
        /// Считывает строки локализации из файла и сохраняет их в статик-классе Constants
        /// </summary>
        public static void Localization()
        {
            // read lang.text file
            if (!global::Localizer.Init())
            {
                // Only the language file check is done; on failure every Constants string keeps
                // its default value.
                Utils.MessageBoxUtils.ShowMessageBox("Не удалось найти файл lang.text. Используются строки по умолчанию.");
                return;
            }
            // init strings
            //INTERFACE STRINGS
            Constants.Alviria_UpperCase = global::Localizer.LOC("alviria_uc");
            Constants.Alviria_LowerCase = global::Localizer.LOC("alviria_lc");
            Constants.Alviria_Regular = global::Localizer.LOC("alviria_regular");

            // Each LOC call reads one key from the loaded language file and overwrites the
            // matching Constants field; the ribbon tab name read here is the one
            // TryCreateRibbonTab checks for emptiness.
            Constants.ApplicationName = global::Localizer.LOC("lm_application_name");
            Constants.RibbonTabName = global::Localizer.LOC("lm_ribbon_tab_title");
            Constants.RibbonGroupName = global::Localizer.LOC("lm_ribbon_group_title");
            Constants.CreateButtonTitle = global::Localizer.LOC("lm_ribbon_create_button_title");
            Constants.CreateButtonTooltip = global::Localizer.LOC("lm_ribbon_create_button_tooltip");
            Constants.UpdateButtonTitle = global::Localizer.LOC("lm_ribbon_update_button_title");
            Constants.UpdateButtonTooltip = global::Localizer.LOC("lm_ribbon_update_button_tooltip");
            Constants.ClearButtonTitle = global::Localizer.LOC("lm_ribbon_clear_button_title");
            Constants.ClearButtonTooltip = global::Localizer.LOC("lm_ribbon_clear_button_tooltip");
            Constants.PropertiesButtonTitle = global::Localizer.LOC("lm_ribbon_properties_button_title");
            Constants.PropertiesButtonTooltip = global::Localizer.LOC("lm_ribbon_properties_button_tooltip");
            Constants.MappingButtonTitle = global::Localizer.LOC("lm_ribbon_mapping_button_title");
            Constants.MappingButtonTooltip = global::Localizer.LOC("lm_ribbon_mapping_button_tooltip");
            Constants.ExportButtonTitle = global::Localizer.LOC("lm_ribbon_export_button_title");
            Constants.ExportButtonTooltip = global::Localizer.LOC("lm_ribbon_export_button_tooltip");

            //PARAMETERS
            Constants.Parameter_ObjectType = global::Localizer.LOC("lm_object_parameter_name_object_type");
            // Parameter names used for object properties also come from the language file, so they
            // can change with the language.
            Constants.Parameter_DiffuseReflection = global::Localizer.LOC("lm_object_parameter_name_diffuse_reflection");
            Constants.Parameter_DirectReflection = global::Localizer.LOC("lm_object_parameter_name_direct_reflection");
            
            // MESSAGES
            Constants.Message_ViewIsNot3D = global::Localizer.LOC("lm_message_active_view_is_not_3d");
            // Message texts read here are the ones shown by TryCreateRibbonTab and other code when
            // errors occur.
            Constants.Message_RibbonTabNameEmpty = global::Localizer.LOC("lm_message_ribbon_tab_name_is_invalid");
            Constants.Message_MappingDictLoadError = global::Localizer.LOC("lm_message_mapping_dict_load_error");
            Constants.Message_MappingDictSaveError = global::Localizer.LOC("lm_message_mapping_dict_save_error");
            Constants.Message_ModelFormalCheckSucceed = global::Localizer.LOC("lm_message_formal_model_check_was_succeed");
            Constants.Message_ModelFormalCheckFailed = global::Localizer.LOC("lm_message_formal_model_check_was_failed");
            Constants.ManagePanel_LightingModelPanelTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_title");
            
            // Manage panel labels are read at startup, so the panel reads its captions from
            // Constants only after this method has run.
            Constants.ManagePanel_GridStepTextboxTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_grid_step_textbox_title");
            Constants.ManagePanel_UniformityTextboxTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_uniformity_textbox_title");

            Constants.ManagePanel_ShellCalculationButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_shell_calculation_button_title");
            Constants.ManagePanel_TopologyCalculationButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_topology_calculation_button_title");
            Constants.ManagePanel_FullCalculationButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_full_calculation_button_title");
            Constants.ManagePanel_ClearButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_clear_button_title");
            Constants.ManagePanel_CheckButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_check_button_title");
            Constants.ManagePanel_DiffuseReflectionButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_diffuse_reflection_button_title");
            Constants.ManagePanel_DirectReflectionButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_direct_reflection_button_title");
            Constants.ManagePanel_ExportBimMLButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_export_bimml_button_title");
            Constants.ManagePanel_ExportIFCButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_export_ifc_button_title");
            Constants.ManagePanel_ImportButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_import_button_title");
            
            Constants.ManagePanel_MappingDictionaryImportButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_mapping_dict_import_button_title");
            Constants.ManagePanel_MappingDictionaryEditButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_mapping_dict_edit_button_title");
            Constants.ManagePanel_MappingDictionaryCheckButtonTitle = global::Localizer.LOC("lm_manage_panel_lightingmodel_panel_mapping_dict_check_button_title");

            Constants.ManagePanel_InfoPanelTitle = global::Localizer.LOC("lm_manage_panel_info_panel_title");
            Constants.ManagePanel_Info_Scene = global::Localizer.LOC("lm_manage_panel_info_panel_scene");
            Constants.ManagePanel_Info_Scene_OFR = global::Localizer.LOC("lm_manage_panel_info_panel_scene_ofr");
            Constants.ManagePanel_Info_Calculation = global::Localizer.LOC("lm_manage_panel_info_panel_calculation");
            Constants.ManagePanel_Info_Calculation_T = global::Localizer.LOC("lm_manage_panel_info_panel_calculation_t");
            Constants.ManagePanel_Info_Shell = global::Localizer.LOC("lm_manage_panel_info_panel_shell");
            Constants.ManagePanel_Info_Shell_OF = global::Localizer.LOC("lm_manage_panel_info_panel_shell_of");
            Constants.ManagePanel_Info_Model = global::Localizer.LOC("lm_manage_panel_info_panel_model");
            Constants.ManagePanel_Info_Model_RDW = global::Localizer.LOC("lm_manage_panel_info_panel_model_rdw");

            // Dialog captions for the creation, export, progress, mapping, rename and text edit
            // dialogs follow; each dialog reads them from Constants when it is built.
            Constants.CreateModelDialog_Title = global::Localizer.LOC("lm_createmodeldialog_title");
            Constants.CreateModelDialog_Button_Start = global::Localizer.LOC("lm_createmodeldialog_button_start");
            Constants.CreateModelDialog_Button_Cancel = global::Localizer.LOC("lm_createmodeldialog_button_cancel");
            Constants.CreateModelDialog_Label_Step = global::Localizer.LOC("lm_createmodeldialog_label_step");
            Constants.CreateModelDialog_Label_Precision = global::Localizer.LOC("lm_createmodeldialog_label_precision");
            Constants.CreateModelDialog_Label_Shell = global::Localizer.LOC("lm_createmodeldialog_label_shell");
            Constants.CreateModelDialog_Label_Topology = global::Localizer.LOC("lm_createmodeldialog_label_topology");
            Constants.CreateModelDialog_Label_Mapping = global::Localizer.LOC("lm_createmodeldialog_label_mapping");

            Constants.ExportDialog_Title = global::Localizer.LOC("lm_exportdialog_title");
            Constants.ExportDialog_Button_Export = global::Localizer.LOC("lm_exportdialog_button_export");
            Constants.ExportDialog_Button_ExportAs = global::Localizer.LOC("lm_exportdialog_button_exportas");
            Constants.ExportDialog_Button_Cancel = global::Localizer.LOC("lm_exportdialog_button_cancel");
            Constants.ExportDialog_CheckBox_BimML = global::Localizer.LOC("lm_exportdialog_checkbox_bimml");
            Constants.ExportDialog_CheckBox_IFC = global::Localizer.LOC("lm_exportdialog_checkbox_ifc");

            Constants.RayTraceProgressDialog_Title = global::Localizer.LOC("lm_raytraceprogressdialog_title");
            Constants.RayTraceProgressDialog_Button_Cancel = global::Localizer.LOC("lm_raytraceprogressdialog_button_cancel");
            Constants.MappingDialog_Title = global::Localizer.LOC("lm_mappingdialog_title");
            Constants.MappingDialog_Button_Save = global::Localizer.LOC("lm_mappingdialog_button_save");
            Constants.MappingDialog_Button_Cancel = global::Localizer.LOC("lm_mappingdialog_button_cancel");
            Constants.MappingDialog_ToolStripButton_Open = global::Localizer.LOC("lm_mappingdialog_toolstripbutton_open");
            Constants.MappingDialog_ToolStripButton_Rename = global::Localizer.LOC("lm_mappingdialog_toolstripbutton_rename");
            Constants.MappingDialog_ToolStripButton_Remove = global::Localizer.LOC("lm_mappingdialog_toolstripbutton_remove");
            Constants.MappingDialog_ToolStripButton_Save = global::Localizer.LOC("lm_mappingdialog_toolstripbutton_save");
            Constants.MappingDialog_ToolStripButton_Copy = global::Localizer.LOC("lm_mappingdialog_toolstripbutton_copy");
            Constants.MappingDialog_ToolStripButton_Create = global::Localizer.LOC("lm_mappingdialog_toolstripbutton_create");
            Constants.MappingDialog_NewDictDefaultName = global::Localizer.LOC("lm_mappingdialog_newdictdefaultname");
            Constants.MappingDialog_CopyDictNamePostfix = global::Localizer.LOC("lm_mappingdialog_copydictnamepostfix");
            Constants.MappingDialog_DefaultDictName = global::Localizer.LOC("lm_mappingdialog_defaultdictname");
            Constants.MappingDialog_DictSaveTransactionName = global::Localizer.LOC("lm_mappingdialog_dictsavetransactionname");


            Constants.TabRenameDialog_Title = global::Localizer.LOC("lm_tabrenamedialog_title");
            Constants.TabRenameDialog_Button_OK = global::Localizer.LOC("lm_tabrenamedialog_button_ok");
            Constants.TabRenameDialog_Button_Cancel = global::Localizer.LOC("lm_tabrenamedialog_button_cancel");
            Constants.TabRenameDialog_LabelMessage = global::Localizer.LOC("lm_tabrenamedialog_labelmessage");

            Constants.TextEditDialog_Title = global::Localizer.LOC("lm_texteditdialog_title");
            Constants.TextEditDialog_Button_OK = global::Localizer.LOC("lm_texteditdialog_button_ok");
            Constants.TextEditDialog_Button_Cancel = global::Localizer.LOC("lm_texteditdialog_button_cancel");
        }

        #region Outside classes logic methods
        /// <summary>
        /// Loads an image file into a frozen-in-memory bitmap. A missing file makes File.OpenRead
        /// throw, and the exception goes up to the caller.
        /// </summary>
        public static BitmapImage GetIcon(string iconPath)
        {
            BitmapImage bi = new BitmapImage();
            using (var stream = File.OpenRead(iconPath))
            {
                bi.BeginInit();
                // OnLoad makes EndInit read the whole image at once, so the stream can be closed
                // by the using block; without it the bitmap would try to read the closed stream
                // later.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = stream;
                bi.EndInit();
            }

            return bi;
        }
        #endregion
        #region Event handlers
        /// <summary>
        /// Refreshes the properties pane for the newly active view and decides whether that pane is
        /// shown. Only views whose exact type is View3D get the model summary and visibility
        /// handling.
        /// </summary>
        private void OnViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            var doc = e.Document;
            View activeView = e.CurrentActiveView;

            var dp = m_PropertiesDockablePane;
            var pane = m_ControlledApplication.GetDockablePane(
                PropertiesDockablePane.GetPaneId());

            // The tree view is refreshed for every activated view, before the 3D check below.
            dp.UpdateTreeView(AnalyticalGroupManager.GetAnalyticalGroups(doc, activeView.Id));

            if (activeView == null) return;
            // The exact-type comparison leaves out any class derived from View3D, not just non-3D
            // views.
            if (activeView.GetType() != typeof(View3D)) return;
            {
                var dict = new Dictionary<String, String>();

                // The stored model type picks one of two fixed labels for the known model types;
                // any other value, including a view with no stored type, gets the third label.
                Int32 modelType = AnalyticalViewEntityManager.GetModelTypeProperty(activeView);
                if (modelType == (int)AnalyticalModelType.SpacePlaning) dict.Add("Type", "Объемно планировочная модель (ОПМ)");
                else if (modelType == (int)AnalyticalModelType.UrbanPlaning) dict.Add("Type", "Градостроительная модель (ГМ)");
                else dict.Add("Type", "Не аналитическая");

                // The counts add up over all analytical groups of the view. Groups with 3 and 5
                // members and 10 and 20 faces give Objects "8", Faces "30" and Groups "2".
                var nObjects = 0;
                var nFaces = 0;
                var ag = AnalyticalGroupManager.GetAnalyticalGroups(doc, activeView.Id);
                String mapping = AnalyticalViewEntityManager.GetMappingProperty(activeView);
                var cntGroups = ag.Count;
                foreach (var storage in ag)
                {
                    nObjects += AnalyticalGroupEntityManager.GetMembersCount(storage);
                    nFaces += AnalyticalGroupEntityManager.GetTotalFacesCount(storage);
                }
                // With zero members, Objects is an empty string.
                if (nObjects > 0)
                    dict.Add("Objects", nObjects.ToString());
                else
                    dict.Add("Objects", string.Empty);

                // Faces is tested against the member count, not the face count, so it is empty
                // whenever there are no members, whatever nFaces is.
                if (nObjects > 0)
                    dict.Add("Faces", nFaces.ToString());
                else
                    dict.Add("Faces", string.Empty);

                if (cntGroups > 0)
                    dict.Add("Groups", cntGroups.ToString());
                else
                    dict.Add("Groups", string.Empty);

                // Only a non-empty mapping is passed on to the pane's mapping display; otherwise
                // the pane keeps what it showed before and the summary gets an empty entry.
                if (!string.IsNullOrEmpty(mapping))
                {
                    dict.Add("Mapping", mapping);
                    dp.UpdateMapping(mapping);
                }
                else
                {
                    dict.Add("Mapping", string.Empty);
                }
                // Parent and CreationDateTime are added only when the stored parent id resolves to
                // an element in this document.
                var parentView = doc.GetElement(AnalyticalViewEntityManager.GetParentViewId(activeView));
                if (parentView != null)
                {
                    var parentViewName = parentView.Name;
                    dict.Add("Parent", parentViewName);
                    var creationDateTime = AnalyticalViewEntityManager.GetCreationDateTime(activeView);
                    dict.Add("CreationDateTime", creationDateTime);
                }
                            

                // The dictionary keys Type, Objects, Faces, Groups, Mapping and, when present,
                // Parent and CreationDateTime are what the pane reads.
                dp.UpdateModelProperties(dict);

                // A view without a parent id hides the pane. The flag is set before Hide so
                // OnDockableFrameVisibilityChanged does not take this hide as the user closing the
                // pane.
                if (AnalyticalViewEntityManager.GetParentViewId(activeView) == Autodesk.Revit.DB.ElementId.InvalidElementId)
                {
                    dp.ClosedByViewChanging = true;
                    if (pane.IsShown()) pane.Hide();
                }
                else
                {
                    // For a view with a parent, the pane follows dp.Visible, which is cleared only
                    // when the user closes it. A pane the user closed therefore stays hidden
                    // across later views.
                    dp.ClosedByViewChanging = false;
                    if (dp.Visible)
                    {
                        if (!pane.IsShown()) pane.Show();
                    }
                    else 
                        { if (pane.IsShown()) pane.Hide(); }

                }
            }
        }
        /// <summary>
        /// Runs on every document open and sets up the object and group stores for that document
        /// before any view handling uses them.
        /// </summary>
        private void OnDocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            AnalyticalObjectsDataBase.Initialize(e.Document);
            AnalyticalGroupsDataBase.Initialize(e.Document);
        }
        /// <summary>
        /// Watches only the properties pane. A hide that did not come from OnViewActivated is
        /// treated as the user closing it, and clearing Visible keeps it closed on later view
        /// changes.
        /// </summary>
        private void OnDockableFrameVisibilityChanged(object sender, Autodesk.Revit.UI.Events.DockableFrameVisibilityChangedEventArgs e)
        {
            if (e.PaneId == PropertiesDockablePane.GetPaneId())
            {
                var dp = m_PropertiesDockablePane;

                if(!e.DockableFrameShown && !dp.ClosedByViewChanging)
                    dp.Visible = false;
            }
        }
        #endregion
        #region Class fields
        // UIControlledApplication object
        static UIControlledApplication m_ControlledApplication = null;

        // Variables needed for ExternalEvent class
        static ExternalEventHandler m_ExEventHandler = null;
        /// <summary>
        /// Created in OnStartup and raised by MakeRequest together with m_ExEventHandler.
        /// </summary>
        static ExternalEvent m_ExEvent = null;

        /// <summary>
        /// Static initializers run in text order, so the path is set before the directory below is
        /// taken from it. The path is also the assembly that ribbon buttons point to.
        /// </summary>
        static public string m_AssemblyPath = typeof(Plugin_LightingModel).Assembly.Location;
        /// <summary>
        /// Base folder for icon paths and the default mapping file.
        /// </summary>
        static public string m_AssemblyDirectory = Path.GetDirectoryName(m_AssemblyPath);

        #endregion

        #region Class fields
        private static readonly Dictionary<Tuple<Document, ElementId>, bool> m_DockableManagePanelOnViewsVisibility = new Dictionary<Tuple<Document, ElementId>, bool>();


        // control panel of the plugin (Lighting model)
        static LightningModelManagePanel m_DockableManagePanel = null;
        // properties panel of the plugin (Lighting model)
        static PropertiesDockablePane m_PropertiesDockablePane = null;

        /// <summary>
        /// Set by BuildRibbonPanel and used by AddButton, so buttons can only be added after the
        /// panel is found or created.
        /// </summary>
        private RibbonPanel m_RibbonPanel = null;
        
        private static readonly Dictionary<Document, bool> m_DockablePaneVisibilityMap = new Dictionary<Document, bool>();
        #endregion
    }
}
