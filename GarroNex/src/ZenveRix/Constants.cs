/*
 * Holds the user-facing Russian text for the lighting-model tool: ribbon labels and tooltips,
 * status messages, parameter names, and the titles and labels of each panel and dialog. All of it
 * is plain string data with no logic. The fields are grouped by the screen that shows them. No
 * field is built from another, so text that repeats across fields has to be edited in every copy.
 */
namespace ZenveRix
{
    /// <summary>
    /// Every member is a public static field that is not readonly, so any code can reassign one at
    /// runtime, and later readers see the new value. Static initializers run once before first use
    /// and never refer to each other, so reordering the fields changes nothing.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The same word is stored in three casings as separate literals, so editing one leaves the
        /// other two unchanged.
        /// </summary>
        public static string Alviria_UpperCase = "АЛЬФА";
        public static string Alviria_LowerCase = "альфа";
        public static string Alviria_Regular = "Aльфа";

        /// <summary>
        /// The dialog titles further down start with this same text but repeat it as their own
        /// literal instead of using this field. Renaming the application therefore means editing
        /// each title as well.
        /// </summary>
        public static string ApplicationName = "АЛЬФА:Светотехническая модель";
        public static string RibbonTabName = "СОЛЯРИС";
        public static string RibbonGroupName = "Модель";
        public static string RibbonGroupNameMini = "Модель - мини";
        /// <summary>
        /// Each ribbon button has a short title and a tooltip sentence. Per its text, Create opens
        /// the settings dialog, and Update clears the current model and rebuilds it with the
        /// previously used parameters.
        /// </summary>
        public static string CreateButtonTitle = "Создать";
        public static string CreateButtonTooltip = "Открыть диалог с настройками создания светотехнических моделей.";
        public static string UpdateButtonTitle = "Обновить";
        public static string UpdateButtonTooltip = "Очистка текущей светотехнической модели и создание новой с параметрами использованными ранее.";
        public static string ClearButtonTitle = "Очистить";
        /// <summary>
        /// The tooltip says Clear deletes the analytical objects whose target analytical view has
        /// been removed.
        /// </summary>
        public static string ClearButtonTooltip = "Удаление всех аналитических объектов, целевой аналитический вид которых был удален.";        
        public static string PropertiesButtonTitle = "Свойства";
        public static string PropertiesButtonTooltip = "Открыть панель свойств светотехнической модели.";        

        public static string MappingButtonTitle = "Маппинг";
        public static string MappingButtonTooltip = "Открыть окно управления словарями маппинга.";

        public static string ExportButtonTitle = "Экспорт";
        public static string ExportButtonTooltip = "Открыть окно настроек экспорта светотехнической модели.";

        public static string DiagramButtonTitle = "Диаграмма";
        public static string DiagramButtonTooltip = "Загрузить результаты расчетов и показать их на гранях объектов.";

        //Cyrillic "Си"
        public static string Parameter_ObjectType = "СитисСолярис.Тип объекта";
        /// <summary>
        /// All three parameter names share the prefix before the dot and differ only in the
        /// property after it. Ordinal string comparison treats Cyrillic and Latin lookalike letters
        /// as different, so retyping the prefix on a Latin layout gives a different string.
        /// </summary>
        public static string Parameter_DiffuseReflection = "СитисСолярис.Диффузное отражение";
        public static string Parameter_DirectReflection = "СитисСолярис.Направленное отражение";

        /// <summary>
        /// These read, in order: the active view is not 3D, invalid tab name, mapping dictionary
        /// failed to load, mapping dictionaries failed to save, and the formal model check
        /// succeeded or failed.
        /// </summary>
        public static string Message_ViewIsNot3D = "Активный вид не является трехмерным.";
        public static string Message_RibbonTabNameEmpty = "Недопустимое имя вкладки.";
        public static string Message_MappingDictLoadError = "Не удалось загрузить словарь маппинга.";
        public static string Message_MappingDictSaveError = "Не удалось сохранить словари маппинга.";
        public static string Message_ModelFormalCheckSucceed = "Формальная проверка модели успешно завершена.";
        public static string Message_ModelFormalCheckFailed = "Модель не прошла формальную проверку.";

