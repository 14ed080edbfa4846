/*
 * Draws a horizontal double-headed arrow on a WPF Canvas for a pedestrian, bicycle or
 * micro-mobility movement, and lets the user click it to toggle selection. Setting either movement
 * property picks a width, plus a tilt and top margin for bicycles, then calls Refresh. Refresh
 * rebuilds the outline segments and a filled path through ShapeBuilder. Refresh also runs on
 * Loaded and whenever IsRunning changes. Each rebuild replaces the fill path, so the selection
 * brush and glow effect are reapplied at its end. Scale and Rotation drive one ScaleTransform and
 * one RotateTransform inside LayoutTransform, so they change the space the arrow takes in layout,
 * not just how it renders.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Graphics.Layout.Drawing;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Each instance owns its own transforms, fill path and stored tilt; only the dependency
    /// property registrations are static.
    /// </summary>
    public class PedestrianArrow : Canvas
	{
        #region DEFINITIONS

		#region Dependency Properties

		/// <summary>
		/// These fields are filled once by the static constructor, and each change callback there
		/// forwards to an instance method of the control that changed.
		/// </summary>
		public static DependencyProperty MovementPedSiteVolumeBinProperty;
        public static DependencyProperty MovementProperty;
		public static DependencyProperty TooltipProperty;

		public static DependencyProperty IsSelectableProperty;
		public static DependencyProperty IsSelectedProperty;
		public static DependencyProperty IsRunningProperty;
		public static DependencyProperty SelectedBrushProperty;
		public static DependencyProperty UnselectedBrushProperty;
		public static DependencyProperty EffectProperty;
		public static DependencyProperty EffectBrushProperty;
		public static DependencyProperty BitmapEffectProperty;
		public static DependencyProperty ApplyEffectProperty;
		/// <summary>
		/// Kept as a field so OnScaleChanged can edit the same transform already inside the
		/// TransformGroup instead of rebuilding LayoutTransform.
		/// </summary>
		private ScaleTransform scaleTransform;
		public static DependencyProperty ScaleProperty;
		private RotateTransform rotateTransform;
		public static DependencyProperty RotationProperty;
		#endregion

		/// <summary>
		/// Null until the first Refresh and replaced by a new path on every later one, which is why
		/// UpdateFill and UpdateBitmapEffect test it for null.
		/// </summary>
		private Path fill;

		// The bicycle tilt last added to Rotation, taken off again before the next one is added.
		private int bicycleTilt;

		#endregion

		#region CONSTRUCTOR
		static PedestrianArrow()
		{
			MovementPedSiteVolumeBinProperty = DependencyProperty.Register("MovementPedSiteVolumeBin", typeof(SiteVolumeMovPed), typeof(PedestrianArrow), new PropertyMetadata((s, e) => ((PedestrianArrow)s).OnMovementPedSiteVolumeBinChanged(e)));
			MovementProperty = DependencyProperty.Register("Movement", typeof(Movement_ped), typeof(PedestrianArrow), new PropertyMetadata((s, e) => ((PedestrianArrow)s).OnMovementChanged(e)));
			TooltipProperty = DependencyProperty.Register("Tooltip", typeof(string), typeof(PedestrianArrow));
			// IsSelectable reuses the IsSelected callback, so changing it repaints the fill with
			// the brush for the current selection state.
			IsSelectableProperty = DependencyProperty.Register("IsSelectable", typeof(bool), typeof(PedestrianArrow), new PropertyMetadata((s, e) => ((PedestrianArrow)s).OnIsSelectedChanged(e)));
			IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(PedestrianArrow), new PropertyMetadata((s, e) => ((PedestrianArrow)s).OnIsSelectedChanged(e)));
			IsRunningProperty = DependencyProperty.Register("IsRunning", typeof(bool), typeof(PedestrianArrow), new PropertyMetadata((s, e) => ((PedestrianArrow)s).OnIsRunningChanged(e)));
			SelectedBrushProperty = DependencyProperty.Register("SelectedBrush", typeof(Brush), typeof(PedestrianArrow), new PropertyMetadata((s, e) => ((PedestrianArrow)s).OnSelectedBrushChanged(e)));
			// Only UnselectedBrush has a default (gray); SelectedBrush has none, so a selected
			// arrow with no SelectedBrush gets a null Fill.
			UnselectedBrushProperty = DependencyProperty.Register("UnselectedBrush", typeof(Brush), typeof(PedestrianArrow), new PropertyMetadata(Brushes.Gray, (s, e) => ((PedestrianArrow)s).OnUnselectedBrushChanged(e)));
			EffectProperty = DependencyProperty.Register("Effect", typeof(Effect), typeof(PedestrianArrow));
			EffectBrushProperty = DependencyProperty.Register("EffectBrush", typeof(SolidColorBrush), typeof(PedestrianArrow), new PropertyMetadata((s, e) => ((PedestrianArrow)s).OnEffectBrushChanged(e)));
			BitmapEffectProperty = DependencyProperty.Register("BitmapEffect", typeof(BitmapEffect), typeof(PedestrianArrow));
			ApplyEffectProperty = DependencyProperty.Register("ApplyEffect", typeof(bool), typeof(PedestrianArrow), new PropertyMetadata((s, e) => ((PedestrianArrow)s).OnApplyEffectChanged(e)));
			// The default of 1 matches a new ScaleTransform, so the transform is only touched once
			// Scale is actually changed.
			ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(PedestrianArrow), new PropertyMetadata(1d, (s, e) => ((PedestrianArrow)s).OnScaleChanged(e)));
			// Int-valued with a default of 0; the bicycle tilt is added to this same value, so
			// external rotation and tilt share one angle.
			RotationProperty = DependencyProperty.Register("Rotation", typeof(int), typeof(PedestrianArrow), new PropertyMetadata((s, e) => ((PedestrianArrow)s).RotationChanged(e)));
		}

		public PedestrianArrow()
		{
			scaleTransform = new ScaleTransform();
			rotateTransform = new RotateTransform();
			// The transparent Background makes the whole canvas rectangle hit-testable, so the
			// MouseDown handler fires for clicks beside the painted path as well as on it.
			KeyboardNavigation.SetIsTabStop(this, true);
			IsHitTestVisible = true;
			Background = Brushes.Transparent;
			MouseDown += fill_MouseDown;
			// Scale is applied before rotation because it comes first in the group, so scaling
			// stays along the arrow's own axes.
			LayoutTransform = new TransformGroup { Children = new TransformCollection { scaleTransform, rotateTransform } };
			// Height 12 matches the point coordinates in Refresh, which all lie between y 0 and y
			// 12.
			Height = 12;

			this.Loaded += PedestrianArrow_Loaded;
		}

		#endregion

		#region PROPERTIES

		#region Dependency Properties

		#region REQUIRED

		public SiteVolumeMovPed MovementPedSiteVolumeBin
		{
            get { return (SiteVolumeMovPed)GetValue(MovementPedSiteVolumeBinProperty); }
			set { SetValue(MovementPedSiteVolumeBinProperty, value); }
		}

		/// <summary>
		/// A null bin returns without touching the current drawing, so the last arrow stays on
		/// screen. An unrecognised movement type collapses the control but still calls Refresh.
		/// </summary>
		private void OnMovementPedSiteVolumeBinChanged(DependencyPropertyChangedEventArgs e)
		{
			if (MovementPedSiteVolumeBin == null)
			{
				return;
			}
			else
			{
				var driveLeft = MovementPedSiteVolumeBin.VolumeBin.DriveOnLeft;
				// The bin's Type value is cast straight to the enum, so any number outside the
				// three named kinds falls into the default branch.
				var intType = (enumSIPedMovTypes)MovementPedSiteVolumeBin.Type;
				switch(intType)
				{
					case enumSIPedMovTypes.Pedestrian:
						{
							Width = 76;
							break;
						}
					case enumSIPedMovTypes.Bicycle:
						{
							Width = 50;
							// The tilt is added to the current Rotation in place of the one an
							// earlier bicycle movement added, so rebinding does not accumulate it.
							Rotation = Rotation - bicycleTilt + (driveLeft ? -20 : 20);
							// Example: with Rotation 30 from the layout, a right-hand bicycle
							// gives 30 - 0 + 20 = 50 and stores 20. Rebinding it as left-hand
							// gives 50 - 20 - 20 = 10, which is the original 30 minus the new
							// tilt.
							bicycleTilt = driveLeft ? -20 : 20;
							// The 4-unit top margin shifts the bicycle arrow down inside its
							// parent.
							Margin = new Thickness(0, 4, 0, 0);
							break;
						}
					case enumSIPedMovTypes.MicroMobility:
						{
							Width = 38;
							break;
						}
					default:
						Visibility = Visibility.Collapsed;
						break;
				}
				
				Refresh();
			}
		}

		public Movement_ped Movement
		{
            get { return (Movement_ped)GetValue(MovementProperty); }
			set { SetValue(MovementProperty, value); }
		}

		/// <summary>
		/// This callback writes the same Width, Rotation, Margin and Visibility as the site-volume
		/// one, so whichever of the two properties changed last decides the shape.
		/// </summary>
		private void OnMovementChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Movement == null)
			{
				return;
			}
			else
			{
				// Same sizing rules as the site-volume path, except that bicycles are 38 wide here
				// instead of 50. The tilt replaces the earlier one in the same way.
				var driveLeft = Movement.Site.Driveonleft;
				// Type is cast to the enum here in the same way, with unknown values collapsing
				// the control.
				var intType = (enumSIPedMovTypes)Movement.Type;
				switch (intType)
				{
                    case enumSIPedMovTypes.Pedestrian:
                        {
                            this.Width = 76;
                            break;
                        }
                    case enumSIPedMovTypes.Bicycle:
                        {
                            this.Width = 38;
                            this.Rotation = this.Rotation - bicycleTilt + (driveLeft ? -20 : 20);
                            bicycleTilt = driveLeft ? -20 : 20;
                            this.Margin = new Thickness(0, 4, 0, 0); 
                            break;
                        }
                    case enumSIPedMovTypes.MicroMobility:
                        {
                            this.Width = 38;
                            break;
                        }
                    default:
                        this.Visibility = Visibility.Collapsed;
                        break;
                }
                ;
                Refresh();
            }
        }


		/// <summary>
		/// Read only during Refresh: a tooltip is created only if the text is non-empty at that
		/// moment. Once created, its TextBlock is bound to this property and follows later edits.
		/// </summary>
		public string Tooltip
		{
			get { return (string)GetValue(TooltipProperty); }
			set { SetValue(TooltipProperty, value); }
		}

		#endregion

		public bool IsSelectable
		{
			get { return (bool)GetValue(IsSelectableProperty); }
			set { SetValue(IsSelectableProperty, value); }
		}

		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		private void OnIsSelectedChanged(DependencyPropertyChangedEventArgs e)
		{
			UpdateFill();
		}

		public bool IsRunning
		{
			get { return (bool)GetValue(IsRunningProperty); }
			set { SetValue(IsRunningProperty, value); }
		}

		/// <summary>
		/// Running switches both ends between pointed heads and flat ends, which needs new
		/// geometry, so a full Refresh runs instead of a brush update.
		/// </summary>
		private void OnIsRunningChanged(DependencyPropertyChangedEventArgs e)
		{
			Refresh();
		}


		public Brush SelectedBrush
		{
			get { return (Brush)GetValue(SelectedBrushProperty); }
			set { SetValue(SelectedBrushProperty, value); }
		}

		private void OnSelectedBrushChanged(DependencyPropertyChangedEventArgs e)
		{
			UpdateFill();
		}

		public Brush UnselectedBrush
		{
			get { return (Brush)GetValue(UnselectedBrushProperty); }
			set { SetValue(UnselectedBrushProperty, value); }
		}

		private void OnUnselectedBrushChanged(DependencyPropertyChangedEventArgs e)
		{
			UpdateFill();
		}

		/// <summary>
		/// Shown on the fill path, not on the canvas, through the binding UpdateBitmapEffect sets
		/// while ApplyEffect is true.
		/// </summary>
		public Effect Effect
		{
			get { return (Effect)GetValue(EffectProperty); }
			set { SetValue(EffectProperty, value); }
		}

		public SolidColorBrush EffectBrush
		{
			get { return (SolidColorBrush)GetValue(EffectBrushProperty); }
			set { SetValue(EffectBrushProperty, value); }
		}

		private void OnEffectBrushChanged(DependencyPropertyChangedEventArgs e)
		{
			// Any new non-null glow colour replaces Effect with a centred drop shadow of blur 15
			// and turns ApplyEffect on. A null EffectBrush turns ApplyEffect off instead.
			if (EffectBrush == null)
			{
				ApplyEffect = false;
				return;
			}
			Effect = new DropShadowEffect {
                Color = EffectBrush.Color,
                BlurRadius = 15,
                ShadowDepth = 0
			};
			ApplyEffect = true;
		}


		public BitmapEffect BitmapEffect
		{
			get { return (BitmapEffect)GetValue(BitmapEffectProperty); }
			set { SetValue(BitmapEffectProperty, value); }
		}

		public bool ApplyEffect
		{
			get { return (bool)GetValue(ApplyEffectProperty); }
			set { SetValue(ApplyEffectProperty, value); }
		}

		private void OnApplyEffectChanged(DependencyPropertyChangedEventArgs e)
		{
			UpdateBitmapEffect();
		}

		/// <summary>
		/// Binds instead of copying the value, so later changes to Effect reach the path without
		/// another call. ClearValue removes both the binding and the effect. Before the first
		/// Refresh there is no path; Refresh calls this again at its end.
		/// </summary>
		private void UpdateBitmapEffect()
		{
			if (fill != null)
			{
                if (ApplyEffect)
                {
                    fill.SetBinding(Path.EffectProperty, new Binding("Effect") { Source = this });
                }
                else
                {
                    fill.ClearValue(Path.EffectProperty);
                }
			}
		}


		public double Scale
		{
			get { return (double)GetValue(ScaleProperty); }
			set { SetValue(ScaleProperty, value); }
		}

		private void OnScaleChanged(DependencyPropertyChangedEventArgs e)
		{
			// Both axes get the same factor, and because this sits in LayoutTransform the layout
			// size grows too: at Scale 2 a 76-wide pedestrian arrow takes 152 by 24.
			scaleTransform.ScaleX = Scale;
			scaleTransform.ScaleY = Scale;
		}


		public int Rotation
		{
			get { return (int)GetValue(RotationProperty); }
			set { SetValue(RotationProperty, value); }
		}

		private void RotationChanged(DependencyPropertyChangedEventArgs e)
		{
			// The angle is in degrees; as a layout transform, the parent lays out the rotated
			// bounding box.
			rotateTransform.Angle = Rotation;
		}

		#endregion

		#endregion

		#region METHODS

		/// <summary>
		/// The brush depends on IsSelected alone; IsSelectable only controls whether clicks may
		/// change it.
		/// </summary>
		private void UpdateFill()
		{
			if (fill != null)
			{
				if (IsSelected)
				{
					fill.Fill = SelectedBrush;
				}
				else
				{
					fill.Fill = UnselectedBrush;
				}
			}
		}

		/// <summary>
		/// Redraws once layout has run, when ActualWidth and ActualHeight are known.
		/// </summary>
		private void PedestrianArrow_Loaded(object sender, RoutedEventArgs e)
		{
			Refresh();
		}

		/// <summary>
		/// Geometry uses the Width set for the movement kind, so a Refresh right after a movement
		/// change draws at the new width before layout has updated ActualWidth. Without a set
		/// Width it uses ActualWidth, which is 0 before layout; the Loaded handler then redraws
		/// once the real size is known.
		/// </summary>
		private void Refresh()
		{
            // Update size of the arrow
            Size sizeWall = new Size(double.IsNaN(Width) ? ActualWidth : Width, ActualHeight);

			// Remove existing children
			Children.Clear();

			// Compute the required points
			Point leftAveVehicle = new Point(0, 6);
			// The outline is 12 high, with a 6-wide head at each end and a shaft band from y 3 to
			// y 9. At width 76 the right tip is (76,6), the right head base is at x 70 and the
			// flat end is at x 73.
			Point leftAveLine = new Point(6, 0);
			Point leftAvePed = new Point(6, 12);
			Point leftShaftVehicle = new Point(3, 0);
			Point leftShaftLine = new Point(3, 12);
			Point joinLine = new Point(6, 3);
			Point joinArrow = new Point(6, 9);
			Point rightAveVehicle = new Point(sizeWall.Width, 6);
			Point rightAveLine = new Point(sizeWall.Width - 6, 0);
			Point rightAvePed = new Point(sizeWall.Width - 6, 12);
			Point rightShaftVehicle = new Point(sizeWall.Width - 3, 0);
			Point rightShaftLine = new Point(sizeWall.Width - 3, 12);
			Point joinLine2 = new Point(sizeWall.Width - 6, 3);
			Point joinArrow2 = new Point(sizeWall.Width - 6, 9);

			// The builder starts at the top of the left head base, (6,0). UpdateFill at the end of
			// Refresh replaces whatever Fill the resulting path starts with.
			ShapeBuilder sb = new ShapeBuilder(this, leftAveLine, Brushes.Gray, new LineStyle("", Brushes.Black, 1), "");
			// The trace runs along the top of the shaft to the right head, around the right end,
			// back along the bottom, then around the left end.
			sb.AddLine(joinLine, true, true);
			sb.AddLine(joinLine2, true, true);
			sb.AddLine(rightAveLine, true, true);

			// Running gives a pointed tip at the right edge. Otherwise the end is a vertical edge
			// 3 in from the right side, running from y 0 to y 12.
			if (IsRunning)
			{
				sb.AddLine(rightAveVehicle, true, true);
			}
			else
			{
				sb.AddLine(rightShaftVehicle, true, true);
				sb.AddLine(rightShaftLine, true, true);
			}
			sb.AddLine(rightAvePed, true, true);
			sb.AddLine(joinArrow2, true, true);
			sb.AddLine(joinArrow, true, true);
			sb.AddLine(leftAvePed, true, true);

			// The left end mirrors the right, walked in reverse order because the outline is
			// coming back along the bottom.
			if (IsRunning)
			{
				sb.AddLine(leftAveVehicle, true, true);
			}
			else
			{
				sb.AddLine(leftShaftLine, true, true);
				sb.AddLine(leftShaftVehicle, true, true);
			}
			// Ending on the starting point closes the outline.
			sb.AddLine(leftAveLine, true, true);

            // show its line components.
            sb.Lines.ToList().ForEach(l =>
			{
				Children.Add(l);
			});

			// add the arrow fill
			fill = sb.FillPath;

            // The tooltip is attached only to the fill path, so hovering the transparent canvas
            // area beside the arrow shows nothing.
            if (!string.IsNullOrEmpty(Tooltip))
            {
                TextBlock tooltipText = new TextBlock();
                tooltipText.SetBinding(TextBlock.TextProperty, new Binding("Tooltip") { Source = this });
                fill.ToolTip = tooltipText;
            }

			// Add our arrow to the children collection, so we can see it.
			Children.Add(fill);
			// The path is a fresh object on every Refresh, so its brush and effect must be set
			// again here.
			UpdateFill();
			UpdateBitmapEffect();
		}

		/// <summary>
		/// Attached to the canvas in the constructor, not to the path, and it does not set
		/// e.Handled. Each left press on a selectable arrow flips IsSelected, and that change
		/// repaints the fill through its callback.
		/// </summary>
		private void fill_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left && IsSelectable)
			{
				IsSelected = !IsSelected;
			}
		}

		#endregion
	}
}
