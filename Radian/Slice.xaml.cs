using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using DragDropLib;
using Radian.License;
using Radian.Slices;
using Radian.Utils;
using Radian.Widgets;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

#pragma warning disable 109

namespace Radian
{
	/// <summary>
	/// Interaction logic for Slice.xaml
	/// </summary>
	public partial class Slice : UserControl
	{
		#region CLASSES
		public class WidgetSelectedEventArgs : EventArgs
		{
			public IWidget Widget;

			public WidgetSelectedEventArgs(IWidget widget)
			{
				Widget = widget;
			}
		}
		#endregion

		#region VARIABLES/PROPERTIES
		private bool m_DesignMode;
		public bool DesignMode
		{
			get
			{
				return m_DesignMode;
			}

			set
			{
				m_DesignMode = value;
				configImage.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				navArrow.Visibility = value ? Visibility.Hidden : Visibility.Visible;
				SetVisibility(value ? Visibility.Visible : Visibility.Hidden);
			}
		}

		private Grid[] m_Grids;
		private Path[] m_Paths;
		private int m_PrevSelected = -1;
		private bool m_OptionsVisible;
		private DragDropEffects m_DragEffects;
		private ISliceLogic m_Logic;

		public static DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(Slice));
		public double Angle
		{
			get { return (double)GetValue(AngleProperty); }
			set { SetValue(AngleProperty, value); }
		}

