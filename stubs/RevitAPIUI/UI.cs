// Stand-in for Autodesk's RevitAPIUI.dll: the host's UI side (application, documents, commands, external
// events, ribbon and dockable panes) with only what the plug-in calls. WPF types stay on PushButtonData and
// DockablePaneProviderData alone, so that the rest loads under Mono. Not Autodesk code.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Imitates the Revit UI API: UIApplication keeps the last host made for external events,
    /// ExternalEvent.Raise runs its handler at once, and panes and ribbon tabs live in in-memory
    /// tables.
    /// </summary>
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; }

        public View ActiveView
        {
            get => Document.ActiveView;
            set => Document.ActiveView = value;
        }
    }

    /// <summary>The running host with its active document; the last one made is the one that external events run in.</summary>
    public class UIApplication
    {
        internal static UIApplication s_Running;

        public UIApplication(Document activeDocument)
        {
            ActiveUIDocument = new UIDocument(activeDocument);
            s_Running = this;
        }

        public UIDocument ActiveUIDocument { get; }
        public Autodesk.Revit.ApplicationServices.Application Application => ActiveUIDocument.Document.Application;
        public DockablePane GetDockablePane(DockablePaneId id) => DockablePane.Get(id);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    public enum ExternalEventRequest { Accepted, Pending, Denied, TimedOut }

    /// <summary>Raise runs the handler in the running host; a raise made while the handler runs waits for it to end.</summary>
    public class ExternalEvent
    {
        private readonly IExternalEventHandler m_Handler;
        private bool m_Running;
        private bool m_Pending;

        private ExternalEvent(IExternalEventHandler handler) { m_Handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        /// <summary>
        /// Raise runs the handler at once on the caller's thread, whereas Revit only queues the
        /// request and runs it later when the host is idle. Here the handler has already finished
        /// when Raise returns Accepted.
        /// </summary>
        public ExternalEventRequest Raise()
        {
            lock (this)
            {
                if (m_Running)
                {
                    m_Pending = true;
                    return ExternalEventRequest.Pending;
                }
                m_Running = true;
            }
            try
            {
                do
                {
                    m_Pending = false;
                    m_Handler.Execute(UIApplication.s_Running);
                } while (m_Pending);
            }
            finally
            {
                lock (this) m_Running = false;
            }
            return ExternalEventRequest.Accepted;
        }
    }

    public class DockablePaneId : IEquatable<DockablePaneId>
    {
        public DockablePaneId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }

        public bool Equals(DockablePaneId other) => !ReferenceEquals(other, null) && other.Guid == Guid;
        public override bool Equals(object obj) => Equals(obj as DockablePaneId);
        public override int GetHashCode() => Guid.GetHashCode();
        public static bool operator ==(DockablePaneId a, DockablePaneId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(DockablePaneId a, DockablePaneId b) => !(a == b);
    }

    public static class DockablePanes
    {
        public static class BuiltInDockablePanes
        {
            public static DockablePaneId ProjectBrowser { get; } = new DockablePaneId(new Guid("B68E8617-6B0E-4B2A-9A37-0E5E3B0B1F1C"));
        }
    }

    public class DockablePane
    {
        private static readonly Dictionary<DockablePaneId, DockablePane> s_Panes = new Dictionary<DockablePaneId, DockablePane>();
        private bool m_Shown;

        internal static DockablePane Register(DockablePaneId id, bool shown)
        {
            if (s_Panes.ContainsKey(id))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The dockable pane is registered already.");
            return s_Panes[id] = new DockablePane { m_Shown = shown };
        }

        internal static DockablePane Get(DockablePaneId id) =>
            s_Panes.TryGetValue(id, out var pane) ? pane : throw new Autodesk.Revit.Exceptions.InvalidOperationException("No such dockable pane.");

        public bool IsShown() => m_Shown;
        /// <summary>
        /// Show and Hide only set a flag, and nothing raises DockableFrameVisibilityChanged as
        /// Revit does when a pane is shown or hidden.
        /// </summary>
        public void Show() => m_Shown = true;
        public void Hide() => m_Shown = false;
    }

    public enum DockPosition { Top, Left, Right, Bottom, Floating, Tabbed }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; }
        public DockablePaneId TabBehind { get; set; }
    }

    public class DockablePaneProviderData
    {
        public System.Windows.FrameworkElement FrameworkElement { get; set; }
        public DockablePaneState InitialState { get; set; }
        public bool VisibleByDefault { get; set; }
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public abstract class RibbonItemData
    {
        internal RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string ToolTip { get; set; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name)
        {
            Text = text;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string Text { get; }
        public string AssemblyName { get; }
        public string ClassName { get; }
        public string AvailabilityClassName { get; set; }
        public System.Windows.Media.ImageSource Image { get; set; }
        public System.Windows.Media.ImageSource LargeImage { get; set; }
    }

    public class RibbonItem
    {
        internal RibbonItem() { }
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItemData> m_Items = new List<RibbonItemData>();
        internal RibbonPanel(string name) { Name = name; }
        public string Name { get; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            m_Items.Add(itemData);
            // A plain RibbonItem comes back for any data, unlike Revit, which returns a push
            // button for PushButtonData.
            return new RibbonItem();
        }
    }

    /// <summary>What the host hands an external application at start: its ribbon, panes and events.</summary>
    public class UIControlledApplication
    {
        private readonly Dictionary<string, List<RibbonPanel>> m_Tabs = new Dictionary<string, List<RibbonPanel>>();

        public Autodesk.Revit.ApplicationServices.ControlledApplication ControlledApplication { get; } = new Autodesk.Revit.ApplicationServices.ControlledApplication();

        /// <summary>
        /// Nothing in this class raises ViewActivated, which Revit raises whenever the active view
        /// changes.
        /// </summary>
        public event EventHandler<Events.ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<Events.DockableFrameVisibilityChangedEventArgs> DockableFrameVisibilityChanged;

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName) || m_Tabs.ContainsKey(tabName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The tab name is empty or in use.");
            m_Tabs.Add(tabName, new List<RibbonPanel>());
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) =>
            m_Tabs.TryGetValue(tabName, out var panels) ? panels : throw new Autodesk.Revit.Exceptions.ArgumentException("No such tab.");

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            var panel = new RibbonPanel(panelName);
            GetRibbonPanels(tabName).Add(panel);
            return panel;
        }

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            DockablePane.Register(id, data.VisibleByDefault);
        }

        public DockablePane GetDockablePane(DockablePaneId id) => DockablePane.Get(id);
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : EventArgs
    {
        public ViewActivatedEventArgs(Document document, View previousActiveView, View currentActiveView)
        {
            Document = document;
            PreviousActiveView = previousActiveView;
            CurrentActiveView = currentActiveView;
        }

        public Document Document { get; }
        public View PreviousActiveView { get; }
        public View CurrentActiveView { get; }
    }

    public class DockableFrameVisibilityChangedEventArgs : EventArgs
    {
        public DockableFrameVisibilityChangedEventArgs(DockablePaneId paneId, bool shown)
        {
            PaneId = paneId;
            DockableFrameShown = shown;
        }

        public DockablePaneId PaneId { get; }
        public bool DockableFrameShown { get; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    // Only imported by the plug-in (DockableManagePaneRequestHandler): nothing of it is called.
    internal static class NamespaceMarker { }
}
