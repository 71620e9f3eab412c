using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using static System.Windows.Controls.Grid;

internal partial class Module1
{
    internal static global::System.Windows.Controls.Grid CreateGrid(int qRows, int qColumns)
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
                columnsLeft = columnsLeft + -1;
            }
            while ((uint)columnsLeft > 0u);
        }

        if (0 < qRows)
        {
            rowsLeft = qRows;
            do
            {
                RowDefinition row;
                row = new RowDefinition();
                grid.RowDefinitions.Add(row);
                rowsLeft = rowsLeft + -1;
            }
            while ((uint)rowsLeft > 0u);
        }

        return grid;
    }

    internal static void AddToGreed(global::System.Windows.Controls.Grid grid, int nRow, int nColumn, global::System.Windows.UIElement elem)
    {
        SetRow(elem, nRow);
        SetColumn(elem, nColumn);
        grid.Children.Add(elem);
    }

    internal static global::System.Windows.Controls.TextBox CreateLabel(string text, int height)
    {
        TextBox textBox = new TextBox();
        textBox.Text = text;
        textBox.Height = (double)height;
        textBox.IsReadOnly = true;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        textBox.FontFamily = fontFamily;
        textBox.SelectionChanged += OnSelectionChanged;
        return textBox;
    }

    internal static global::System.Windows.Controls.TextBox CreateHeadline(string text, int height)
    {
        TextBox textBox = new TextBox();
        textBox.Text = text;
        textBox.Height = (double)height;
        textBox.IsReadOnly = true;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        textBox.FontFamily = fontFamily;
        textBox.SelectionChanged += OnSelectionChanged;
        Thickness border;
        border = default(Thickness);
        border.Bottom = 0.0;
        border.Left = 0.0;
        border.Right = 0.0;
        border.Top = 0.0;
        textBox.BorderThickness = border;
        return textBox;
    }

    internal static global::System.Windows.Controls.TextBox CreateTextBox(string text, int height)
    {
        TextBox textBox = new TextBox();
        textBox.Text = text;
        textBox.Height = (double)height;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        textBox.FontFamily = fontFamily;
        return textBox;
    }

    internal static global::System.Windows.Controls.TextBox CreateTextBoxToWPF(string text, int height)
    {
        TextBox textBox = new TextBox();
        textBox.Text = text;
        textBox.Height = (double)height;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        textBox.FontFamily = fontFamily;
        return (TextBox)textBox;
    }

    internal static TextBoxToWPF CreateTimeTextBox(string text, int height)
    {
        TextBoxToWPF textBox;
        textBox = new TextBoxToWPF();
        textBox.Mask = "00:00:00";
        ((System.Windows.Forms.MaskedTextBox)textBox).Text = text;
        textBox.Height = height;
        return textBox;
    }

    internal static global::System.Windows.Controls.ComboBox CreateCombo(global::System.Collections.Generic.List<string> values, int height)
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

        comboBox.Height = (double)height;
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        comboBox.FontFamily = fontFamily;
        return comboBox;
    }

    internal static global::System.Windows.Controls.DatePicker CreateDateTextBox(int height)
    {
        DatePicker picker;
        int year;
        Nullable<DateTime> endDate;
        DateTime lastDay;
        Nullable<DateTime> startDate;
        DateTime firstDay;
        Nullable<DateTime> selectedDate;
        DateTime now = global::System.DateTime.Now;
        year = now.Year;
        picker = new DatePicker();
        selectedDate = global::System.DateTime.Now;
        picker.SelectedDate = selectedDate;
        firstDay = new DateTime(year, 1, 1);
        startDate = firstDay;
        picker.DisplayDateStart = startDate;
        lastDay = new DateTime(year, 12, 31);
        endDate = lastDay;
        picker.DisplayDateEnd = endDate;
        picker.SelectedDateFormat = DatePickerFormat.Short;
        picker.FirstDayOfWeek = DayOfWeek.Monday;
        picker.Height = (double)height;
        return picker;
    }

    internal static void SetlineSpacing(global::System.Windows.Controls.TextBox tb)
    {
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        tb.FontFamily = fontFamily;
    }

    internal static void SetlineSpacing(global::System.Windows.Controls.ComboBox tb)
    {
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        tb.FontFamily = fontFamily;
    }

    internal static void SetlineSpacing(global::System.Windows.Controls.Label tb)
    {
        FontFamily fontFamily = new FontFamily();
        fontFamily.LineSpacing = 1.0;
        tb.FontFamily = fontFamily;
    }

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

    internal static global::System.Windows.Controls.ToolTip createToolTip(string hint)
    {
        ToolTip toolTip = new ToolTip();
        toolTip.Content = hint;
        return toolTip;
    }

    internal static void OnImageButtonImageChange(object sender, DependencyPropertyChangedEventArgs e)
    {
        ImageButton button = (ImageButton)sender;
        byte enabled = (byte)(((ImageButton)sender).IsEnabled ? 1 : 0);
        button.SetEnabled(enabled != 0);
    }

    internal static ImageButton CreateImageButton(Dictionary<bool, BitmapImage> img, string descr)
    {
        ImageButton button;
        ToolTip toolTip;
        button = new ImageButton();
        button.SetIMG(img);
        button.SetEnabled(true);
        toolTip = new ToolTip();
        toolTip.Content = descr;
        button.ToolTip = toolTip;
        button.Width = 30.0;
        button.Height = 30.0;
        button.IsEnabledChanged += OnImageButtonImageChange;
        return button;
    }

    internal static global::System.Windows.Controls.Image OpenIMG(Uri uri)
    {
        Image image;
        BitmapImage bitmap;
        image = new Image();
        bitmap = new BitmapImage();
        bitmap.BeginInit();
        bitmap.UriSource = uri;
        bitmap.EndInit();
        image.Source = (ImageSource)bitmap;
        image.Height = 80.0;
        image.Width = 180.0;
        return (Image)image;
    }

    internal static void ThinkessTextBox(ref global::System.Windows.Controls.TextBox tb)
    {
        Thickness thickness;
        thickness = default(Thickness);
        thickness.Bottom = 0.0;
        thickness.Left = 0.0;
        thickness.Right = 0.0;
        thickness.Top = 0.0;
        tb.BorderThickness = thickness;
    }

    internal static void ThinkessTextBox(ref global::System.Windows.Controls.Label tb)
    {
        Thickness thickness;
        thickness = default(Thickness);
        thickness.Bottom = 0.0;
        thickness.Left = 0.0;
        thickness.Right = 0.0;
        thickness.Top = 0.0;
        tb.BorderThickness = thickness;
    }

    internal static uint GetDeviceCodeKey(uint device_code)
    {
        return device_code ^ 0x67230C45u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsExactType(object @object, Type typeId)
    {
        int result;
        if (!(@object.GetType() == typeId))
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        return (byte)result != 0;
    }

    internal static ToolTip CreateToolTipWithContent(string _TipContent)
    {
        ToolTip toolTip = new ToolTip();
        toolTip.Content = _TipContent;
        return toolTip;
    }

    internal static void AddPropertyRow(Grid _TargetGrid, string _PropertyName, Control _PropertyControl)
    {
        System.Windows.Controls.TextBox label;
        System.Windows.Controls.RowDefinition row;
        int rowIndex = _TargetGrid.RowDefinitions.Count;
        row = new System.Windows.Controls.RowDefinition();
        System.Windows.GridLength rowHeight = new System.Windows.GridLength(21.0);
        row.Height = (System.Windows.GridLength)rowHeight;
        _TargetGrid.RowDefinitions.Add((System.Windows.Controls.RowDefinition)row);
        label = CreateStyledTextBox();
        label.Text = _PropertyName;
        label.IsReadOnly = true;
        label.IsReadOnlyCaretVisible = false;
        label.Focusable = false;
        label.SelectionBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.White;
        label.VerticalContentAlignment = ((VerticalAlignment)VerticalAlignment.Center);
        label.HorizontalContentAlignment = (System.Windows.HorizontalAlignment)HorizontalAlignment.Left;
        label.Background = ((System.Windows.Media.Brush)System.Windows.Media.Brushes.White);
        SetRow((UIElement)label, rowIndex);
        SetRow((UIElement)_PropertyControl, rowIndex);
        SetColumn((UIElement)label, 0);
        SetColumn((UIElement)_PropertyControl, 1);
        _TargetGrid.Children.Add((System.Windows.UIElement)label);
        _TargetGrid.Children.Add(_PropertyControl);
        return;
    }

    internal static ComboBox CreateStyledCombo()
    {
        ComboBox comboBox = new ComboBox();
        comboBox.Background = System.Windows.Media.Brushes.White;
        comboBox.Height = 20.0;
        return comboBox;
    }

    internal static System.Windows.Controls.TextBox CreateStyledTextBox()
    {
        TextBox textBox = new TextBox();
        textBox.Background = System.Windows.Media.Brushes.White;
        textBox.Height = 20.0;
        textBox.VerticalContentAlignment = ((VerticalAlignment)VerticalAlignment.Center);
        textBox.HorizontalContentAlignment = HorizontalAlignment.Left;
        return textBox;
    }

    internal static BitmapImage LoadBitmapFromStream(Stream _BitmapImageStream)
    {
        BitmapImage bitmap = new BitmapImage();
        bitmap.BeginInit();
        bitmap.StreamSource = _BitmapImageStream;
        bitmap.EndInit();
        return bitmap;
    }

    internal static int GetProgramCodeFull()
    {
        return 23;
    }

    internal static int GetProgramCodeMini()
    {
        return 24;
    }

    internal static void IxreNexEnableAutoActivation()
    {
        mAutoActivationEnabled = true;
    }

    internal static global::System.Windows.Controls.Image CreateImageFromBitmap(BitmapImage _BitmapImage)
    {
        Image image = new Image();
        image.Source = (ImageSource)_BitmapImage;
        image.Height = 22.0;
        image.Width = 22.0;
        image.VerticalAlignment = global::System.Windows.VerticalAlignment.Center;
        image.HorizontalAlignment = global::System.Windows.HorizontalAlignment.Center;
        return (Image)image;
    }
}
