/*
 * A collapsible WPF panel: a StackPanel whose first child is a light-gray header grid 27 units
 * high, with a title label in the left column and an arrow image in the right. Clicking the header
 * switches the panel's own Height between the header height and NaN. The header height shrinks the
 * panel to just the header, and NaN lets the panel size to its content. The arrow image follows
 * that state, showing the up image while expanded and the down image while collapsed.
 */
#region namespaces

using System;
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

#endregion

namespace ZenveRix.DockablePaneHelpers
{
	class RevitStyleExpander : StackPanel
	{
		/// <summary>
		/// Images swapped into the header: up while expanded, down while collapsed. Both come from
		/// the caller and are kept for the panel's lifetime.
		/// </summary>
		private BitmapImage m_ArrowUpBitmapImage;
		private BitmapImage m_ArrowDownBitmapImage;

		private Grid m_Header;
		private Image m_HeaderToggleButton;
		private Label m_HeaderName;
		private Image m_HeaderImage;

		public RevitStyleExpander(string _Title, BitmapImage _ArrowUpBitmapImage, BitmapImage _ArrowDownBitmapImage)
		{
			this.m_ArrowUpBitmapImage = _ArrowUpBitmapImage;
			this.m_ArrowDownBitmapImage = _ArrowDownBitmapImage;

			m_Header = new Grid();


			m_HeaderToggleButton = new Image();
			m_HeaderName = new Label();
			m_HeaderImage = new Image();

			// Header.
			m_Header.ColumnDefinitions.Add(new ColumnDefinition());
			// Two equal star columns: the title sits on the left in column 0, and the arrow is
			// right-aligned in column 1.
			m_Header.ColumnDefinitions.Add(new ColumnDefinition());
			m_Header.RowDefinitions.Add(new RowDefinition());
			// This is also the collapsed height of the whole panel, and OnMouseLeftButtonUp
			// compares against it.
			m_Header.Height = 27;

			m_Header.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);

			m_Header.MouseLeftButtonUp += OnMouseLeftButtonUp;
			

			m_HeaderName.VerticalAlignment = VerticalAlignment.Center;
			m_HeaderName.HorizontalAlignment = HorizontalAlignment.Left;


			m_HeaderName.Content = _Title;

			Grid.SetRow(m_HeaderName, 0);
			Grid.SetColumn(m_HeaderName, 0);
			m_Header.Children.Add(m_HeaderName);


			// Starts with the up arrow because a new panel has no Height set and so starts
			// expanded.
			m_HeaderImage.Source = m_ArrowUpBitmapImage;
			m_HeaderImage.Height = 18;
			m_HeaderImage.Width = 12;
			m_HeaderImage.VerticalAlignment = VerticalAlignment.Center;
			m_HeaderImage.HorizontalAlignment = HorizontalAlignment.Right;
			m_HeaderImage.Margin = new Thickness(0, 0, 4, 0);

			Grid.SetRow(m_HeaderImage, 0);
			Grid.SetColumn(m_HeaderImage, 1);
			m_Header.Children.Add(m_HeaderImage);

			this.Children.Add(m_Header);
		}

		/// <summary>
		/// True shows the up arrow for the expanded state; false shows the down arrow for the
		/// collapsed state.
		/// </summary>
		private void ChangeHeaderImage(bool _Direction)
		{
			if (_Direction)
			{
				m_HeaderImage.Source = m_ArrowUpBitmapImage;
			}
			else
			{
				m_HeaderImage.Source = m_ArrowDownBitmapImage;
			}
		}

		private void OnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			try
			{
				// A new panel has Height NaN, and NaN != 27 is true, so the first click collapses
				// it to 27 and shows the down arrow. The next click sees 27 == 27, sets NaN to
				// return to automatic size, and shows the up arrow.
				if (this.Height != m_Header.Height)
				{
					this.Height = m_Header.Height;
					ChangeHeaderImage(false);
				}
				else
				{
					this.Height = double.NaN;
					ChangeHeaderImage(true);
				}
			}
			catch (Exception ex)
			{
				// An exception from the toggle is shown in a Windows Forms message box instead of
				// propagating out of the WPF event handler.
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}
	}
}