		public static DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(Slice));
		public Color Color
		{
			get
			{
				return (Color)GetValue(ColorProperty);
			}

			set
			{
				SetValue(ColorProperty, value);
				SetColor(value);
			}
		}

		public int Index { get; set; }
		#endregion

		#region EVENTS
		public event EventHandler<WidgetSelectedEventArgs> OnWidgetSelected;
		public event EventHandler<EventArgs> OnWidgetDeselected;
		public event EventHandler<EventArgs> OnOpened;
		public event EventHandler<EventArgs> OnUnlicensedExecute;
		#endregion

		#region CONSTRUCTOR
		public Slice()
		{
			this.InitializeComponent();

			// Initialize arrays
			m_Grids = new []{ grid1, grid2, grid3, grid4, grid5, grid6 };
			m_Paths = new []{ path1, path2, path3, path4, path5, path6 };

			// Attach Grid events
			foreach (Grid grid in m_Grids)
			{
				grid.DragOver += Grid_DragOver;
				grid.Drop += Grid_Drop;
				grid.DragEnter +=  Grid_DragEnter;
				grid.DragLeave += Grid_DragLeave;
				grid.MouseUp += Grid_MouseUp;
				grid.MouseEnter += Grid_MouseEnter;
				grid.MouseLeave += Grid_MouseLeave;
				grid.MouseMove += Grid_MouseMove;
			}

			SetColor(Colors.Gray);
		}
		#endregion

		#region GUI SETUP
		private void PopulateSliceTypes()
		{
#if DEBUG
			System.Diagnostics.Stopwatch w = new System.Diagnostics.Stopwatch();
			w.Start();
#endif
			string name = SliceList.GetNameByObj(m_Logic);
			panelModes.Children.Clear();
			foreach (var sliceName in SliceList.GetSliceNames())
			{
				panelModes.Children.Add(new RadioButton
				{
					Style = (Style)FindResource("RadioButtonStyle1"),
					Content = sliceName,
					Foreground = Brushes.White,
					HorizontalAlignment = HorizontalAlignment.Stretch,
					IsChecked = name.Equals(sliceName)
				});
			}

			labelMode.Content = name;
#if DEBUG
			w.Stop();
			System.Diagnostics.Debug.WriteLine("PopulateSliceTypes : " + w.Elapsed);
#endif
		}

		private void PopulateWidgets()
		{
#if DEBUG
			System.Diagnostics.Stopwatch w = new System.Diagnostics.Stopwatch();
			w.Start();
#endif
			int i = 0;
			foreach (IWidget widget in m_Logic)
			{
				((Image)m_Grids[i].Children[2]).Source = m_Logic[i].Image;
				i++;
			}
#if DEBUG
			w.Stop();
			System.Diagnostics.Debug.WriteLine("PopulateWidgets : " + w.Elapsed);
#endif
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			SliceList.SetActiveLogic(Convert.ToInt32((string)Tag), m_Logic);

			// The ring is turned by Angle; turn its pictures and text back, so they stay upright on every side
			foreach (UIElement upright in m_Grids.Select(grid => grid.Children[2]).Concat(new UIElement[] { optionsBar }))
			{
				upright.RenderTransformOrigin = new Point(0.5, 0.5);
				upright.RenderTransform = new RotateTransform(-Angle);
			}

			// The editor's popup takes on the turn of its tile as a layout transform
			((FrameworkElement)popupWidgetEdit.Child).LayoutTransform = new RotateTransform(-Angle);
		}
		#endregion

		#region SLICE EVENTS
		private void Logic_OnWidgetUpdated(object sender, WidgetUpdatedEventArgs e)
		{
			Dispatcher.BeginInvoke(new EventHandler<WidgetUpdatedEventArgs>(Sync_OnWidgetUpdated), sender, e);
		}

		private void Sync_OnWidgetUpdated(object sender, WidgetUpdatedEventArgs e)
		{
			((Image)m_Grids[e.Index].Children[2]).Source = m_Logic[e.Index].Image;
		}
		#endregion

		#region ELEMENT EVENTS
		private void Nav_MouseLeave(object sender, MouseEventArgs e)
		{
			if ((DesignMode && !m_OptionsVisible) || !DesignMode)
			{
				SetArrowColor(Color);
			}
		}

		private void Nav_MouseEnter(object sender, MouseEventArgs e)
		{
			SetArrowColor(Color, true);
			SetVisibility(Visibility.Visible);
			if (OnOpened != null)
			{
				OnOpened(this, new EventArgs());
			}
		}

		private void Nav_MouseUp(object sender, MouseButtonEventArgs e)
		{
			ToggleOptions();
		}

		private void ToggleOptions()
		{
			if (DesignMode)
			{
				if (m_OptionsVisible)
				{
					Storyboard storyboard = (Storyboard)FindResource("OptionContract");
					storyboard.Begin(this, true);
					popupColor.IsOpen = false;
					popupMode.IsOpen = false;
					popupSliceOptions.IsOpen = false;
					m_OptionsVisible = false;
				}
				else
				{
					Storyboard storyboard = (Storyboard)FindResource("OptionExpand");
					storyboard.Begin(this, true);
					popupWidgetEdit.IsOpen = false;
					m_OptionsVisible = true;
				}

				SetArrowColor(Color, m_OptionsVisible);
			}
		}
		#endregion

		#region MOUSE EVENTS
		private void EnterWidget(int index)
		{
			BringIntoView();
			Focus();

			if (OnWidgetSelected != null &&
				!(m_Logic[index] is WidgetEmpty))
			{
				OnWidgetSelected(this, new WidgetSelectedEventArgs(m_Logic[index]));
			}
		}

		private void LeaveWidget(int index)
		{
			if (OnWidgetDeselected != null &&
				!(m_Logic[index] is WidgetEmpty))
			{
				OnWidgetDeselected(this, new EventArgs());
			}
		}

		private void Grid_MouseLeave(object sender, MouseEventArgs e)
		{
			Grid g = (Grid)sender;
			int index = Convert.ToInt32((string)g.Tag);
			LeaveWidget(index);
		}

		private void Grid_MouseEnter(object sender, MouseEventArgs e)
		{
			Grid g = (Grid)sender;
			int index = Convert.ToInt32((string)g.Tag);
			EnterWidget(index);
		}

		private void Grid_MouseMove(object sender, MouseEventArgs e)
		{
			if (DesignMode && e.LeftButton == MouseButtonState.Pressed)
			{
				Grid g = (Grid)sender;
				int index = Convert.ToInt32((string)g.Tag);

				// This can cause the widget to become empty, so avoid if empty
				if (!(m_Logic[index] is WidgetEmpty))
				{
					DragSourceHelper.DoDragDrop(
						g,
						m_Logic[index].Image ?? Icons.GetImage("Resources/unknown.png"),
						new Point(16, 16),
						DragDropEffects.Move,
						new KeyValuePair<string, object>("Widget", index),
						new KeyValuePair<string, object>("Slice", SliceList.IndexOf(m_Logic)));
				}
			}
		}

		private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
		{
			Grid g = (Grid)sender;
			int index = Convert.ToInt32((string)g.Tag);
			AnimExecute(index);
		}
		#endregion

		#region DRAG/DROP EVENTS
		private void Grid_DragLeave(object sender, DragEventArgs e)
		{
			IDropTargetHelper dth = (IDropTargetHelper) new DragDropHelper();
			dth.DragLeave();
		}

		private void Grid_DragEnter(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.None;
			if (DesignMode)
			{
				if (e.Data.GetDataPresent("Widget") &&
					e.Data.GetDataPresent("Slice") &&
					m_Logic.SupportSingleEdit)
				{
					e.Effects = SliceList.GetActiveLogic((int) e.Data.GetData("Slice")).SupportSingleEdit ? DragDropEffects.Move : DragDropEffects.None;
				}
				else if (m_Logic.SupportSingleEdit)
				{
					Grid g = (Grid)sender;
					int index = Convert.ToInt32((string)g.Tag);
					m_Logic.DragValidate(index, e);
				}
			}

			// Kept for DragOver, which would otherwise allow every effect the source offers
			m_DragEffects = e.Effects;
			DropTargetHelper.DragEnter(Window.GetWindow(this), e.Data, e.GetPosition(this), e.Effects);
			e.Handled = true;
		}

		private void Grid_Drop(object sender, DragEventArgs e)
		{
			Grid g = (Grid)sender;
			int index = Convert.ToInt32((string)g.Tag);
			DropTargetHelper.Drop(e.Data, e.GetPosition(this), e.Effects);

			if (DesignMode)
			{
				if (e.Data.GetDataPresent("Widget") &&
				    e.Data.GetDataPresent("Slice"))
				{
					int widget = (int) e.Data.GetData("Widget");
					int from = (int) e.Data.GetData("Slice");
					SliceBase.Switch(from, SliceList.IndexOf(m_Logic), widget, index);
				}
				else
				{
					m_Logic.DropHandle(index, e);
				}

				// Update popup if open
				if (popupWidgetEdit.Tag != null && popupWidgetEdit.Tag.Equals(index))
				{
					IWidgetEditor editor = (IWidgetEditor)gridWidgetEditorContainer.Children[0];
					editor.PopulateWidget(m_Logic[index], m_Logic.SupportSingleEdit);
				}
			}
		}

		private void Grid_DragOver(object sender, DragEventArgs e)
		{
			e.Effects = m_DragEffects;
			DropTargetHelper.DragOver(e.GetPosition(this), e.Effects);
		}
		#endregion

		#region CONTROL EVENTS
		private void CloseButton_MouseUp(object sender, MouseButtonEventArgs e)
		{
			popupColor.IsOpen = false;
			popupMode.IsOpen = false;
			popupSliceOptions.IsOpen = false;
		}

		private void buttonOptions_Click(object sender, RoutedEventArgs e)
		{
			if (m_Logic.SupportOptions)
			{
				if (!popupSliceOptions.IsOpen)
				{
					gridSliceOptionsContainer.Children.Clear();
					gridSliceOptionsContainer.Children.Add(m_Logic.GetOptions());
				}

				Button b = (Button)sender;
				popupSliceOptions.PlacementTarget = b;
				popupSliceOptions.Placement = PlacementMode.Bottom;
				popupSliceOptions.IsOpen = !popupSliceOptions.IsOpen;
			}
		}

		private void buttonColor_Click(object sender, RoutedEventArgs e)
		{
			Button b = (Button)sender;
			popupColor.PlacementTarget = b;
			popupColor.Placement = PlacementMode.Bottom;
			popupColor.IsOpen = !popupColor.IsOpen;
		}

		private void buttonMode_Click(object sender, RoutedEventArgs e)
		{
			Button b = (Button)sender;
			popupMode.PlacementTarget = b;
			popupMode.Placement = PlacementMode.Bottom;
			popupMode.IsOpen = !popupMode.IsOpen;
		}

		private void PopupMode_Closed(object sender, EventArgs e)
		{
			((StackPanel)buttonMode.Content).Children[2].RenderTransform = new RotateTransform(-180);

			string checkedName = String.Empty;
			foreach (RadioButton rb in panelModes.Children)
			{
				if (rb.IsChecked.Value)
				{
					checkedName = (string) rb.Content;
				}
			}

			labelMode.Content = checkedName;

			if (!checkedName.Equals(SliceList.GetNameByObj(m_Logic)))
			{
				ISliceLogic logic = SliceList.GetInstance(Index, checkedName);
				SetLogic(logic);
			}
		}

		private void PopupMode_Opened(object sender, EventArgs e)
		{
			((StackPanel)buttonMode.Content).Children[2].RenderTransform = new RotateTransform(0);
			popupColor.IsOpen = false;
			popupSliceOptions.IsOpen = false;
		}

		private void PopupColor_Opened(object sender, EventArgs e)
		{
			((StackPanel)buttonColor.Content).Children[2].RenderTransform = new RotateTransform(0);
			popupMode.IsOpen = false;
			popupSliceOptions.IsOpen = false;
		}

		private void PopupColor_Closed(object sender, EventArgs e)
		{
			((StackPanel)buttonColor.Content).Children[2].RenderTransform = new RotateTransform(-180);
			Color = colorPicker.SelectedColor.Color;
			SetArrowColor(Color, true);
		}

		private void PopupSliceOptions_Closed(object sender, EventArgs e)
		{
			((StackPanel)buttonOptions.Content).Children[2].RenderTransform = new RotateTransform(-180);
		}

		private void PopupSliceOptions_Opened(object sender, EventArgs e)
		{
			((StackPanel)buttonOptions.Content).Children[2].RenderTransform = new RotateTransform(0);
			popupColor.IsOpen = false;
			popupMode.IsOpen = false;
		}

		private void PopupWidgetEdit_Closed(object sender, EventArgs e)
		{
			if (popupWidgetEdit.Tag != null && popupWidgetEdit.Child != null)
			{
				IWidgetEditor editor = (IWidgetEditor)gridWidgetEditorContainer.Children[0];
				IWidget widget = editor.GetWidget();
				m_Logic[(int)popupWidgetEdit.Tag] = widget;
				popupWidgetEdit.Tag = null;
			}
		}

		private void PopupWidgetEdit(UIElement parent, int index)
		{
			popupWidgetEdit.IsOpen = false;
			PopupWidgetEdit_Closed(popupWidgetEdit, new EventArgs());
			popupWidgetEdit.PlacementTarget = parent;
			popupWidgetEdit.Placement = PlacementMode.Mouse;
			popupWidgetEdit.Tag = index;

			UIElement editor = WidgetEditorFactory.GetEditor(m_Logic[index], m_Logic.SupportSingleEdit);
			gridWidgetEditorContainer.Children.Clear();
			gridWidgetEditorContainer.Children.Add(editor);
			((IWidgetEditor)editor).CloseRequested += Slice_CloseRequested;
			popupWidgetEdit.IsOpen = true;
		}

		private void Slice_CloseRequested(object sender, EventArgs e)
		{
			popupWidgetEdit.IsOpen = false;
		}
		#endregion

		#region DISPLAY METHODS
		private void SetColor(Color color)
		{
			colorPicker.InitialColor = color;

			// Set the grid background colors
			foreach (Grid grid in m_Grids)
			{
				Path path = (Path)grid.Children[0];
				RadialGradientBrush brush = (RadialGradientBrush)path.Fill;
				brush.GradientStops[2].Color = color;
			}

			// Set the front background color
			RadialGradientBrush fullBrush = (RadialGradientBrush)fullSlice.Fill;
			fullBrush.GradientStops[2].Color = color;

			// Set the arrow and button colors
			SetArrowColor(color);
		}

		private void SetArrowColor(Color color, bool opposite)
		{
			if (opposite)
			{
				color = Color.FromArgb(Color.A, (byte)~Color.R, (byte)~Color.G, (byte)~Color.B);
			}

			// Set the circle background color
			RadialGradientBrush navBrush = (RadialGradientBrush)navBack.Fill;
			navBrush.GradientStops[2].Color = color;

			// Set the arrow color
			LinearGradientBrush arrowBrush = (LinearGradientBrush)navArrow.Fill;
			arrowBrush.GradientStops[0].Color = ((color.R + color.G + color.B) / 3 >= 128) ? Color.FromArgb(200, 0, 0, 0) : Color.FromArgb(200, 255, 255, 255);
		}

		private void SetArrowColor(Color color)
		{
			SetArrowColor(color, false);
		}
		#endregion

		#region PUBLIC METHODS
		public void SetLogic(ISliceLogic logic)
		{
			SetLogic(logic, false);
		}

		/// <summary>
		/// When the user switches logic for the slice, this method is called. If the new logic fails
		/// to initialize, this method calls itself once with the Custom slice type. A second failure
		/// is thrown to the caller.
		/// </summary>
		public void SetLogic(ISliceLogic logic, bool failedOnce)
		{
			if (m_Logic != null)
			{
				m_Logic.OnWidgetUpdated -= Logic_OnWidgetUpdated;
			}

			try
			{
				m_Logic = logic;
				m_Logic.OnWidgetUpdated += Logic_OnWidgetUpdated;
				m_Logic.Initialize();
				SliceList.SetActiveLogic(Convert.ToInt32((string)Tag), logic);
				buttonOptions.Visibility = m_Logic.SupportOptions ? Visibility.Visible : Visibility.Hidden;
				PopulateSliceTypes();
				PopulateWidgets();
			}
			catch (Exception)
			{
				// If this is the second time failing, allow it to bubble
				if (failedOnce)
				{
					throw;
				}

				// Use the fallback logic
				ISliceLogic fallback = SliceList.GetInstance(Index, "Custom");
				SetLogic(fallback, true);
			}
			
		}

		public void SetVisibility(Visibility visibility)
		{
			if (visibility == Visibility.Collapsed && !Settings.Instance.ArrowNav)
			{
				visibility = Visibility.Visible;
			}

			switch (visibility)
			{
				case Visibility.Visible:
					nav.Visibility = Visibility.Visible;
					content.Visibility = Visibility.Visible;
					Visibility = visibility;
					break;

				case Visibility.Hidden:
					nav.Visibility = Visibility.Hidden;
					content.Visibility = Visibility.Hidden;
					if (m_OptionsVisible)
					{
						ToggleOptions();
					}

					popupWidgetEdit.IsOpen = false;
					Visibility = visibility;
					DeselectCurrent();
					break;

				case Visibility.Collapsed:
					nav.Visibility = Visibility.Visible;
					content.Visibility = Visibility.Hidden;
					Visibility = Visibility.Visible;
					DeselectCurrent();
					break;
			}
		}

		private void DeselectCurrent()
		{
			if (m_PrevSelected != -1)
			{
				LeaveWidget(m_PrevSelected);
				m_Paths[m_PrevSelected].Stroke = (Brush)FindResource("BrushUnselected");
				m_Paths[m_PrevSelected].StrokeThickness = 1;
				m_PrevSelected = -1;
			}
		}

		public Visibility GetVisibility()
		{
			if (Visibility == Visibility.Visible && content.Visibility != Visibility.Visible)
			{
				return Visibility.Collapsed;
			}
			if (Visibility == Visibility.Visible)
			{
				return Visibility.Visible;	
			}
			return Visibility.Hidden;
		}

		public void SetSelected(int gridIndex)
		{
			DeselectCurrent();
			m_Paths[gridIndex].Stroke = (Brush)FindResource("BrushSelection");
			var color = Color.FromArgb(Color.A, (byte)~Color.R, (byte)~Color.G, (byte)~Color.B);
			((LinearGradientBrush) m_Paths[gridIndex].Stroke).GradientStops[0].Color = ((color.R + color.G + color.B) / 3 >= 128) ? Color.FromArgb(200, 0, 0, 0) : Color.FromArgb(200, 255, 255, 255);
			((LinearGradientBrush) m_Paths[gridIndex].Stroke).GradientStops[1].Color = color;
			m_Paths[gridIndex].StrokeThickness = 5;
			m_PrevSelected = gridIndex;
			EnterWidget(gridIndex);
		}

		public void AnimExecute(int index)
		{
			Grid grid = m_Grids[index];
			if (DesignMode)
			{
				PopupWidgetEdit(grid, index);
				return;
			}
			Storyboard storyboard = (Storyboard)FindResource("ButtonGlow" + (index + 1));
			storyboard.Begin(this, true);
			if (Verifier.Instance.CachedVerify())
			{
				m_Logic[index].Execute();
			}
			else
			{
				if (OnUnlicensedExecute != null)
				{
					OnUnlicensedExecute(this, new EventArgs());
				}
			}
		}

		private void popupWidgetEdit_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			Shell.SetForegroundWindow(((System.Windows.Interop.HwndSource) PresentationSource.FromVisual(popupWidgetEdit)).Handle);
		}
		#endregion
	}
}
