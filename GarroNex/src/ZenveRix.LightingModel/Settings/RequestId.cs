/*
 * Lists the requests that the two external event handlers serve, split by handler, and the two
 * model types kept on the analytical view.
 */
namespace ZenveRix.LightingModel
{
    //Requests to the external event handlers: ExternalEventHandler and DockableManagePaneRequestHandler
    public enum RequestId
    {
        /// <summary>
        /// Zero is the default of the enum, the value a request holds when none has been made.
        /// </summary>
        None = 0,

        // ExternalEventHandler
        StartCalculation,
        StartTopology,
        Calculation,
        Clear,
        ExportModel,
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
        ExportBimML,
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
        TopologyCalculation,
        CalculationInfo,
        RayTraceNext,
        BuildExternalShell,
        TopologyFinalCalculation,
        ModelCalculation,
    }

    //Model types, stored on the analytical view as an int
    public enum AnalyticalModelType
    {
        /// <summary>
        /// Given explicit values because the type is stored as an int: a stored 0 matches no
        /// member.
        /// </summary>
        UrbanPlaning = 1,
        SpacePlaning = 2,
    }
}
