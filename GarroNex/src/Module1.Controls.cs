/*
 * Static WPF helpers on the shared partial Module1 class that build preconfigured controls and
 * place them in grids. Most creators set text, height and a new FontFamily with LineSpacing 1.0.
 * Read-only label boxes attach OnSelectionChanged, and image buttons attach
 * OnImageButtonImageChange. CreateGrid or a caller-made grid feeds AddToGrid and AddPropertyRow,
 * which set attached Row and Column values before adding the child. Small utilities load bitmaps,
 * mask device codes, compare exact runtime types and set the shared mAutoActivationEnabled flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using static System.Windows.Controls.Grid;

internal partial class Module1
{
    /// <summary>
    /// Zero or negative counts skip the do-while loops, so no definitions are added. CreateGrid(2,
    /// 3) yields 3 columns and 2 rows, each with WPF's default 1* size.
    /// </summary>
    internal static Grid CreateGrid(int qRows, int qColumns)
    {
        int rowsLeft, columnsLeft;
        Grid grid = new Grid();
        if (0 < qColumns)
        {
            columnsLeft = qColumns;
            do
            {
                ColumnDefinition column = new ColumnDefinition();
                grid.ColumnDefinitions.Add(column);
                columnsLeft--;
            }
            while (columnsLeft > 0);
        }

        if (0 < qRows)
        {
            rowsLeft = qRows;
            do
            {
                RowDefinition row = new RowDefinition();
                grid.RowDefinitions.Add(row);
                rowsLeft--;
            }
            while (rowsLeft > 0);
        }

        return grid;
    }

    /// <summary>
    /// Row and Column are attached properties on the element, so they can be set before it joins
    /// grid.Children.
    /// </summary>
    internal static void AddToGrid(Grid grid, int nRow, int nColumn, UIElement elem)
    {
        SetRow(elem, nRow);
        SetColumn(elem, nColumn);
        grid.Children.Add(elem);
    }

    /// <summary>
    /// Builds a read-only TextBox used as a label. OnSelectionChanged collapses any selection the
    /// user drags in it.
    /// </summary>
    internal static TextBox CreateLabel(string text, int height)
    {
        TextBox textBox = new TextBox();
        textBox.Text = text;
        textBox.Height = height;
        textBox.IsReadOnly = true;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        textBox.FontFamily = fontFamily;
        textBox.SelectionChanged += OnSelectionChanged;
        return textBox;
    }

    /// <summary>
    /// Same as CreateLabel, except the border thickness is zero, so the text shows without a frame.
    /// </summary>
    internal static TextBox CreateHeadline(string text, int height)
    {
        TextBox textBox = new TextBox();
        textBox.Text = text;
        textBox.Height = height;
        textBox.IsReadOnly = true;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        textBox.FontFamily = fontFamily;
        textBox.SelectionChanged += OnSelectionChanged;
        textBox.BorderThickness = new Thickness(0.0);
        return textBox;
    }

    internal static TextBox CreateTextBox(string text, int height)
    {
        TextBox textBox = new TextBox();
        textBox.Text = text;
        textBox.Height = height;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        textBox.FontFamily = fontFamily;
        return textBox;
    }

    /// <summary>
    /// Builds the same editable box as CreateTextBox and returns a plain TextBox.
    /// </summary>
    internal static TextBox CreateTextBoxToWPF(string text, int height)
    {
        TextBox textBox = new TextBox();
        textBox.Text = text;
        textBox.Height = height;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        textBox.FontFamily = fontFamily;
        return textBox;
    }

    internal static TextBoxToWPF CreateTimeTextBox(string text, int height)
    {
        TextBoxToWPF textBox = new TextBoxToWPF();
        textBox.Mask = "00:00:00";
        textBox.Text = text;
        textBox.Height = height;
        return textBox;
    }

    /// <summary>
    /// With a null list the combo is left empty and no selection is set. Otherwise the first item
    /// is selected.
    /// </summary>
    internal static ComboBox CreateCombo(List<string> values, int height)
    {
        ComboBox comboBox = new ComboBox();
        if (values != null)
        {
            foreach (string item in values)
            {
                comboBox.Items.Add(item);
            }

            comboBox.SelectedIndex = 0;
        }

        comboBox.Height = height;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        comboBox.FontFamily = fontFamily;
        return comboBox;
    }

    /// <summary>
    /// The calendar can only show the current calendar year, 1 January to 31 December, and today's
    /// preselected date always falls inside it.
    /// </summary>
    internal static DatePicker CreateDateTextBox(int height)
    {
        int year = DateTime.Now.Year;
        DatePicker picker = new DatePicker();
        picker.SelectedDate = DateTime.Now;
        picker.DisplayDateStart = new DateTime(year, 1, 1);
        picker.DisplayDateEnd = new DateTime(year, 12, 31);
        picker.SelectedDateFormat = DatePickerFormat.Short;
        picker.FirstDayOfWeek = DayOfWeek.Monday;
        picker.Height = height;
        return picker;
    }

    internal static void SetLineSpacing(TextBox tb)
    {
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        tb.FontFamily = fontFamily;
    }

    internal static void SetLineSpacing(ComboBox tb)
    {
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        tb.FontFamily = fontFamily;
    }

    internal static void SetLineSpacing(Label tb)
    {
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        tb.FontFamily = fontFamily;
    }

    /// <summary>
    /// Marks the event handled and sets SelectionLength back to 0. That change raises
    /// SelectionChanged again, but the length is then 0, so the inner branch is skipped and there
    /// is no loop.
    /// </summary>
    internal static void OnSelectionChanged(object sender, RoutedEventArgs e)
    {
        TextBox textBox = (TextBox)sender;
        if (sender != null)
        {
            e.Handled = true;
            if (textBox.SelectionLength != 0)
            {
                textBox.SelectionLength = 0;
            }
        }
    }

    internal static ToolTip CreateToolTip(string hint)
    {
        ToolTip toolTip = new ToolTip();
        toolTip.Content = hint;
        return toolTip;
    }

    /// <summary>
    /// Attached by CreateImageButton to IsEnabledChanged. It passes the new IsEnabled value to
    /// SetEnabled, so the button's own state follows the control's.
    /// </summary>
    internal static void OnImageButtonImageChange(object sender, DependencyPropertyChangedEventArgs e)
    {
        ImageButton button = (ImageButton)sender;
        button.SetEnabled(button.IsEnabled);
    }

    /// <summary>
    /// The bool-keyed images go to SetIMG before SetEnabled(true) sets the initial state. The
    /// button is a fixed 30 x 30 and gets a tooltip with descr.
    /// </summary>
    internal static ImageButton CreateImageButton(Dictionary<bool, BitmapImage> img, string descr)
    {
        ImageButton button = new ImageButton();
        button.SetIMG(img);
        button.SetEnabled(true);
        ToolTip toolTip = new ToolTip();
        toolTip.Content = descr;
        button.ToolTip = toolTip;
        button.Width = 30.0;
        button.Height = 30.0;
        button.IsEnabledChanged += OnImageButtonImageChange;
        return button;
    }

    /// <summary>
    /// UriSource must be assigned between BeginInit and EndInit. The resulting Image has a fixed
    /// size of 180 by 80.
    /// </summary>
    internal static Image OpenIMG(Uri uri)
    {
        Image image = new Image();
        BitmapImage bitmap = new BitmapImage();
        bitmap.BeginInit();
        bitmap.UriSource = uri;
        bitmap.EndInit();
        image.Source = bitmap;
        image.Height = 80.0;
        image.Width = 180.0;
        return image;
    }

    internal static void RemoveBorder(ref TextBox tb)
    {
        tb.BorderThickness = new Thickness(0.0);
    }

    internal static void RemoveBorder(ref Label tb)
    {
        tb.BorderThickness = new Thickness(0.0);
    }

    /// <summary>
    /// XOR with a fixed constant is its own inverse, so GetDeviceCodeKey(GetDeviceCodeKey(x))
    /// returns x.
    /// </summary>
    internal static uint GetDeviceCodeKey(uint device_code)
    {
        return device_code ^ 0x67230C45u;
    }

    /// <summary>
    /// Compares the exact runtime type, so an instance of a derived type gives false, unlike the is
    /// operator. A null object throws NullReferenceException at GetType.
    /// </summary>
    internal static bool IsExactType(object @object, Type typeId)
    {
        return @object.GetType() == typeId;
    }

    internal static ToolTip CreateToolTipWithContent(string _TipContent)
    {
        ToolTip toolTip = new ToolTip();
        toolTip.Content = _TipContent;
        return toolTip;
    }

    /// <summary>
    /// Appends a 21-pixel row at index RowDefinitions.Count, so a grid that already has 3 rows gets
    /// the pair at row 3. The name goes in column 0 and the control in column 1, and the grid needs
    /// both columns for them to sit side by side.
    /// </summary>
    internal static void AddPropertyRow(Grid _TargetGrid, string _PropertyName, Control _PropertyControl)
    {
        int rowIndex = _TargetGrid.RowDefinitions.Count;
        RowDefinition row = new RowDefinition();
        row.Height = new GridLength(21.0);
        _TargetGrid.RowDefinitions.Add(row);
        TextBox label = CreateStyledTextBox();
        label.Text = _PropertyName;
        label.IsReadOnly = true;
        // Hiding the caret, blocking focus and painting the selection white on a white background
        // keep the name box from looking editable.
        label.IsReadOnlyCaretVisible = false;
        label.Focusable = false;
        label.SelectionBrush = Brushes.White;
        label.VerticalContentAlignment = VerticalAlignment.Center;
        label.HorizontalContentAlignment = HorizontalAlignment.Left;
        label.Background = Brushes.White;
        SetRow(label, rowIndex);
        SetRow(_PropertyControl, rowIndex);
        SetColumn(label, 0);
        SetColumn(_PropertyControl, 1);
        _TargetGrid.Children.Add(label);
        _TargetGrid.Children.Add(_PropertyControl);
    }

    internal static ComboBox CreateStyledCombo()
    {
        ComboBox comboBox = new ComboBox();
        comboBox.Background = Brushes.White;
        comboBox.Height = 20.0;
        return comboBox;
    }

    internal static TextBox CreateStyledTextBox()
    {
        TextBox textBox = new TextBox();
        textBox.Background = Brushes.White;
        textBox.Height = 20.0;
        textBox.VerticalContentAlignment = VerticalAlignment.Center;
        textBox.HorizontalContentAlignment = HorizontalAlignment.Left;
        return textBox;
    }

    /// <summary>
    /// StreamSource must be set between BeginInit and EndInit. The stream is not closed here, so
    /// the caller still owns it.
    /// </summary>
    internal static BitmapImage LoadBitmapFromStream(Stream _BitmapImageStream)
    {
        BitmapImage bitmap = new BitmapImage();
        bitmap.BeginInit();
        bitmap.StreamSource = _BitmapImageStream;
        bitmap.EndInit();
        return bitmap;
    }

    /// <summary>
    /// Both program-code getters return fixed values and read no state.
    /// </summary>
    internal static int GetProgramCodeFull()
    {
        return 23;
    }

    internal static int GetProgramCodeMini()
    {
        return 24;
    }

    /// <summary>
    /// Only sets the shared flag. Any effect comes from code that reads mAutoActivationEnabled.
    /// </summary>
    internal static void IxreNexEnableAutoActivation()
    {
        mAutoActivationEnabled = true;
    }

    /// <summary>
    /// Uses the given bitmap as Source without copying it and centres a 22 by 22 image in its cell.
    /// </summary>
    internal static Image CreateImageFromBitmap(BitmapImage _BitmapImage)
    {
        Image image = new Image();
        image.Source = _BitmapImage;
        image.Height = 22.0;
        image.Width = 22.0;
        image.VerticalAlignment = VerticalAlignment.Center;
        image.HorizontalAlignment = HorizontalAlignment.Center;
        return image;
    }
}