        //ManagePanel
        public static string ManagePanel_LightingModelPanelTitle = "Светотехническая модель";
        /// <summary>
        /// The ManagePanel clear title has the same text as ClearButtonTitle above but is a
        /// separate field, so each must be changed on its own.
        /// </summary>
        public static string ManagePanel_GridStepTextboxTitle = "Шаг сетки";
        public static string ManagePanel_UniformityTextboxTitle = "Равномерность";
        public static string ManagePanel_ShellCalculationButtonTitle = "Расчет оболочки";
        public static string ManagePanel_TopologyCalculationButtonTitle = "Расчет топологии";
        public static string ManagePanel_FullCalculationButtonTitle = "Расчет модели";
        public static string ManagePanel_ClearButtonTitle = "Очистить";
        public static string ManagePanel_CheckButtonTitle = "Проверка";
        public static string ManagePanel_DiffuseReflectionButtonTitle = "Диффузное отражение";
        public static string ManagePanel_DirectReflectionButtonTitle = "Направленное отражение";
        public static string ManagePanel_ExportBimMLButtonTitle = "Экспорт BimML";
        public static string ManagePanel_ExportIFCButtonTitle = "Экспорт IFC";
        public static string ManagePanel_ImportButtonTitle = "Импорт";
        public static string ManagePanel_MappingDictionaryImportButtonTitle = "Импорт словаря";
        public static string ManagePanel_MappingDictionaryEditButtonTitle = "Редактирование словаря";
        public static string ManagePanel_MappingDictionaryCheckButtonTitle = "Проверка маппинга ";

        public static string ManagePanel_ModelProperties_Title = "Свойства модели";
        public static string ManagePanel_ModelProperties_Type = "Тип модели";
        public static string ManagePanel_ModelProperties_ParentView = "Родительский вид";
        public static string ManagePanel_ModelProperties_CreationDateTime = "Дата/время создания";
        public static string ManagePanel_ModelProperties_ObjectsCount = "Объектов";
        public static string ManagePanel_ModelProperties_GroupsCount = "Групп";
        public static string ManagePanel_ModelProperties_FacesCount = "Граней";
        public static string ManagePanel_ModelProperties_MappingDictName = "Словарь";
        
        public static string ManagePanel_InfoPanelTitle = "Инфо";
        /// <summary>
        /// Each short code is a separate field that follows the section label it belongs to, such
        /// as Scene followed by Scene_OFR.
        /// </summary>
        public static string ManagePanel_Info_Scene = "Сцена";
        public static string ManagePanel_Info_Scene_OFR = "ОГЛ";
        public static string ManagePanel_Info_Calculation = "Расчет";
        public static string ManagePanel_Info_Calculation_T = "В";
        public static string ManagePanel_Info_Shell = "Оболочка";
        public static string ManagePanel_Info_Shell_OF = "ОГ";
        public static string ManagePanel_Info_Model = "Модель";
        public static string ManagePanel_Info_Model_RDW = "ПДО";

        
        //CreateModelDialog
        public static string CreateModelDialog_Title = "АЛЬФА:Светотехническая модель - Создание модели";
        /// <summary>
        /// These labels carry their own trailing colon, unlike the ManagePanel titles above.
        /// </summary>
        public static string CreateModelDialog_Button_Start = "Старт";
        public static string CreateModelDialog_Button_Cancel = "Отмена";
        public static string CreateModelDialog_Label_Step = "Шаг сетки:";
        public static string CreateModelDialog_Label_Precision = "Точность:";
        public static string CreateModelDialog_Label_Shell = "Оболочка:";
        public static string CreateModelDialog_Label_Forms = "Формы:";
        public static string CreateModelDialog_Label_Topology = "Топология:";
        public static string CreateModelDialog_Label_Mapping = "Маппинг:";

        //ExportDialog
        public static string ExportDialog_Title = "АЛЬФА:Светотехническая модель - Экспорт";
        public static string ExportDialog_Button_Export = "Экспорт";
        public static string ExportDialog_Button_ExportAs = "Экспорт как..";
        public static string ExportDialog_Button_Cancel = "Отмена";

        /// <summary>
        /// There is one checkbox caption per export format: BimML and IFC.
        /// </summary>
        public static string ExportDialog_CheckBox_BimML = "Экспорт в формат BimML";
        public static string ExportDialog_CheckBox_IFC = "Экспорт в формат IFC";

        //RayTraceProgressDialog
        public static string RayTraceProgressDialog_Title = "АЛЬФА:Светотехническая модель - Расчет внешней оболочки";
        public static string RayTraceProgressDialog_Button_Cancel = "Отмена";

