/*
 * Builds the dockable WPF page of the lighting model: one expander holds the grid step box, the
 * rays-per-point combo, a progress bar and a two-column grid of request buttons, and a second
 * expander holds an info button and a read-only text box. Each button carries a RequestId in its
 * Tag, and a click goes through MakeRequest, which stores the request in the panel's
 * DockableManagePaneRequestHandler and raises its ExternalEvent, so Revit runs the handler later.
 * The ray-trace thread reports back only through the methods marked for it, which post their work
 * to the page's Dispatcher. GetStep and GetRaysCount read the two inputs, with fallbacks to
 * ExternalShellCalculator's static values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Autodesk.Revit.UI;
using ZenveRix.DockablePaneHelpers;

using Grid = System.Windows.Controls.Grid;
using TextBox = System.Windows.Controls.TextBox;
using ComboBox = System.Windows.Controls.ComboBox;

namespace ZenveRix.LightingModel
{
	// The manage panel of the lighting model: its buttons make the requests that its own
	// DockableManagePaneRequestHandler serves, through its own ExternalEvent.
	public class LightningModelManagePanel : System.Windows.Controls.Page, IDockablePaneProvider
	{
		#region Fields - private
		/// <summary>
		/// Created once and never replaced, so whoever gets it through CalculationInfo writes into
		/// the same object that UpdateCalculationInfo prints.
		/// </summary>
		private readonly ManagePanelCalculateInfo m_CalculationInfo = new ManagePanelCalculateInfo();

		/// <summary>
		/// Both set in the constructor; MakeRequest needs them, so a click before construction
		/// finishes cannot reach them.
		/// </summary>
		private DockableManagePaneRequestHandler m_Handler = null;
		private ExternalEvent m_ExEvent = null;

		private BitmapImage m_ArrowUpBitmapImage = null;
		private BitmapImage m_ArrowDownBitmapImage = null;

		private ScrollViewer m_MainScroll = null;
		private StackPanel m_MainPanel = null;

		private RevitStyleExpander m_LightingModelExpander = null;
		private StackPanel m_LightingModelPanel = null;
		private Grid m_SettingsGrid = null;
		private TextBox m_GridStepTBX = null;
		private ComboBox m_UniformityCBX = null;
		private ProgressBar m_ProgressBar = null;
		private Grid m_ButtonsGrid = null;

		private RevitStyleExpander m_InfoExpander = null;
		private StackPanel m_InfoPanel = null;
		private TextBox m_InfoTBX = null;

		// the buttons that make requests, blocked while the ray trace runs
		private readonly List<Button> m_RequestButtons = new List<Button>();

		/// <summary>
		/// Static and set in the static constructor, so GetPaneId gives the same id without an
		/// instance of the page.
		/// </summary>
		private static DockablePaneId m_PaneId;
		#endregion

		#region Properties - public
		public ManagePanelCalculateInfo CalculationInfo
		{
			get { return m_CalculationInfo; }
		}
		#endregion

		#region Methods - public
		// Grid step of the external shell calculation (ExternalShellCalculator.Step)
		public double GetStep()
		{
			double step;
			// Trimmed, and a comma made a dot, so that " 0,5 " and "0.5" both parse as 0.5 under
			// the invariant culture.
			string text = m_GridStepTBX.Text.Trim().Replace(',', '.');
			// Text that does not parse, or a step of zero or less, falls back to
			// ExternalShellCalculator.Step, which is written back into the box so that it shows
			// the step actually used; for example "-2" is replaced.
			if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out step) || step <= 0d)
			{
				step = ExternalShellCalculator.Step;
				m_GridStepTBX.Text = step.ToString(CultureInfo.InvariantCulture);
			}
			return step;
		}

		// Rays per grid point of the external shell calculation (ExternalShellCalculator.RaysCount: 1, 5 or 9)
		public int GetRaysCount()
		{
			// The items are boxed ints (1, 5 and 9); with no selection SelectedItem is null, the
			// test fails, and the static RaysCount is used.
			if (m_UniformityCBX.SelectedItem is int)
				return (int)m_UniformityCBX.SelectedItem;
			return ExternalShellCalculator.RaysCount;
		}

		public void MakeRequest(RequestId request)
		{
			// The request is stored before Raise because Raise only queues the event: Revit calls
			// the handler's Execute later, and it reads the stored request then.
			m_Handler.Request.Make(request);
			m_ExEvent.Raise();
		}

		public void UpdateCalculationInfo()
		{
			// On the UI thread the text is set at once; from any other thread the method posts
			// itself to the Dispatcher and returns without waiting.
			if (Dispatcher.CheckAccess())
				m_InfoTBX.Text = m_CalculationInfo.ToString();
			else
				Dispatcher.BeginInvoke(new Action(UpdateCalculationInfo));
		}

		// Called from the ray-trace thread
		public void SetProgressValueFromOutside(int value)
		{
			// BeginInvoke rather than Invoke, so the ray-trace thread does not wait for the UI to
			// draw.
			Dispatcher.BeginInvoke(new Action(() => m_ProgressBar.Value = value));
		}

		// Called from the ray-trace thread
		public void BlockButtonsFromOutside(bool block)
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				// The step box and the combo are blocked along with the buttons, so the trace's
				// inputs cannot change while it runs.
				foreach (Button button in m_RequestButtons)
					button.IsEnabled = !block;
				m_GridStepTBX.IsEnabled = !block;
				m_UniformityCBX.IsEnabled = !block;
			}));
		}
		#endregion

		#region Methods - event
		private void OnRequestButtonClick(object sender, RoutedEventArgs e)
		{
			// The Tag is the RequestId that AddRequestButton put there.
			MakeRequest((RequestId)((Button)sender).Tag);
		}
		#endregion

		#region Methods - override
		static LightningModelManagePanel()
		{
			m_PaneId = new DockablePaneId(new Guid("{6F3A0C52-8D4B-4E71-9B2E-5C17D0A8E943}"));
		}

		public LightningModelManagePanel()
				: base()
		{
			// The handler is given this page; the event is created with it before the buttons
			// exist, so every click has an event to raise.
			m_Handler = new DockableManagePaneRequestHandler(this);
			m_ExEvent = ExternalEvent.Create(m_Handler);

			InitializeComponent();
		}
		#endregion

		#region Methods - private
		private void InitializeImages()
		{
			var assembly = typeof(LightningModelManagePanel).Assembly;
			// Loaded first because both expanders take the two arrow images in their constructors.
			m_ArrowUpBitmapImage = Module1.LoadBitmapFromStream(assembly.GetManifestResourceStream("arrow-up.png"));
			m_ArrowDownBitmapImage = Module1.LoadBitmapFromStream(assembly.GetManifestResourceStream("arrow-down.png"));
		}

		private void InitializeComponent()
		{
			InitializeImages();

			m_MainScroll = new ScrollViewer();

			m_MainPanel = new StackPanel
			{
				Background = new SolidColorBrush(Colors.WhiteSmoke)
			};

			SetupLightingModelPanel();
			SetupInfoPanel();

			m_MainScroll.Content = m_MainPanel;
			this.Content = m_MainScroll;
		}

		private void SetupLightingModelPanel()
		{
			m_LightingModelExpander = new RevitStyleExpander(Constants.ManagePanel_LightingModelPanelTitle, m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

			m_LightingModelPanel = new StackPanel();
			m_LightingModelPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
			m_LightingModelPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

			m_SettingsGrid = new Grid();
			m_SettingsGrid.Margin = new System.Windows.Thickness(5, 5, 5, 5);
			m_SettingsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_SettingsGrid.ColumnDefinitions.Add(new ColumnDefinition());

			m_GridStepTBX = Module1.CreateStyledTextBox();
			// Written with the invariant culture, the same culture that GetStep parses with.
			m_GridStepTBX.Text = ExternalShellCalculator.Step.ToString(CultureInfo.InvariantCulture);
			Module1.AddPropertyRow(m_SettingsGrid, Constants.ManagePanel_GridStepTextboxTitle, m_GridStepTBX);

			m_UniformityCBX = Module1.CreateStyledCombo();
			m_UniformityCBX.Items.Add(1);
			m_UniformityCBX.Items.Add(5);
			m_UniformityCBX.Items.Add(9);
			// Selects the current static value, so the combo opens on the count the calculator
			// will use.
			m_UniformityCBX.SelectedItem = ExternalShellCalculator.RaysCount;
			Module1.AddPropertyRow(m_SettingsGrid, Constants.ManagePanel_UniformityTextboxTitle, m_UniformityCBX);

			m_LightingModelPanel.Children.Add(m_SettingsGrid);

			// A 0 to 100 scale, set from the ray-trace thread through SetProgressValueFromOutside.
			m_ProgressBar = new ProgressBar();
			m_ProgressBar.Minimum = 0;
			m_ProgressBar.Maximum = 100;
			m_ProgressBar.Value = 0;
			m_ProgressBar.Height = 15;
			m_ProgressBar.Margin = new System.Windows.Thickness(5, 0, 5, 5);
			m_LightingModelPanel.Children.Add(m_ProgressBar);

			m_ButtonsGrid = new Grid();
			m_ButtonsGrid.Margin = new System.Windows.Thickness(5, 0, 5, 5);
			m_ButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_ButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());

			// Thirteen buttons in two columns give seven rows, the last holding one button.
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_ShellCalculationButtonTitle, RequestId.Calculation);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_TopologyCalculationButtonTitle, RequestId.TopologyCalculation);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_FullCalculationButtonTitle, RequestId.CalculationClear);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_ClearButtonTitle, RequestId.ModelClear);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_CheckButtonTitle, RequestId.ModelCheck);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_DiffuseReflectionButtonTitle, RequestId.DiffuseReflection);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_DirectReflectionButtonTitle, RequestId.DirectReflection);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_ExportBimMLButtonTitle, RequestId.ExportBimML);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_ExportIFCButtonTitle, RequestId.ExportIFC);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_ImportButtonTitle, RequestId.Import);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_MappingDictionaryImportButtonTitle, RequestId.DictionaryImport);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_MappingDictionaryEditButtonTitle, RequestId.DictionaryEdit);
			AddRequestButton(m_ButtonsGrid, Constants.ManagePanel_MappingDictionaryCheckButtonTitle, RequestId.ApplyDictionary);

			m_LightingModelPanel.Children.Add(m_ButtonsGrid);

			m_LightingModelExpander.Children.Add(m_LightingModelPanel);
			m_MainPanel.Children.Add(m_LightingModelExpander);
		}

		private void SetupInfoPanel()
		{
			m_InfoExpander = new RevitStyleExpander(Constants.ManagePanel_InfoPanelTitle, m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

			m_InfoPanel = new StackPanel();
			m_InfoPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
			m_InfoPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

			// asks the handler for CalculationInfo: it fills the scene counts and the expected time
			var infoButtonGrid = new Grid();
			infoButtonGrid.Margin = new System.Windows.Thickness(5, 5, 5, 0);
			infoButtonGrid.ColumnDefinitions.Add(new ColumnDefinition());
			infoButtonGrid.ColumnDefinitions.Add(new ColumnDefinition());
			// Made by AddRequestButton, so this button is also in m_RequestButtons and is blocked
			// during a trace.
			AddRequestButton(infoButtonGrid, Constants.ManagePanel_InfoPanelTitle, RequestId.CalculationInfo);
			m_InfoPanel.Children.Add(infoButtonGrid);

			m_InfoTBX = Module1.CreateStyledTextBox();
			// Shows the empty info at first; UpdateCalculationInfo refreshes it once the handler
			// has filled the counts.
			m_InfoTBX.Text = m_CalculationInfo.ToString();
			m_InfoTBX.Height = 150;
			m_InfoTBX.Margin = new System.Windows.Thickness(5, 5, 5, 5);
			m_InfoTBX.VerticalContentAlignment = VerticalAlignment.Top;
			m_InfoTBX.TextWrapping = TextWrapping.NoWrap;
			m_InfoTBX.AcceptsReturn = true;
			m_InfoTBX.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
			m_InfoTBX.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			m_InfoTBX.IsReadOnly = true;
			m_InfoTBX.IsReadOnlyCaretVisible = false;
			m_InfoTBX.SelectionBrush = Brushes.White;
			m_InfoPanel.Children.Add(m_InfoTBX);

			m_InfoExpander.Children.Add(m_InfoPanel);
			m_MainPanel.Children.Add(m_InfoExpander);
		}

		// Adds a button that makes the given request, in the next cell of a two-column grid of buttons
		private void AddRequestButton(Grid _TargetGrid, string _Title, RequestId _Request)
		{
			// The cell comes from the number of children already in the grid: an even index opens
			// a new row in column 0, an odd one goes to column 1; index 3 lands in row 1, column
			// 1. This holds only while the grid contains nothing but these buttons.
			int index = _TargetGrid.Children.Count;
			if (index % 2 == 0)
				_TargetGrid.RowDefinitions.Add(new RowDefinition());

			var button = new Button();
			button.ToolTip = new ToolTip { Content = _Title };
			button.Content = _Title;
			button.Tag = _Request;
			button.Click += OnRequestButtonClick;
			button.Height = 30;
			// The 2.5 margin is put on the inner side of each cell only, so the two columns are
			// kept apart while the outer edges stay flush.
			button.Margin = new System.Windows.Thickness(index % 2 == 0 ? 0 : 2.5, 2.5, index % 2 == 0 ? 2.5 : 0, 2.5);
			Grid.SetRow(button, index / 2);
			Grid.SetColumn(button, index % 2);
			_TargetGrid.Children.Add(button);

			// Registered here so that BlockButtonsFromOutside reaches every request button.
			m_RequestButtons.Add(button);
		}
		#endregion

		#region Methods - static
		public static DockablePaneId GetPaneId()
		{
			return m_PaneId;
		}

		public static string GetPaneName()
		{
			return Constants.ManagePanel_LightingModelPanelTitle;
		}
		#endregion

		#region Methods - virtual
		/// <summary>
		/// Docks the page on the right, tabbed behind the Properties pane and shown by default.
		/// </summary>
		public virtual void SetupDockablePane(DockablePaneProviderData data)
		{
			data.FrameworkElement = this;
			data.InitialState = new DockablePaneState();
			data.InitialState.DockPosition = DockPosition.Right;
			data.InitialState.TabBehind = PropertiesDockablePane.GetPaneId();
			data.VisibleByDefault = true;
		}
		#endregion
	}
}
