/*
 * Builds and drives a Revit dockable pane, written as a WPF Page, that shows model properties, a
 * tree of analytical groups with check boxes, a reflection-type selector with colour legends, and
 * the active room-mapping dictionary name. The constructor builds the visual tree in code, section
 * by section, and keeps the controls in fields that the public Update methods later refill. User
 * actions do not touch the model here: each handler passes a RequestId to
 * Plugin_LightingModel.MakeRequest. The getters let callers read back the chosen reflection type,
 * the dictionary name and the tree's root items. The pane id and name are static, shared by all
 * instances and read through static getters when the pane is registered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenveRix.DockablePaneHelpers;
using Autodesk.Revit.DB.ExtensibleStorage;
using ZenveRix.LightingModel.Mapping;

using Grid = System.Windows.Controls.Grid;
using TextBox = System.Windows.Controls.TextBox;
using ComboBox = System.Windows.Controls.ComboBox;

namespace ZenveRix.LightingModel
{
	public class PropertiesDockablePane : System.Windows.Controls.Page, IDockablePaneProvider
	{
		#region Fields - private
		/// <summary>
		/// Plain flags that no logic in this class reads; InitializeComponent resets both to false,
		/// and callers read and write them through Visible and ClosedByViewChanging.
		/// </summary>
		private bool m_bVisibility = false;
		private bool m_bClosedByViewChanging = false;

		/// <summary>
		/// Loaded once from manifest resources and passed to every expander header, so they must be
		/// loaded before any Setup method builds an expander.
		/// </summary>
		private BitmapImage m_ArrowUpBitmapImage = null;
		private BitmapImage m_ArrowDownBitmapImage = null;

		private ScrollViewer m_MainScroll = null;
		/// <summary>
		/// Vertical stack that holds the four expanders, top to bottom, in the order the Setup
		/// methods add them; it sits inside m_MainScroll so the pane scrolls when taller than its
		/// dock.
		/// </summary>
		private StackPanel m_MainPanel = null;

		private RevitStyleExpander m_ModelPropertiesExpander = null;
		private StackPanel m_ModelPropertiesPanel = null;
		private Grid m_ModelPropertiesSettingsGrid = null;
		private TextBox m_ModelPropertiesTBX = null;
		private TextBox m_ModelPropertiesModelTypeTBX = null;
		private TextBox m_ModelPropertiesObjectsCountTBX = null;
		private TextBox m_ModelPropertiesFacesCountTBX = null;
		private TextBox m_ModelPropertiesGroupsCountTBX = null;

		private RevitStyleExpander m_GroupExpander = null;
		private StackPanel m_GroupPanel = null;
		private ListView m_GroupListView = null;
		private TreeView m_GroupTreeView = null;
		private Grid m_GroupButtonsGrid = null;
		private Button m_GroupApplyBTN = null;
		private Button m_GroupResetBTN = null;

		private RevitStyleExpander m_ReflectionExpander = null;
		private StackPanel m_ReflectionPanel = null;
		private Grid m_ReflectionSettingsGrid = null;
		private ComboBox m_ReflectionTypeCBX = null;

		/// <summary>
		/// The four legend grids share one column of the reflection panel; all start collapsed and
		/// UpdateView makes at most one visible.
		/// </summary>
		private Grid m_DiffuseColorScaleGrid = null;

		private Grid m_DirectColorScaleGrid = null;

		private Grid m_TotalColorScaleGrid = null;

		private Grid m_MappingColorScaleGrid = null;

		private Grid m_ReflectionButtonsGrid = null;
		private Button m_UpdateBTN = null;
		private Button m_ReflectionResetBTN = null;

		private RevitStyleExpander m_RoomMappingExpander = null;
		private StackPanel m_RoomMappingPanel = null;
		private Grid m_RoomMappingSettingsGrid = null;
		private TextBox m_RoomMappingTBX = null;

		private Grid m_RoomMappingButtonsGrid = null;
		private Button m_RoomMappingApplyBTN = null;
		private Button m_RoomMappingResetBTN = null;

		/// <summary>
		/// Static so GetPaneId and GetPaneName work before any pane instance exists; the static
		/// constructor fills both.
		/// </summary>
		private static DockablePaneId m_PaneId;
		private static string m_PaneName;
		#endregion

		#region Properties - public

		public bool Visible
		{
			get { return m_bVisibility; }
			set { m_bVisibility = value; }
		}

		public bool ClosedByViewChanging
		{
			get { return m_bClosedByViewChanging; }
			set { m_bClosedByViewChanging = value; }
		}
		#endregion



		#region Methods - public
		/// <summary>
		/// Returns the text of the selected entry. SelectedItem is null when nothing is selected,
		/// and ToString would then throw; setup selects index 0, and UpdateMapping moves the
		/// selection to 0 before it removes the mapping entry.
		/// </summary>
		public string GetReflectionType()
		{
			return m_ReflectionTypeCBX.SelectedItem.ToString();
		}


		/// <summary>
		/// Returns whatever UpdateMapping last wrote, which is an empty string until a dictionary
		/// name is set.
		/// </summary>
		public string GetMappingDictName()
		{
			return m_RoomMappingTBX.Text;
		}
		#endregion

		#region Methods - event
		/// <summary>
		/// Sends only the request id; no check-box state is passed with the request.
		/// </summary>
		private void OnGroupApplyButtonClick(object sender, RoutedEventArgs e)
		{
			Plugin_LightingModel.MakeRequest(RequestId.HideGroups);
		}

		/// <summary>
		/// Unhides all groups, then marks every list row checked. Clearing and re-adding the same
		/// objects makes the ListView rebuild its rows, so the check boxes bound to IsChecked show
		/// the new value even when the item raises no change notification.
		/// </summary>
		private void OnGroupResetButtonClick(object sender, RoutedEventArgs e)
		{
			Plugin_LightingModel.MakeRequest(RequestId.UnhideGroups);

			List<GroupListViewItem> _items = new List<GroupListViewItem>();
			foreach (GroupListViewItem item in m_GroupListView.Items)
			{
				item.IsChecked = true;
				_items.Add(item);
			}
			m_GroupListView.Items.Clear();

			foreach (GroupListViewItem item in _items)
			{
				m_GroupListView.Items.Add(item);
			}
		}

		/// <summary>
		/// Maps the first combo entry to a diffuse request and any other entry to a direct request;
		/// it changes no legend visibility.
		/// </summary>
		private void OnReflectionApplyButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			if (m_ReflectionTypeCBX.SelectedIndex == 0)
				Plugin_LightingModel.MakeRequest(RequestId.DiffuseReflection);
			else
				Plugin_LightingModel.MakeRequest(RequestId.DirectReflection);
		}

		private void OnReflectionResetButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			Plugin_LightingModel.MakeRequest(RequestId.ApplyShellColoring);
		}

		private void OnRoomMappingApplyButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			Plugin_LightingModel.MakeRequest(RequestId.ApplyDictionary);
		}

		private void OnRoomResetButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			Plugin_LightingModel.MakeRequest(RequestId.ApplySpaceColoring);
		}

		/// <summary>
		/// Fires for any selection change, including the programmatic reset to index 0 in
		/// UpdateMapping, so each change reruns UpdateView and sends a new request.
		/// </summary>
		private void OnReflectionComboboxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateView();
		}

		/// <summary>
		/// Reruns UpdateView for the current selection without changing it, so the same request can
		/// be sent again.
		/// </summary>
		private void OnUpdateButtonClick(object sender, RoutedEventArgs e)
		{
			UpdateView();
		}

		/// <summary>
		/// Attached through the tree's item template to the check box of each row, for both Checked
		/// and Unchecked, so each tick or untick sends one HideGroups request.
		/// </summary>
		private void OnTreeViewItemChanged(object sender, RoutedEventArgs e)
		{
			Plugin_LightingModel.MakeRequest(RequestId.HideGroups);
		}


		#endregion

		#region Methods - override
		/// <summary>
		/// Runs once for the type before first use; SetPaneName can replace the name later, and
		/// GetPaneName returns the value set last.
		/// </summary>
		static PropertiesDockablePane()
		{
			m_PaneId = new DockablePaneId(new Guid("{21946287-0C87-423A-BFCB-77FCBF0D3667}"));
			m_PaneName = "ALVIRIA:LAM Properties";
		}

		/// <summary>
		/// Builds the control tree synchronously, so the controls used by the Update methods exist
		/// once the constructor returns.
		/// </summary>
		public PropertiesDockablePane()
				: base()
		{
			InitializeComponent();
		}
		#endregion

		#region Methods - private

		/// <summary>
		/// GetManifestResourceStream looks up the exact resource name given and returns null when
		/// no resource has that name.
		/// </summary>
		private void InitializeImages()
		{
			var assembly = typeof(PropertiesDockablePane).Assembly;
			m_ArrowUpBitmapImage = Module1.LoadBitmapFromStream(assembly.GetManifestResourceStream("arrow-up.png"));
			m_ArrowDownBitmapImage = Module1.LoadBitmapFromStream(assembly.GetManifestResourceStream("arrow-down.png"));
		}


		/// <summary>
		/// Order matters: the images come first because each expander takes them, then the four
		/// sections in their top-to-bottom order, and the scroll viewer becomes the page content
		/// last.
		/// </summary>
		private void InitializeComponent()
		{
			InitializeImages();

			Visible = false;
			ClosedByViewChanging = false;


			m_MainScroll = new ScrollViewer();

			m_MainPanel = new StackPanel
			{
				Background = new SolidColorBrush(Colors.WhiteSmoke)
			};

			SetupModelPropertiesPanel();
			SetupGroupPanel();
			SetupReflectionsPanel();
			SetupRoomMappingPanel();

			m_MainScroll.Content = m_MainPanel;
			this.Content = m_MainScroll;
		}


		/// <summary>
		/// Read-only, non-wrapping multi-line box of fixed 150 height that UpdateModelProperties
		/// fills; scroll bars appear only when the text is larger than the box.
		/// </summary>
		private void SetupModelPropertiesPanel()
		{
			m_ModelPropertiesExpander = new RevitStyleExpander(Constants.ManagePanel_ModelProperties_Title, m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

			m_ModelPropertiesPanel = new StackPanel();
			m_ModelPropertiesPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
			m_ModelPropertiesPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

			m_ModelPropertiesTBX = new TextBox();
			m_ModelPropertiesTBX.Background = Brushes.White;

			m_ModelPropertiesTBX.Height = 150;
			m_ModelPropertiesTBX.VerticalContentAlignment = VerticalAlignment.Top;
			m_ModelPropertiesTBX.HorizontalContentAlignment = HorizontalAlignment.Left;
			m_ModelPropertiesTBX = Module1.CreateStyledTextBox();
			m_ModelPropertiesTBX.Text = "";
			m_ModelPropertiesTBX.TextWrapping = TextWrapping.NoWrap;
			m_ModelPropertiesTBX.AcceptsReturn = true;
			m_ModelPropertiesTBX.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
			m_ModelPropertiesTBX.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			m_ModelPropertiesTBX.IsReadOnly = true;
			m_ModelPropertiesTBX.IsReadOnlyCaretVisible = false;
			// A white selection brush on a white background keeps any selection in the read-only
			// box from showing.
			m_ModelPropertiesTBX.SelectionBrush = Brushes.White;

			m_ModelPropertiesTBX.MinHeight = 150;
			m_ModelPropertiesTBX.MaxHeight = 150;
			m_ModelPropertiesPanel.Children.Add(m_ModelPropertiesTBX);


			// The panel goes inside the expander, and the expander into the main stack, so this
			// section appears first in the pane.
			m_ModelPropertiesExpander.Children.Add(m_ModelPropertiesPanel);
			m_MainPanel.Children.Add(m_ModelPropertiesExpander);
		}


		/// <summary>
		/// The group section shows the tree built by SetupTreeView inside its own expander, added
		/// second to the main stack.
		/// </summary>
		private void SetupGroupPanel()
		{
			m_GroupExpander = new RevitStyleExpander(Constants.PropertiesDockablePane_Group_Expander_Title, m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

			m_GroupPanel = new StackPanel();
			m_GroupPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
			m_GroupPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

			SetupTreeView();

			m_GroupExpander.Children.Add(m_GroupPanel);
			m_MainPanel.Children.Add(m_GroupExpander);
		}

		private void SetupReflectionsPanel()
		{
			m_ReflectionExpander = new RevitStyleExpander(Constants.PropertiesDockablePane_Reflection_Expander_Title, m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

			m_ReflectionSettingsGrid = new Grid();
			m_ReflectionSettingsGrid.Margin = new System.Windows.Thickness(5, 5, 5, 5);
			m_ReflectionSettingsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_ReflectionSettingsGrid.ColumnDefinitions.Add(new ColumnDefinition());

			// Entries are added in a fixed order, and UpdateView and OnReflectionApplyButtonClick
			// branch on SelectedIndex, so indexes 0 to 4 stand for materials, diffuse, direct,
			// total and mapping; reordering these lines changes which request each entry sends.
			m_ReflectionTypeCBX = Module1.CreateStyledCombo();
			m_ReflectionTypeCBX.Items.Add(Constants.PropertiesDockablePane_Reflection_Materials_Type_Property_Value);
			m_ReflectionTypeCBX.Items.Add(Constants.PropertiesDockablePane_Reflection_Diffuse_Type_Property_Value);
			m_ReflectionTypeCBX.Items.Add(Constants.PropertiesDockablePane_Reflection_Direct_Type_Property_Value);
			m_ReflectionTypeCBX.Items.Add(Constants.PropertiesDockablePane_Reflection_Total_Type_Property_Value);
			m_ReflectionTypeCBX.Items.Add(Constants.PropertiesDockablePane_Reflection_Mapping_Type_Property_Value);
			// The index is set before the handler is attached, so construction does not send a
			// request.
			m_ReflectionTypeCBX.SelectedIndex = 0;
			m_ReflectionTypeCBX.Background = Brushes.White;
			m_ReflectionTypeCBX.SelectionChanged += OnReflectionComboboxSelectionChanged;
			Module1.AddPropertyRow(m_ReflectionSettingsGrid, Constants.PropertiesDockablePane_Reflection_Type_Property_Name, m_ReflectionTypeCBX);

			m_ReflectionPanel = new StackPanel();
			m_ReflectionPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
			m_ReflectionPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);
			m_ReflectionPanel.Children.Add(m_ReflectionSettingsGrid);

			// Clicking reruns UpdateView for the current selection; the button is right-aligned at
			// a fixed 100 by 30.
			m_UpdateBTN = new Button();
			m_UpdateBTN.ToolTip = new ToolTip { Content = Constants.PropertiesDockablePane_Reflection_Button_Apply };
			m_UpdateBTN.Click += OnUpdateButtonClick;
			m_UpdateBTN.Content = Constants.PropertiesDockablePane_Reflection_Button_Apply;
			m_UpdateBTN.HorizontalAlignment = HorizontalAlignment.Right;
			m_UpdateBTN.VerticalAlignment = VerticalAlignment.Center;
			m_UpdateBTN.Margin = new System.Windows.Thickness(0, 5, 5, 5);
			m_UpdateBTN.Height = 30;
			m_UpdateBTN.Width = 100;
			m_ReflectionPanel.Children.Add(m_UpdateBTN);


			#region Colorscale
			// Holds the four legends in rows 0 to 3 of a single column; rows of collapsed legends
			// take no space.
			var colorscalegrid = new Grid()
			{
				Margin = new System.Windows.Thickness(5, 5, 5, 5),
			};
			colorscalegrid.ColumnDefinitions.Add(new ColumnDefinition());
			colorscalegrid.RowDefinitions.Add(new RowDefinition());
			colorscalegrid.RowDefinitions.Add(new RowDefinition());
			colorscalegrid.RowDefinitions.Add(new RowDefinition());
			colorscalegrid.RowDefinitions.Add(new RowDefinition());

			#region Diffuse

			// Each band pairs a value key with a colour and an alpha: the colour's red, green and
			// blue bytes and the band's second item, cast to byte, form the WPF colour.
			// Dictionary.Add throws if two bands share a key.
			var diffuseBands = Dictionary.LoadDiffuseScale();
			var diffuseColors = new Dictionary<double, System.Windows.Media.Color>();
			foreach (var i in diffuseBands)
           {
				byte r = i.Value.Item1.Red;
				byte g = i.Value.Item1.Green;
				byte b = i.Value.Item1.Blue;
				byte a = (byte)i.Value.Item2;
				System.Windows.Media.Color col = System.Windows.Media.Color.FromArgb(a, r, g, b);
				diffuseColors.Add(i.Key, col);
			}
			// Passing false draws this legend as one continuous gradient rather than separate
			// cells.
			m_DiffuseColorScaleGrid = CreateColorBar("Диффузное", diffuseColors, false);
			m_DiffuseColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
			AddGridChild(colorscalegrid, m_DiffuseColorScaleGrid, 0, 0);
			#endregion

			#region Direct

			// Built the same way as the diffuse legend, from the direct scale, and placed in row
			// 1.
			var directBands = Dictionary.LoadDirectScale();
			var directColors = new Dictionary<double, System.Windows.Media.Color>();
			foreach (var i in directBands)
			{
				byte r = i.Value.Item1.Red;
				byte g = i.Value.Item1.Green;
				byte b = i.Value.Item1.Blue;
				byte a = (byte)i.Value.Item2;
				System.Windows.Media.Color col = System.Windows.Media.Color.FromArgb(a, r, g, b);
				directColors.Add(i.Key, col);
			}
			m_DirectColorScaleGrid = CreateColorBar("Направленное", directColors, false);
			m_DirectColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
			AddGridChild(colorscalegrid, m_DirectColorScaleGrid, 1, 0);
			#endregion
			colorscalegrid.HorizontalAlignment = HorizontalAlignment.Center;

			#region Mapping

			// The mapping legend has two fixed cells: key 0 takes the invalid colour and key 1 the
			// valid colour, both at alpha 100 of 255.
			var mapBands = Dictionary.LoadMapScale();
			var valid = Dictionary.ColorValid;
			var invalid = Dictionary.ColorInvalid;
			
			var mapColors = new Dictionary<double, System.Windows.Media.Color>();

			byte r1= invalid.Red;
			byte g1= invalid.Green;
			byte b1= invalid.Blue;
			System.Windows.Media.Color col1 = System.Windows.Media.Color.FromArgb(100, r1, g1, b1);
			mapColors.Add(0, col1);

			byte r2 = valid.Red;
			byte g2 = valid.Green;
			byte b2 = valid.Blue;
			System.Windows.Media.Color col2 = System.Windows.Media.Color.FromArgb(100, r2, g2, b2);
			mapColors.Add(1, col2);

			m_MappingColorScaleGrid = CreateColorBar("Маппинг", mapColors, true);
			m_MappingColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
			AddGridChild(colorscalegrid, m_MappingColorScaleGrid, 2, 0);
			#endregion

			#region Total
			var totalColors = new Dictionary<double, System.Windows.Media.Color>();
			// The total legend uses fixed pure red for 0 and pure green for 1, both at alpha 100,
			// and is drawn as two flat cells.
			System.Windows.Media.Color invalidColor = System.Windows.Media.Color.FromArgb(100, 255, 0, 0);
			totalColors.Add(0, invalidColor);
			System.Windows.Media.Color validColor = System.Windows.Media.Color.FromArgb(100, 0, 255, 0);
			totalColors.Add(1, validColor);
			m_TotalColorScaleGrid = CreateColorBar("Суммарное", totalColors, true);
			m_TotalColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
			AddGridChild(colorscalegrid, m_TotalColorScaleGrid, 3, 0);
			#endregion

			#endregion
			m_ReflectionPanel.Children.Add(colorscalegrid);


			m_ReflectionExpander.Children.Add(m_ReflectionPanel);
			m_MainPanel.Children.Add(m_ReflectionExpander);
		}
		/// <summary>
		/// Section that shows the active dictionary name, apply and reset buttons, and a mapping
		/// legend that stays visible regardless of the reflection combo.
		/// </summary>
		private void SetupRoomMappingPanel()
		{
			m_RoomMappingExpander = new RevitStyleExpander(Constants.PropertiesDockablePane_Room_Expander_Title, m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);


			m_RoomMappingPanel = new StackPanel();
			m_RoomMappingPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
			m_RoomMappingPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

			m_RoomMappingSettingsGrid = new Grid();
			m_RoomMappingSettingsGrid.Margin = new System.Windows.Thickness(5, 5, 5, 5);
			m_RoomMappingSettingsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_RoomMappingSettingsGrid.ColumnDefinitions.Add(new ColumnDefinition());

			// Read-only and not focusable, so only UpdateMapping changes the text.
			m_RoomMappingTBX = CreateTextbox();
			m_RoomMappingTBX.Text = "";
			m_RoomMappingTBX.IsReadOnly = true;
			m_RoomMappingTBX.IsReadOnlyCaretVisible = false;
			m_RoomMappingTBX.Focusable = false;
			m_RoomMappingTBX.SelectionBrush = Brushes.White;
			m_RoomMappingTBX.VerticalContentAlignment = VerticalAlignment.Center;
			m_RoomMappingTBX.HorizontalContentAlignment = HorizontalAlignment.Left;
			m_RoomMappingTBX.Background = Brushes.White;

			Module1.AddPropertyRow(m_RoomMappingSettingsGrid, Constants.PropertiesDockablePane_Room_Dict_Property_Name, m_RoomMappingTBX);

			m_RoomMappingPanel.Children.Add(m_RoomMappingSettingsGrid);

			// Four equal columns with the buttons in columns 2 and 3 keep both buttons in the
			// right half of the row.
			m_RoomMappingButtonsGrid = new Grid();
			m_RoomMappingButtonsGrid.Margin = new System.Windows.Thickness(5, 5, 5, 5);
			m_RoomMappingButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_RoomMappingButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_RoomMappingButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_RoomMappingButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			m_RoomMappingButtonsGrid.RowDefinitions.Add(new RowDefinition());

			m_RoomMappingApplyBTN = new Button();
			m_RoomMappingApplyBTN.ToolTip = new ToolTip { Content = Constants.PropertiesDockablePane_Room_Button_Apply };
			m_RoomMappingApplyBTN.Click += OnRoomMappingApplyButtonClick;
			m_RoomMappingApplyBTN.Content = Constants.PropertiesDockablePane_Room_Button_Apply;
			Grid.SetRow(m_RoomMappingApplyBTN, 0);
			Grid.SetColumn(m_RoomMappingApplyBTN, 2);
			m_RoomMappingButtonsGrid.Children.Add(m_RoomMappingApplyBTN);

			m_RoomMappingResetBTN = new Button();
			m_RoomMappingResetBTN.ToolTip = new ToolTip { Content = Constants.PropertiesDockablePane_Room_Button_Reset };
			m_RoomMappingResetBTN.Click += OnRoomResetButtonClick;
			m_RoomMappingResetBTN.Content = Constants.PropertiesDockablePane_Room_Button_Reset;
			Grid.SetRow(m_RoomMappingResetBTN, 0);
			Grid.SetColumn(m_RoomMappingResetBTN, 3);
			m_RoomMappingButtonsGrid.Children.Add(m_RoomMappingResetBTN);

			m_RoomMappingPanel.Children.Add(m_RoomMappingButtonsGrid);

			   
					// Builds a second mapping legend for this section, separate from
					// m_MappingColorScaleGrid, because a WPF element can have only one parent and
					// so one legend cannot sit in both panels.
					var mapBands = Dictionary.LoadMapScale();
					var valid = Dictionary.ColorValid;
					var invalid = Dictionary.ColorInvalid;
			
					var mapColors = new Dictionary<double, System.Windows.Media.Color>();

					byte r1= invalid.Red;
					byte g1= invalid.Green;
					byte b1= invalid.Blue;
					System.Windows.Media.Color col1 = System.Windows.Media.Color.FromArgb(100, r1, g1, b1);
					mapColors.Add(0, col1);

					byte r2 = valid.Red;
					byte g2 = valid.Green;
					byte b2 = valid.Blue;
					System.Windows.Media.Color col2 = System.Windows.Media.Color.FromArgb(100, r2, g2, b2);
					mapColors.Add(1, col2);

					var mapColorScaleGrid = CreateColorBar("Маппинг", mapColors, true);
					mapColorScaleGrid.HorizontalAlignment = HorizontalAlignment.Center;
					m_RoomMappingPanel.Children.Add(mapColorScaleGrid);




			m_RoomMappingExpander.Children.Add(m_RoomMappingPanel);
			m_MainPanel.Children.Add(m_RoomMappingExpander);
		}

		/// <summary>
		/// Appends one row of height 21 per call; the new row index is the row count before adding,
		/// so a grid with two rows puts the new pair in row 2. The name box goes in column 0 and
		/// the control in column 1, so the grid needs two column definitions.
		/// </summary>
		private void AddPropertyToGrid(Grid _TargetGrid, string _PropertyName, Control _PropertyControl)
		{
			/*
			 * ||===============================================||
			 * || [_PropertyName] ||             [_PropertyControl]||
			 * || [...] ||             [...]||
			 * ||===============================================||
			 */

			// Get number of new row
			int _RowNumber = _TargetGrid.RowDefinitions.Count;

			// Define new Grid row
			var _Row = new RowDefinition();
			_Row.Height = new System.Windows.GridLength(21);
			_TargetGrid.RowDefinitions.Add(_Row);

			// Create 1st TBX (Property name)
			TextBox _PropertyNameTBX = CreateTextbox();
			_PropertyNameTBX.Text = _PropertyName;
			_PropertyNameTBX.IsReadOnly = true;
			_PropertyNameTBX.IsReadOnlyCaretVisible = false;
			_PropertyNameTBX.Focusable = false;

			_PropertyNameTBX.SelectionBrush = Brushes.White;
			_PropertyNameTBX.VerticalContentAlignment = VerticalAlignment.Center;
			_PropertyNameTBX.HorizontalContentAlignment = HorizontalAlignment.Left;
			_PropertyNameTBX.Background = Brushes.White;


			// Set row and column of controls
			Grid.SetRow(_PropertyNameTBX, _RowNumber);
			Grid.SetRow(_PropertyControl, _RowNumber);
			Grid.SetColumn(_PropertyNameTBX, 0);
			Grid.SetColumn(_PropertyControl, 1);

			// Add controls
			_TargetGrid.Children.Add(_PropertyNameTBX);
			_TargetGrid.Children.Add(_PropertyControl);
		}

		/// <summary>
		/// Shared text-box look: white background, height 20, text centred vertically and
		/// left-aligned.
		/// </summary>
		private TextBox CreateTextbox()
		{
			var tbx = new TextBox();
			tbx.Background = Brushes.White;
			tbx.Height = 20;
			tbx.VerticalContentAlignment = VerticalAlignment.Center;
			tbx.HorizontalContentAlignment = HorizontalAlignment.Left;
			return tbx;
		}

		/// <summary>
		/// Builds a three-column GridView, with a check box bound to IsChecked, then Id and Name of
		/// each GroupListViewItem, and creates m_GroupListView with it inside the group panel.
		/// </summary>
		private void SetupListView()
		{
			// Setup grid view
			var grid = new System.Windows.Controls.GridView() { AllowsColumnReorder = true };

			//---------------------

			// Set column with checkbox
			var column_isvis = new System.Windows.Controls.GridViewColumn();

			// The factory produces a fresh CheckBox for each row from this template, each bound to
			// that row's item.
			FrameworkElementFactory checkBoxFactory = new FrameworkElementFactory(typeof(CheckBox));
			checkBoxFactory.Name = "aCheckBox";
			checkBoxFactory.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding("IsChecked"));
			System.Windows.DataTemplate dataTmpl = new System.Windows.DataTemplate();
			dataTmpl.VisualTree = checkBoxFactory;

			column_isvis.Header = "";
			column_isvis.Width = 30;
			column_isvis.CellTemplate = dataTmpl;

			grid.Columns.Add(column_isvis);

			//---------------------

			// Set column "№"
			var column_number = new System.Windows.Controls.GridViewColumn();
			column_number.Header = "#";
			column_number.Width = 30;
			column_number.DisplayMemberBinding = new System.Windows.Data.Binding("Id");

			grid.Columns.Add(column_number);

			//---------------------

			// Set column "Name"
			var column_name = new System.Windows.Controls.GridViewColumn();
			column_name.Header = "Название";
			column_name.DisplayMemberBinding = new System.Windows.Data.Binding("Name");

			grid.Columns.Add(column_name);

			//---------------------

			#region Create
			m_GroupListView = new ListView();
			m_GroupListView.Height = 150;
			m_GroupListView.View = grid;

			m_GroupPanel.Children.Add(m_GroupListView);
			#endregion
		}


		/// <summary>
		/// The HierarchicalDataTemplate's ItemsSource binding on Children lets one template draw
		/// every nested level of GroupTreeViewItem.
		/// </summary>
		private void SetupTreeView()
		{
			#region Create
			m_GroupTreeView = new TreeView
			{
				MinHeight = 150
			};

			var dataTemplate = new HierarchicalDataTemplate()
			{
				ItemsSource = new System.Windows.Data.Binding("Children")
			};
			{
				FrameworkElementFactory panelFactory = new FrameworkElementFactory(typeof(StackPanel));
				{
					panelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

					FrameworkElementFactory checkBoxFactory = new FrameworkElementFactory(typeof(CheckBox))
					{
						Name = "aCheckBox"
					};
					checkBoxFactory.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding("IsChecked"));
					// The check box takes no keyboard focus, so focus stays with the tree item.
					checkBoxFactory.SetValue(FrameworkElement.FocusableProperty, false);
					checkBoxFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
					checkBoxFactory.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(OnTreeViewItemChanged));
					checkBoxFactory.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(OnTreeViewItemChanged));

					panelFactory.AppendChild(checkBoxFactory);

					FrameworkElementFactory textFactory = new FrameworkElementFactory(typeof(TextBlock))
					{
						Name = "aTextBlock"
					};
					textFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 1, 0, 1));
					textFactory.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Name"));

					panelFactory.AppendChild(textFactory);
				}
				dataTemplate.VisualTree = panelFactory;
			}

			m_GroupTreeView.ItemTemplate = dataTemplate;
			// Starts with an empty collection so the tree has a source until UpdateTreeView
			// replaces it.
			m_GroupTreeView.ItemsSource = new ObservableCollection<GroupTreeViewItem>();

			m_GroupPanel.Children.Add(m_GroupTreeView);
			#endregion
		}



		//==================================================

		private void CreateListViewItem(string name, bool isChecked)
		{
			// Ids are 1-based and follow insertion order: the first item gets 1, the third gets 3.
			var item = new GroupListViewItem();

			item.Id = m_GroupListView.Items.Count + 1;
			item.Name = name;
			item.IsChecked = isChecked;

			m_GroupListView.Items.Add(item);
		}

		/// <summary>
		/// Builds a legend: a name label on top, then a bar in column 0 and value labels in column
		/// 1, both 150 high. When solid is false the bar is one vertical gradient; when true it is
		/// a stack of equal flat cells, one per colour. Colours and labels both follow the
		/// dictionary's enumeration order, top to bottom.
		/// </summary>
		private Grid CreateColorBar(string name, Dictionary<double, System.Windows.Media.Color> colors, bool solid)
		{
			var colorscalegrid = new Grid()
			{
				Margin = new System.Windows.Thickness(5, 5, 5, 5),
			};
			colorscalegrid.ColumnDefinitions.Add(new ColumnDefinition()
			{
				Width = new System.Windows.GridLength(1, GridUnitType.Auto)
			});
			colorscalegrid.RowDefinitions.Add(new RowDefinition());
			colorscalegrid.RowDefinitions.Add(new RowDefinition());

			var nameLabel = new Label();
			nameLabel.Content = name;
			nameLabel.HorizontalAlignment = HorizontalAlignment.Center;
			AddGridChild(colorscalegrid, nameLabel, 0, 0);

			var valuePanel = new Grid()
			{
				Margin = new System.Windows.Thickness(5, 5, 5, 5),
			};
			valuePanel.ColumnDefinitions.Add(new ColumnDefinition()
			{
				Width = new System.Windows.GridLength(1, GridUnitType.Auto)
			});
			valuePanel.ColumnDefinitions.Add(new ColumnDefinition()
			{
				Width = new System.Windows.GridLength(1, GridUnitType.Auto)
			});
			valuePanel.RowDefinitions.Add(new RowDefinition());
			valuePanel.HorizontalAlignment = HorizontalAlignment.Center;
			valuePanel.Height = 150;


			if (!solid)
			{
				var colorBar = new Canvas
				{
					Width = 35,
					Height = valuePanel.Height
				};

				// StartPoint (0,0) to EndPoint (0,1) runs the gradient from top to bottom, so the
				// first colour is at the top.
				var backgroundGradient = new LinearGradientBrush
				{
					StartPoint = new System.Windows.Point(0, 0),
					EndPoint = new System.Windows.Point(0, 1)
				};

				int j = 0;
				foreach (var color in colors)
				{
					var colorStep = new GradientStop();

					colorStep.Color = color.Value;

					// Spaces stops evenly from 0 at the top to 1 at the bottom: with five colours,
					// j runs 0 to 4 and offsets are 0, 0.25, 0.5, 0.75 and 1. Multiplying by 1.0
					// makes the division floating point.
					colorStep.Offset = j / ((colors.Count - 1) * 1.0);
					backgroundGradient.GradientStops.Add(colorStep);
					j++;
				}

				colorBar.Background = backgroundGradient;

				AddGridChild(valuePanel, colorBar, 0, 0);
			}
			else
			{
				var colorBar = new Grid();

				var column = new ColumnDefinition();
				colorBar.ColumnDefinitions.Add(column);
				int j = 0;
				foreach (var color in colors)
				{
					// Star rows share the bar height equally; the explicit cell height uses
					// integer division, so two colours give 150 / 2 = 75 and seven give 21, which
					// totals 147.
					var row = new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) };
					colorBar.RowDefinitions.Add(row);
					var colorCell = new Canvas
					{
						Width = 35,
						Height = 150 / colors.Count
					};

					colorCell.Background = new SolidColorBrush(color.Value);
					AddGridChild(colorBar, colorCell, j, 0);
					j++;
				}

				AddGridChild(valuePanel, colorBar, 0, 0);
			}

			var maxVal = new Grid()
			{
				Margin = new System.Windows.Thickness(5, 0, 0, 0),
			};
			maxVal.ColumnDefinitions.Add(new ColumnDefinition());
			maxVal.Height = valuePanel.Height;

			// One star row per colour, matching the bar; the first label is pinned to the top and
			// the last to the bottom so the end values line up with the bar's ends, and middle
			// labels are centred in their rows. With a single colour, cnt 0 takes the first
			// branch, so that label is top-aligned.
			int cnt = 0;
			foreach (var item in colors)
			{
				var row = new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) };
				maxVal.RowDefinitions.Add(row);

				var maxLabel = new TextBlock();
				// double.ToString uses the current culture, so 0.5 may show as "0,5".
				maxLabel.Text = item.Key.ToString();
				maxLabel.FontSize = 10;
				maxLabel.HorizontalAlignment = HorizontalAlignment.Center;
				if(cnt == 0) maxLabel.VerticalAlignment = VerticalAlignment.Top;
				else if(cnt == colors.Count-1) maxLabel.VerticalAlignment = VerticalAlignment.Bottom;
				else maxLabel.VerticalAlignment = VerticalAlignment.Center;
				AddGridChild(maxVal, maxLabel, cnt, 0);
				cnt++;
			}

			AddGridChild(valuePanel, maxVal, 0, 1);

			AddGridChild(colorscalegrid, valuePanel, 1, 0);

			return colorscalegrid;
		}

		/// <summary>
		/// Sets the attached row and column and then adds the element; WPF clamps an index past the
		/// grid's definitions to the last row or column.
		/// </summary>
		static void AddGridChild(Grid grid, UIElement uiElement, int row, int column)
		{
			Grid.SetRow(uiElement, row);
			Grid.SetColumn(uiElement, column);
			grid.Children.Add(uiElement);
		}
		#endregion

		#region Methods - updators
		/// <summary>
		/// Shows the legend for the selected index and sends the matching request: 0 hides all
		/// legends and asks for shell colouring, 1 diffuse, 2 direct, 3 total. Any other index,
		/// normally 4 for mapping, shows the mapping legend and applies the dictionary; a
		/// SelectedIndex of -1 also falls into that last branch.
		/// </summary>
		public void UpdateView()
		{
			if (m_ReflectionTypeCBX.SelectedIndex == 0)
			{
				m_DiffuseColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_DirectColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_MappingColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_TotalColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				Plugin_LightingModel.MakeRequest(RequestId.ApplyShellColoring);
			}
			else if (m_ReflectionTypeCBX.SelectedIndex == 1)
			{
				m_DiffuseColorScaleGrid.Visibility = System.Windows.Visibility.Visible;
				m_DirectColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_MappingColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_TotalColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				Plugin_LightingModel.MakeRequest(RequestId.DiffuseReflection);
			}
			else if (m_ReflectionTypeCBX.SelectedIndex == 2)
			{
				m_DiffuseColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_DirectColorScaleGrid.Visibility = System.Windows.Visibility.Visible;
				m_MappingColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_TotalColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				Plugin_LightingModel.MakeRequest(RequestId.DirectReflection);
			}
			else if (m_ReflectionTypeCBX.SelectedIndex == 3)
			{
				m_DiffuseColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_DirectColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_MappingColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_TotalColorScaleGrid.Visibility = System.Windows.Visibility.Visible;
				Plugin_LightingModel.MakeRequest(RequestId.TotalReflection);
			}
			else
			{
				m_DiffuseColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_DirectColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				m_MappingColorScaleGrid.Visibility = System.Windows.Visibility.Visible;
				m_TotalColorScaleGrid.Visibility = System.Windows.Visibility.Collapsed;
				Plugin_LightingModel.MakeRequest(RequestId.ApplyDictionary);
			}
		}

		/// <summary>
		/// Builds one text block of "label: value" lines in a fixed order: type, parent view,
		/// creation time, then object, face and group counts. A missing key still writes its label
		/// with an empty value, so the layout stays the same, and blank lines after type and after
		/// creation time split the text into three groups. Example: only Type and Objects given
		/// yields a type line with its value, a blank line, empty parent and time lines, a blank
		/// line, an objects line with its value, then empty face and group lines.
		/// </summary>
		public void UpdateModelProperties(Dictionary<string, string> properties)
		{
			string text = string.Empty;

			//Тип модели
			if (properties.ContainsKey("Type"))
			{
				string val = properties["Type"];
				string prop = Constants.ManagePanel_ModelProperties_Type;
				string format = "{0}: {1}\r\n";
				text += string.Format(format, prop, val);
			}
			else
				text += string.Format("{0}:\r\n", Constants.ManagePanel_ModelProperties_Type);
			text += string.Format("\r\n");

			//Вид-родитель
			if (properties.ContainsKey("Parent"))
			{
				string val = properties["Parent"];
				string prop = Constants.ManagePanel_ModelProperties_ParentView;
				string format = "{0}: {1}\r\n";
				text += string.Format(format, prop, val);
			}
			else
				text += string.Format("{0}:\r\n", Constants.ManagePanel_ModelProperties_ParentView);

			//Дата создания
			if (properties.ContainsKey("CreationDateTime"))
			{
				string val = properties["CreationDateTime"];
				string prop = Constants.ManagePanel_ModelProperties_CreationDateTime;
				string format = "{0}: {1}\r\n";
				text += string.Format(format, prop, val);
			}
			else
				text += string.Format("{0}:\r\n", Constants.ManagePanel_ModelProperties_CreationDateTime);
			text += string.Format("\r\n");

			//Кол-во объектов
			if (properties.ContainsKey("Objects"))
			{
				string val = properties["Objects"];
				string prop = Constants.ManagePanel_ModelProperties_ObjectsCount;
				string format = "{0}: {1}\r\n";
				text += string.Format(format, prop, val);
			}
			else
				text += string.Format("{0}:\r\n", Constants.ManagePanel_ModelProperties_ObjectsCount);

			//Кол-во поверхностей
			if (properties.ContainsKey("Faces"))
			{
				string val = properties["Faces"];
				string prop = Constants.ManagePanel_ModelProperties_FacesCount;
				string format = "{0}: {1}\r\n";
				text += string.Format(format, prop, val);
			}
			else
				text += string.Format("{0}:\r\n", Constants.ManagePanel_ModelProperties_FacesCount);

			//Кол-во групп
			if (properties.ContainsKey("Groups"))
			{
				string val = properties["Groups"];
				string prop = Constants.ManagePanel_ModelProperties_GroupsCount;
				string format = "{0}: {1}\r\n";
				text += string.Format(format, prop, val);
			}
			else
				text += string.Format("{0}:\r\n", Constants.ManagePanel_ModelProperties_GroupsCount);

			//Словарь маппинга
			if (properties.ContainsKey("Mapping") && !string.IsNullOrEmpty(properties["Mapping"]))
			{
				string val = properties["Mapping"];
				string prop = Constants.ManagePanel_ModelProperties_MappingDictName;
				string format = "{0}: {1}\r\n";
				text += string.Format(format, prop, val);
			}


			m_ModelPropertiesTBX.Text = text;
		}

		/// <summary>
		/// Two passes: the first makes a checked root for each group whose GetGroupId is
		/// InvalidElementId, keyed by the group's own element id; the second adds each group whose
		/// parent id is one of those roots as a checked child. Only two levels appear: with A
		/// having no parent, B under A and C under B, the tree shows A with child B, and C is left
		/// out. The new collection replaces ItemsSource rather than editing the old one.
		/// </summary>
		public void UpdateTreeView(List<DataStorage> groups)
		{
			ObservableCollection<GroupTreeViewItem> _items = new ObservableCollection<GroupTreeViewItem>();

			Dictionary<ElementId, GroupTreeViewItem> parents = new Dictionary<ElementId, GroupTreeViewItem>();

			for (int i = 0; i < groups.Count; i++)
			{
                if (AnalyticalGroupEntityManager.GetGroupId(groups[i]) == ElementId.InvalidElementId)
                {
					var item = new GroupTreeViewItem();

					item.IsChecked = true;
					item.Name = AnalyticalGroupEntityManager.GetName(groups[i]);

					// Dictionary.Add throws if two root groups share an element id.
					parents.Add(groups[i].Id, item);
				}				
			}

			for (int i = 0; i < groups.Count; i++)
			{
				ElementId parent = AnalyticalGroupEntityManager.GetGroupId(groups[i]);

				if (parent != ElementId.InvalidElementId && parents.ContainsKey(parent))
				{
					var item = new GroupTreeViewItem();

					item.IsChecked = true;
					item.Name = AnalyticalGroupEntityManager.GetName(groups[i]);

					parents[parent].Children.Add(item);
				}					
			}

			foreach (var x in parents)
            {
				_items.Add(x.Value);
			}

			m_GroupTreeView.ItemsSource = _items;
		}

		/// <summary>
		/// Clears the list first, so ids restart at 1 and follow the order of groups.
		/// </summary>
		public void UpdateListView(List<DataStorage> groups)
		{
			m_GroupListView.Items.Clear();
			for (int i = 0; i < groups.Count; i++)
			{
				string name = AnalyticalGroupEntityManager.GetName(groups[i]);
				CreateListViewItem(name, true);
			}
		}


		/// <summary>
		/// The mapping entry stays in the combo only while a dictionary name is set. When the name
		/// is cleared and mapping is selected, index 0 is chosen first; that fires SelectionChanged
		/// and UpdateView with shell colouring, and the removed entry is never left selected.
		/// Re-adding appends the entry at the end, index 4 after the four fixed entries.
		/// </summary>
		public void UpdateMapping(string dictName)
		{
			m_RoomMappingTBX.Text = dictName;
			if (string.IsNullOrEmpty(dictName))
			{
				if (Equals(m_ReflectionTypeCBX.SelectedItem, Constants.PropertiesDockablePane_Reflection_Mapping_Type_Property_Value))
					m_ReflectionTypeCBX.SelectedIndex = 0;
				if (m_ReflectionTypeCBX.Items.Contains(Constants.PropertiesDockablePane_Reflection_Mapping_Type_Property_Value))
					m_ReflectionTypeCBX.Items.Remove(Constants.PropertiesDockablePane_Reflection_Mapping_Type_Property_Value);
			}
			else
			{
				if (!m_ReflectionTypeCBX.Items.Contains(Constants.PropertiesDockablePane_Reflection_Mapping_Type_Property_Value))
					m_ReflectionTypeCBX.Items.Add(Constants.PropertiesDockablePane_Reflection_Mapping_Type_Property_Value);
			}
		}
		#endregion

		#region Methods - getters
		/// <summary>
		/// TreeView.Items holds only the root nodes, so children are reached through each node's
		/// Children.
		/// </summary>
		public List<GroupTreeViewItem> GetTreeViewItems()
		{
			var items = new List<GroupTreeViewItem>();
			foreach (GroupTreeViewItem item in m_GroupTreeView.Items)
			{
				items.Add(item);
			}
			return items;
		}
		#endregion

		#region Methods - static
		/// <summary>
		/// Static, so the new name applies to all instances and to later GetPaneName calls.
		/// </summary>
		public static void SetPaneName(string _Name)
		{
			m_PaneName = _Name;
		}

		public static DockablePaneId GetPaneId()
		{
			return m_PaneId;
		}

		public static string GetPaneName()
		{
			return m_PaneName;
		}
		#endregion

		#region Methods - virtual
		/// <summary>
		/// Docks the pane on the right, tabbed behind the Project Browser, with this page as its
		/// content and hidden until it is shown.
		/// </summary>
		public virtual void SetupDockablePane(DockablePaneProviderData data)
		{
			data.FrameworkElement = this;
			data.InitialState = new DockablePaneState();
			data.InitialState.DockPosition = DockPosition.Right;
			data.InitialState.TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser;
			data.VisibleByDefault = false;
		}
		#endregion
	}
}