        //Mapping
        public static string MappingDialog_Title = "АЛЬФА:Светотехническая модель - Маппинг";
        /// <summary>
        /// The displayed text differs from some field names. ToolStripButton_Open reads "Import"
        /// and ToolStripButton_Save reads "Export", so look them up by field name rather than by
        /// visible text.
        /// </summary>
        public static string MappingDialog_Button_Save = "Сохранить";
        public static string MappingDialog_Button_Cancel = "Отмена";
        public static string MappingDialog_ToolStripButton_Open = "Импорт";
        public static string MappingDialog_ToolStripButton_Rename = "Переименовать";        
        public static string MappingDialog_ToolStripButton_Remove = "Удалить";
        public static string MappingDialog_ToolStripButton_Save = "Экспорт";
        public static string MappingDialog_ToolStripButton_Copy = "Копировать";
        public static string MappingDialog_ToolStripButton_Create = "Создать";
        /// <summary>
        /// These are the default text for a new dictionary, the "Copy" postfix and the default
        /// dictionary name. All three differ, so a new dictionary's default name never equals the
        /// default dictionary's name.
        /// </summary>
        public static string MappingDialog_NewDictDefaultName = "Новый словарь";
        public static string MappingDialog_CopyDictNamePostfix = "Копия";
        public static string MappingDialog_DefaultDictName = "Словарь по умолчанию";
        /// <summary>
        /// This is the transaction name text used when dictionaries are saved. It starts with the
        /// upper-case form of the word in Alviria_UpperCase but is its own literal.
        /// </summary>
        public static string MappingDialog_DictSaveTransactionName = "АЛЬФА:Сохранение словарей";

        //TabRenameDialog
        public static string TabRenameDialog_Title = "АЛЬФА:Светотехническая модель - Переименование";
        /// <summary>
        /// The label reads "A dictionary with this name already exists", so this rename dialog
        /// deals with dictionary names.
        /// </summary>
        public static string TabRenameDialog_Button_OK = "OK";
        public static string TabRenameDialog_Button_Cancel = "Отмена";
        public static string TabRenameDialog_LabelMessage = "Словарь с таким именем уже существует.";

        //Properties DockablePane
        public static string PropertiesDockablePane_Title = "АЛЬФА:Светотехническая модель - Свойства";

        /// <summary>
        /// The property named "Type" has five values: materials, diffuse, direct, total and
        /// mapping. The diffuse and direct texts match the ManagePanel button titles but are
        /// separate fields.
        /// </summary>
        public static string PropertiesDockablePane_Reflection_Type_Property_Name = "Тип";
        public static string PropertiesDockablePane_Reflection_Materials_Type_Property_Value = "Материалы";
        public static string PropertiesDockablePane_Reflection_Diffuse_Type_Property_Value = "Диффузное отражение";
        public static string PropertiesDockablePane_Reflection_Direct_Type_Property_Value = "Направленное отражение";
        public static string PropertiesDockablePane_Reflection_Total_Type_Property_Value = "Суммарное отражение";
        public static string PropertiesDockablePane_Reflection_Mapping_Type_Property_Value = "Маппинг";
        public static string PropertiesDockablePane_Reflection_Expander_Title = "Вид";
        public static string PropertiesDockablePane_Reflection_Button_Apply = "Обновить";
        public static string PropertiesDockablePane_Reflection_Button_Reset = "Сброс";

        /// <summary>
        /// The room and group expanders each have an Apply/Reset caption pair. Their Reset text is
        /// the same as the reflection expander's and AnalyticalGroup_Room_Button_Reset, but each is
        /// stored separately.
        /// </summary>
        public static string PropertiesDockablePane_Room_Dict_Property_Name = "Словарь";
        public static string PropertiesDockablePane_Room_Expander_Title = "Помещения";
        public static string PropertiesDockablePane_Room_Button_Apply = "Показать";
        public static string PropertiesDockablePane_Room_Button_Reset = "Сброс";

        public static string PropertiesDockablePane_Group_Expander_Title = "Группы";
        public static string PropertiesDockablePane_Group_Button_Apply = "Показать";
        public static string PropertiesDockablePane_Group_Button_Reset = "Сброс";

        //Analytical Room
        public static string AnalyticalGroup_Room_Button_Reset = "Сброс";

        //Dictionary Comment dialog

        public static string TextEditDialog_Title = "АЛЬФА:Светотехническая модель - Редактирование текста";
        /// <summary>
        /// The OK caption is written in Latin letters, unlike the Cyrillic text around it.
        /// </summary>
        public static string TextEditDialog_Button_OK = "OK";
        public static string TextEditDialog_Button_Cancel = "Отмена";
    }
}
