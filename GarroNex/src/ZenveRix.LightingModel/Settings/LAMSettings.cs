/*
 * Holds one pending request id that can be set and consumed atomically, plus process-wide static
 * settings for the lighting model. Make overwrites any pending id without queuing, and Take
 * returns it while resetting to None, so each request is handled once. The settings start with CLR
 * defaults until Init assigns their working values.
 */
using System.Threading;

using Autodesk.Revit.DB;


namespace ZenveRix.LightingModel
{
    //Request holder class
    internal class Request
    {
        private int m_Request = (int)RequestId.None;

        /// <summary>
        /// Returns None when nothing is pending; the exchange makes read and reset one atomic step.
        /// </summary>
        public RequestId Take()
        {
            return (RequestId)Interlocked.Exchange(ref m_Request, (int)RequestId.None);
        }

        /// <summary>
        /// A second Make before Take discards the first request.
        /// </summary>
        public void Make(RequestId request)
        {
            Interlocked.Exchange(ref m_Request, (int)request);
        }
    }

    //Class that contains all settings
    public class LAMSettings
    {
        public static double Step { get; set; }
        public static int Precision { get; set; }
        public static bool Forms { get; set; }
        public static bool Shell { get; set; }
        public static bool Topology { get; set; }
        public static bool Spaces { get; set; }
        public static bool Stairs { get; set; }
        public static string Mapping { get; set; }
        public static string ExportPath { get; set; }
        public static bool ExportIfc { get; set; }
        public static bool ExportBimML { get; set; }
        public static ElementId ViewToUpdate { get; set; }
        public static AnalyticalModelType ModelType { get; set; }

        /// <summary>
        /// Calling this again resets any values changed since.
        /// </summary>
        public static void Init()
        {
            Step = 1.0;
            Precision = 5;
            Shell = true;
            Forms = true;
            Topology = true;
            Spaces = true;
            Stairs = true;
            Mapping = string.Empty;
            ExportPath = string.Empty;
            ExportIfc = true;
            ExportBimML = true;
            ViewToUpdate = ElementId.InvalidElementId;
            ModelType = AnalyticalModelType.SpacePlaning;
        }
    }
}
