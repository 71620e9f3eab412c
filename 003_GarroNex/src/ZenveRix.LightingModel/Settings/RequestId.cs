namespace ZenveRix.LightingModel
{
    //Requests to the external event handlers. The names that the commands and panes send stand for the
    //request that ExternalEventHandler handles under its own name.
    public enum RequestId
    {
        None = 0,

        // ExternalEventHandler
        StartCalculation,
        StartTopology,
        Calculation,
        Clear,
        ExportBimML,
        Import,
        Finish,
        StartService,
        StopService,
        ProceedBundle,
        ModelCheck,
        DiffuseReflection,
        DirectReflection,
        TotalReflection,
        ExportIFC,
        DictionaryImport,
        DictionaryEdit,
        ApplyDictionary,
        CreateExternalShell,
        CreateTopology,
        CreateLightingModel,
        ExportBimML_part,
        UpdateModel,
        ApplyShellColoring,
        ApplyTopologyColoring,
        ApplySpaceColoring,
        HideGroups,
        UnhideGroups,
        UpdateModelProperties,

        // DockableManagePaneRequestHandler
        CalculationClear,
        ModelClear,
        ExportBimml,
        ImportBimml,
        TopologyCalculation,
        CalculationInfo,
        RayTraceNext,
        BuildExternalShell,
        TupologyFinalCalculation,
        ModelCalculation,

        // Sent by the commands and the Properties pane
        CreateModel = StartCalculation,
        CreateModelFromFormsAndTopology = CreateLightingModel,
        ExportModel = ExportBimML,
        ExportModelAsIfc = ExportIFC,
        ExportModelAsBimML = ExportBimML_part,
        GroupApply = HideGroups,
        GroupReset = UnhideGroups,
        DiffuseUpdate = DiffuseReflection,
        DayLightUpdate = DirectReflection,
        TotalUpdate = TotalReflection,
        ReflectionReset = ApplyShellColoring,
        RoomReset = ApplySpaceColoring,
        MappingUpdate = ApplyDictionary,
    }

    //Model types, stored on the analytical view as an int
    public enum AnalyticalModelType
    {
        UrbanPlaning = 1,
        UrbanModel = UrbanPlaning,
        Mini = UrbanPlaning,

        SpacePlaning = 2,
        AnalyticalBuildingModel = SpacePlaning,
        Full = SpacePlaning,
        topologyAndAnalyticalGeometry = SpacePlaning,
    }
}
