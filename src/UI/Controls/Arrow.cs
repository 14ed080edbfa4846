/*
 * Draws one turn arrow as a WPF control whose shape follows its dependency properties. Refresh
 * rebuilds one closed outline for the LocalDestination turn from two stem segments and a head,
 * using ShapeBuilder, and keeps the resulting fill path in the field fill. Orientation and Scale
 * only change the rotate and scale transforms used as the inner grid's LayoutTransform, so they
 * need no rebuild. Brush, effect and tooltip changes act on fill directly and do nothing until the
 * first Refresh creates it; that Refresh then applies them. Clicks and the Space key toggle
 * IsSelected when IsSelectable is set, and the fill switches between SelectedBrush and
 * UnselectedBrush.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Shapes;
using AlroVex.SI.Resources;
using AlroVex.SI.Graphics.Layout.Drawing;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Site;
namespace AlroVex.SI.UI.Controls;
/// <summary>
/// The Border holds container, which holds innerContainer. Refresh gives container margins, often
/// negative, so that the outline's bounding box sets the control's size rather than the grid's.
/// </summary>
public class Arrow : Border
{
	/// <summary>
	/// The first stem runs straight from the base, and the second leaves its top in the turn
	/// direction (see Refresh).
	/// </summary>
	private double arrowStem1Length;
	private double arrowStem2Length;
	/// <summary>
	/// This is the full stem width. Refresh offsets each edge by half of it, which is 3 with the
	/// default of 6.
	/// </summary>
	protected double arrowStemWidth;
	private double arrowLength;
	private double arrowWidth;
	/// <summary>
	/// Refresh sets this to zero for every handled turn except U_Turn, where it is plus or minus
	/// ArrowHeadWidth.
	/// </summary>
	private double horizontalOffset;
	protected Border container;
	protected Grid innerContainer;
	/// <summary>
	/// This holds the rotation and then the scale. Refresh assigns it to
	/// innerContainer.LayoutTransform, so layout sizes the rotated shape.
	/// </summary>
	protected Transform contentTransform;
	private RotateTransform rotateTransform;
	private ScaleTransform scaleTransform;
	public static DependencyProperty SelectedBrushProperty;
	public static DependencyProperty UnselectedBrushProperty;
	public static DependencyProperty EffectProperty;
	public static DependencyProperty EffectBrushProperty;
	public static DependencyProperty ApplyEffectProperty;
	public static DependencyProperty IsSelectedProperty;
	public static DependencyProperty IsRunningProperty;
	public static DependencyProperty ArrowHeadWidthProperty;
	public static DependencyProperty ArrowHeadLengthProperty;
	public static DependencyProperty IsSelectableProperty;
	public static DependencyProperty LocalDestinationProperty;
	public static DependencyProperty OrientationProperty;
	public static DependencyProperty ScaleProperty;
	public static DependencyProperty DriveOnLeftProperty;
	public static DependencyProperty TooltipProperty;
	/// <summary>
	/// This is the filled path from the last Refresh. It is null until then, which the Update
	/// methods and OnTooltipChanged check before using it.
	/// </summary>
	private Path fill;
	/// <summary>
	/// Sets the default geometry (stems 30 and 14, width 6), nests container and innerContainer,
	/// and wires up input. The transparent background makes the whole Border area receive mouse
	/// clicks, and Focusable plus the tab stop let the Space key reach Arrow_KeyDown. The starting
	/// Bottom/Center alignment matches the North case of OnOrientationChanged, which runs only when
	/// Orientation changes.
	/// </summary>
	public Arrow()
	{
		arrowStem1Length = 30.0;
		arrowStem2Length = 14.0;
		arrowStemWidth = 6.0;
		arrowLength = 50.0;
		arrowWidth = 40.0;
		container = new Border();
		innerContainer = new Grid();
		base.Child = container;
		container.Child = innerContainer;
		base.Focusable = true;
		KeyboardNavigation.SetIsTabStop(this, true);
		base.IsHitTestVisible = true;
		base.Background = System.Windows.Media.Brushes.Transparent;
		base.MouseDown += fill_MouseDown;
		// Rotation is added before scale. Since ScaleX always equals ScaleY, the order does not
		// change the result.
		TransformGroup transformGroup = new TransformGroup();
		rotateTransform = new RotateTransform();
		scaleTransform = new ScaleTransform();
		transformGroup.Children.Add(rotateTransform);
		transformGroup.Children.Add(scaleTransform);
		contentTransform = transformGroup;
		base.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
		base.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
		base.KeyDown += Arrow_KeyDown;
		base.Loaded += Arrow_Loaded;
	}
	private void Arrow_Loaded(object sender, RoutedEventArgs e)
	{
		UpdateMargins();
	}
	/// <summary>
	/// Space only works with keyboard focus, which a click gives through fill_MouseDown. The event
	/// is not marked handled.
	/// </summary>
	private void Arrow_KeyDown(object sender, KeyEventArgs e)
	{
		if (IsSelectable && e.Key == Key.Space)
		{
			IsSelected = !IsSelected;
		}
	}
	/// <summary>
	/// This sums the two stems only, without the head: 30 + 14 = 44 with the defaults.
	/// </summary>
	public double ArrowLength => arrowStem1Length + arrowStem2Length;
	public Brush SelectedBrush
	{
		get
		{
			return (Brush)GetValue(SelectedBrushProperty);
		}
		set
		{
			SetValue(SelectedBrushProperty, value);
		}
	}
	private void OnSelectedBrushChanged(DependencyPropertyChangedEventArgs e)
	{
		UpdateFill();
	}
	public Brush UnselectedBrush
	{
		get
		{
			return (Brush)GetValue(UnselectedBrushProperty);
		}
		set
		{
			SetValue(UnselectedBrushProperty, value);
		}
	}
	private void OnUnselectedBrushChanged(DependencyPropertyChangedEventArgs e)
	{
		UpdateFill();
	}
	public Effect Effect
	{
		get
		{
			return (Effect)GetValue(EffectProperty);
		}
		set
		{
			SetValue(EffectProperty, value);
		}
	}
	public SolidColorBrush EffectBrush
	{
		get
		{
			return (SolidColorBrush)GetValue(EffectBrushProperty);
		}
		set
		{
			SetValue(EffectBrushProperty, value);
		}
	}
	private void OnEffectBrushChanged(DependencyPropertyChangedEventArgs e)
	{
		// Any non-null effect brush builds a zero-depth glow and switches ApplyEffect on.
		// A null EffectBrush switches ApplyEffect off instead, because its Color cannot be read.
		if (EffectBrush == null)
		{
			ApplyEffect = false;
			return;
		}
		Effect = new DropShadowEffect
		{
			Color = EffectBrush.Color,
			BlurRadius = 15.0,
			ShadowDepth = 0.0
		};
		// If ApplyEffect is already true, this raises no change callback. The new Effect still
		// reaches fill through the binding made in UpdateEffect.
		ApplyEffect = true;
	}
	public bool ApplyEffect
	{
		get
		{
			return (bool)GetValue(ApplyEffectProperty);
		}
		set
		{
			SetValue(ApplyEffectProperty, value);
		}
	}
	private void OnApplyEffectChanged(DependencyPropertyChangedEventArgs e)
	{
		UpdateEffect();
	}
	/// <summary>
	/// Binds rather than copies Effect, so a later Effect change reaches the path while ApplyEffect
	/// stays true. Clearing the value removes the glow. Refresh calls this last, once the new fill
	/// exists.
	/// </summary>
	protected void UpdateEffect()
	{
		if (!(fill == null))
		{
			if (ApplyEffect)
			{
				fill.SetBinding(Path.EffectProperty, new Binding("Effect")
				{
					Source = this
				});
			}
			else
			{
				fill.ClearValue(Path.EffectProperty);
			}
		}
	}
	public bool IsSelected
	{
		get
		{
			return (bool)GetValue(IsSelectedProperty);
		}
		set
		{
			SetValue(IsSelectedProperty, value);
		}
	}
	private void OnIsSelectedChanged()
	{
		UpdateFill();
	}
	/// <summary>
	/// Only IsSelected picks the brush; IsSelectable plays no part here. SelectedBrush has no
	/// registered default, so a selected arrow shows whatever value it holds, possibly none.
	/// </summary>
	protected void UpdateFill()
	{
		if (!(fill == null))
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
	public bool IsRunning
	{
		get
		{
			return (bool)GetValue(IsRunningProperty);
		}
		set
		{
			SetValue(IsRunningProperty, value);
		}
	}
	public double ArrowHeadWidth
	{
		get
		{
			return (double)GetValue(ArrowHeadWidthProperty);
		}
		set
		{
			SetValue(ArrowHeadWidthProperty, value);
		}
	}
	/// <summary>
	/// The head width feeds the U_Turn offset, the start point and the head points, so the whole
	/// shape is rebuilt.
	/// </summary>
	private void OnIsArrowHeadWidth(DependencyPropertyChangedEventArgs e)
	{
		Refresh();
	}
	/// <summary>
	/// This is registered without a change callback, so a new value appears only at the next
	/// Refresh.
	/// </summary>
	public double ArrowHeadLength
	{
		get
		{
			return (double)GetValue(ArrowHeadLengthProperty);
		}
		set
		{
			SetValue(ArrowHeadLengthProperty, value);
		}
	}
	/// <summary>
	/// IsRunning chooses between a pointed head and a flat-topped one, so the outline must be
	/// rebuilt.
	/// </summary>
	private void OnIsRunningChanged(DependencyPropertyChangedEventArgs e)
	{
		Refresh();
	}
	/// <summary>
	/// Its change callback reuses OnIsSelectedChanged, which only reapplies the brush and leaves
	/// IsSelected as it is.
	/// </summary>
	public bool IsSelectable
	{
		get
		{
			return (bool)GetValue(IsSelectableProperty);
		}
		set
		{
			SetValue(IsSelectableProperty, value);
		}
	}
	public enumSILocalTurns LocalDestination
	{
		get
		{
			return (enumSILocalTurns)GetValue(LocalDestinationProperty);
		}
		set
		{
			SetValue(LocalDestinationProperty, value);
		}
	}
	private void OnLocalDestinationChanged(DependencyPropertyChangedEventArgs e)
	{
		Refresh();
	}
	public enumSILegOrientations Orientation
	{
		get
		{
			return (enumSILegOrientations)GetValue(OrientationProperty);
		}
		set
		{
			SetValue(OrientationProperty, value);
		}
	}
	private void OnOrientationChanged(DependencyPropertyChangedEventArgs e)
	{
		// The base arrow points up, and each orientation step rotates it by -45° (counter-
		// clockwise). For example, a value of 2 gives -90°, an arrow pointing west, and West an
		// arrow pointing east. The alignment then pins the arrow's tail to its container's edge.
		rotateTransform.Angle = (int)Orientation * -45;
		switch (Orientation)
		{
		case enumSILegOrientations.North:
			base.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
			base.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
			break;
		case enumSILegOrientations.East:
			base.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			base.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
			break;
		case enumSILegOrientations.South:
			base.VerticalAlignment = System.Windows.VerticalAlignment.Top;
			base.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
			break;
		// Diagonal orientations keep centred horizontal alignment and take the same vertical edge
		// as straight south or north.
		case enumSILegOrientations.SouthEast:
		case enumSILegOrientations.SouthWest:
			base.VerticalAlignment = System.Windows.VerticalAlignment.Top;
			base.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
			break;
		case enumSILegOrientations.West:
			base.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			base.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			break;
		case enumSILegOrientations.NorthEast:
		case enumSILegOrientations.NorthWest:
			base.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
			base.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
			break;
		}
		UpdateMargins();
	}
	public double Scale
	{
		get
		{
			return (double)GetValue(ScaleProperty);
		}
		set
		{
			SetValue(ScaleProperty, value);
		}
	}
	/// <summary>
	/// Both axes get the same factor, so proportions are kept. The transform objects are the ones
	/// in contentTransform, so the change shows wherever Refresh has applied it.
	/// </summary>
	private void OnScaleChanged(DependencyPropertyChangedEventArgs e)
	{
		scaleTransform.ScaleX = Scale;
		scaleTransform.ScaleY = Scale;
	}
	protected void UpdateMargins()
	{
	}
	public bool DriveOnLeft
	{
		get
		{
			return (bool)GetValue(DriveOnLeftProperty);
		}
		set
		{
			SetValue(DriveOnLeftProperty, value);
		}
	}
	public string Tooltip
	{
		get
		{
			return (string)GetValue(TooltipProperty);
		}
		set
		{
			SetValue(TooltipProperty, value);
		}
	}
	/// <summary>
	/// Creates a bound TextBlock only when the path has none; after that, the binding carries text
	/// changes. A null or empty Tooltip removes it. Before the first Refresh nothing happens here,
	/// and Refresh attaches the tooltip itself.
	/// </summary>
	private void OnTooltipChanged(DependencyPropertyChangedEventArgs e)
	{
		if (fill == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(Tooltip))
		{
			if (fill.ToolTip != null)
			{
				fill.ToolTip = null;
			}
		}
		else if (fill.ToolTip == null)
		{
			TextBlock toolTip = new TextBlock();
			toolTip.SetBinding(TextBlock.TextProperty, new Binding("Tooltip")
			{
				Source = this
			});
			fill.ToolTip = toolTip;
		}
	}
	private void OnDriveOnLeftChanged(DependencyPropertyChangedEventArgs e)
	{
		Refresh();
	}
	/// <summary>
	/// Rebuilds the outline from scratch. It picks the offset and start point, computes the stem
	/// and head points, and traces the outline with ShapeBuilder while recording each point
	/// reached. It then replaces innerContainer's children and fits container's margins to those
	/// points once the path loads. Turn values outside the listed cases, such as the default
	/// NotDefined, return early and leave any previous drawing in place.
	/// </summary>
	public virtual void Refresh()
	{
		enumSILocalTurns localDestination = LocalDestination;
		switch (localDestination)
		{
		case enumSILocalTurns.U_Turn:
			// A U-turn puts the second stem beside the first, one head width to the side, and
			// DriveOnLeft picks the sign. With the default width of 12 the offset is +12 or -12.
			horizontalOffset = DriveOnLeft ? ArrowHeadWidth : -ArrowHeadWidth;
			break;
		case enumSILocalTurns.LeftHard:
		case enumSILocalTurns.Left:
		case enumSILocalTurns.LeftSoft:
		case enumSILocalTurns.Straight:
		case enumSILocalTurns.RightSoft:
		case enumSILocalTurns.Right:
		case enumSILocalTurns.RightHard:
			horizontalOffset = 0.0;
			break;
		default:
			return;
		}
		// In this switch, Width and Height only place the start point p at the bottom of the base,
		// half a stem width or half a head width in from an edge. They are reset to NaN (auto
		// size) right after.
		Point p = default(Point);
		switch (localDestination)
		{
		// With the defaults: width 12 + 12 = 24, height 30 + 3 = 33, p = (6, 33).
		case enumSILocalTurns.U_Turn:
			innerContainer.Width = ArrowHeadWidth + Math.Abs(horizontalOffset);
			innerContainer.Height = arrowStem1Length + arrowStemWidth / 2.0;
			p = new Point(ArrowHeadWidth / 2.0, innerContainer.Height);
			break;
		case enumSILocalTurns.LeftHard:
			// The 1/√2 factor scales the second stem plus head. With the defaults, (14 + 6)/√2 ≈
			// 14.14, plus half the stem (3) gives a width of about 17.14.
			innerContainer.Width = 1.0 / Math.Sqrt(2.0) * (arrowStem2Length + ArrowHeadLength) + arrowStemWidth / 2.0 + Math.Abs(horizontalOffset);
			innerContainer.Height = arrowStem1Length + 1.0 / Math.Sqrt(2.0) * (arrowStemWidth / 2.0);
			p = new Point(innerContainer.Width - arrowStemWidth / 2.0, innerContainer.Height);
			break;
		case enumSILocalTurns.Left:
			// With the defaults: width 14 + 6 + 3 = 23, height 30 + 6 = 36, p = (20, 36), so the
			// base sits half a stem width in from the right edge.
			innerContainer.Width = arrowStem2Length + ArrowHeadLength + arrowStemWidth / 2.0 + Math.Abs(horizontalOffset);
			innerContainer.Height = arrowStem1Length + ArrowHeadWidth / 2.0;
			p = new Point(innerContainer.Width - arrowStemWidth / 2.0, innerContainer.Height);
			break;
		case enumSILocalTurns.LeftSoft:
			innerContainer.Width = 1.0 / Math.Sqrt(2.0) * (arrowStem2Length + ArrowHeadLength) + arrowStemWidth / 2.0 + Math.Abs(horizontalOffset);
			innerContainer.Height = arrowStem1Length + 1.0 / Math.Sqrt(2.0) * (arrowStem2Length + ArrowHeadLength);
			p = new Point(innerContainer.Width - arrowStemWidth / 2.0, innerContainer.Height);
			break;
		case enumSILocalTurns.Straight:
			// With the defaults: width 12, height 30 + 14 + 6 = 50, p = (6, 50).
			innerContainer.Width = ArrowHeadWidth + Math.Abs(horizontalOffset);
			innerContainer.Height = arrowStem1Length + arrowStem2Length + ArrowHeadLength;
			p = new Point(ArrowHeadWidth / 2.0, innerContainer.Height);
			break;
		case enumSILocalTurns.RightSoft:
			innerContainer.Width = 1.0 / Math.Sqrt(2.0) * (arrowStem2Length + ArrowHeadLength) + arrowStemWidth / 2.0 + Math.Abs(horizontalOffset);
			innerContainer.Height = arrowStem1Length + 1.0 / Math.Sqrt(2.0) * (arrowStem2Length + ArrowHeadLength);
			p = new Point(arrowStemWidth / 2.0, innerContainer.Height);
			break;
		case enumSILocalTurns.Right:
			innerContainer.Width = arrowStem2Length + ArrowHeadLength + arrowStemWidth / 2.0 + Math.Abs(horizontalOffset);
			innerContainer.Height = arrowStem1Length + ArrowHeadWidth / 2.0;
			p = new Point(arrowStemWidth / 2.0, innerContainer.Height);
			break;
		case enumSILocalTurns.RightHard:
			innerContainer.Width = 1.0 / Math.Sqrt(2.0) * (arrowStem2Length + ArrowHeadLength) + arrowStemWidth / 2.0 + Math.Abs(horizontalOffset);
			innerContainer.Height = arrowStem1Length + 1.0 / Math.Sqrt(2.0) * (arrowStemWidth / 2.0);
			p = new Point(arrowStemWidth / 2.0, innerContainer.Height);
			break;
		}
		innerContainer.Width = double.NaN;
		innerContainer.Height = double.NaN;
		// The base arrow points up: the stem runs up from p at the bottom of the container.
		UnitVectorSet rc = new UnitVectorSet(0.0, DriveOnLeft);
		// Maps the turn value onto a leg orientation as 12 minus the turn (through is north, a
		// right turn east), and uses that orientation's angle as the direction of the second stem
		// and the head. This depends on the numeric order of enumSILocalTurns.
		UnitVectorSet rcTurn = new UnitVectorSet(Graphics.Layout.Site.Extension.Angle((enumSILegOrientations)(12 - (int)LocalDestination)), DriveOnLeft);
		// With a negative offset (U_Turn with DriveOnLeft false), the base itself is moved first,
		// by -12 along rc.Clockwise with the defaults, before the sideways step at
		// offsetStemPoint.
		if (horizontalOffset < 0.0)
		{
			p += horizontalOffset * rc.Clockwise;
		}
		// These are the three spine points: the top of the first stem, that point moved sideways
		// by horizontalOffset (the same point when the offset is zero), and the end of the second
		// stem along the turn direction.
		Point arrowStemPoint1 = p + arrowStem1Length * rc.Inwards;
		Point offsetStemPoint = arrowStemPoint1 + horizontalOffset * rc.CounterClockwise;
		Point arrowStemPoint2 = offsetStemPoint + arrowStem2Length * rcTurn.Outwards;
		// This removes the previous paths, and any band added by ApplyFakeDropShadow.
		innerContainer.Children.Clear();
		// These are the head points around arrowStemPoint2. p5 and p7 are the base corners, half
		// the head width to each side, and p6 is the tip, one head length out. p8 and p9 lie
		// halfway out from p5 and p7 and form the flat top when not running.
		Point p5 = arrowStemPoint2 + ArrowHeadWidth / 2.0 * rcTurn.CounterClockwise;
		Point p6 = arrowStemPoint2 + ArrowHeadLength * rcTurn.Outwards;
		Point p7 = arrowStemPoint2 + ArrowHeadWidth / 2.0 * rcTurn.Clockwise;
		Point p8 = p5 + ArrowHeadLength / 2.0 * rcTurn.Outwards;
		Point p9 = p7 + ArrowHeadLength / 2.0 * rcTurn.Outwards;
		// The PropertyChanged handler below adds each CurrentPoint the builder reaches to this
		// list, which later sets the margins.
		List<Point> points = new List<Point>();
		// Tracing starts at the base corner on the rc.Clockwise side and goes round the outline
		// back to it, closing with the base edge. The gray fill given here is replaced by
		// UpdateFill.
		ShapeBuilder sb = new ShapeBuilder(this, p + arrowStemWidth / 2.0 * rc.Clockwise, Brushes.Gray, new LineStyle("", Brushes.Black, 1.0), "");
		sb.PropertyChanged += delegate(object o, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CurrentPoint")
			{
				points.Add(sb.CurrentPoint);
			}
		};
		// This traces the first side up to the second stem. With no offset, a turn whose value is
		// below Straight gets a single corner point from Geometric.LinesIntersect here, and the
		// others get a straight edge plus a Bezier bend. The return side below mirrors this with
		// the test reversed.
		if (horizontalOffset == 0.0)
		{
			if (LocalDestination < enumSILocalTurns.Straight)
			{
				sb.AddLine(Geometric.LinesIntersect(p + arrowStemWidth / 2.0 * rc.Clockwise, arrowStemPoint1 + arrowStemWidth / 2.0 * rc.Clockwise, arrowStemPoint2 + arrowStemWidth / 2.0 * rcTurn.CounterClockwise, arrowStemPoint1 + arrowStemWidth / 2.0 * rcTurn.CounterClockwise), true, true);
			}
			else
			{
				sb.AddLine(arrowStemPoint1 + arrowStemWidth / 2.0 * rc.Clockwise, true, true);
				sb.AddBezierSegment(arrowStemPoint1 + arrowStemWidth / 2.0 * rcTurn.CounterClockwise, AngleVectorExtensions.ToAngleVector(rcTurn.Outwards).Angle, true, true, null);
			}
		}
		else if (horizontalOffset > 0.0)
		{
			// A positive offset rounds the top of the U: it goes along the stem, curves onto the
			// top edge between the two stem points, and curves down into the offset stem.
			sb.AddLine(arrowStemPoint1 + arrowStemWidth / 2.0 * rc.Clockwise, true, true);
			sb.AddBezierSegment(arrowStemPoint1 + arrowStemWidth / 2.0 * rc.Inwards, AngleVectorExtensions.ToAngleVector(rc.CounterClockwise).Angle, true, true, null);
			sb.AddLine(offsetStemPoint + arrowStemWidth / 2.0 * rc.Inwards, true, true);
			sb.AddBezierSegment(offsetStemPoint + arrowStemWidth / 2.0 * rc.CounterClockwise, AngleVectorExtensions.ToAngleVector(rc.Outwards).Angle, true, true, null);
		}
		else
		{
			// With a negative offset this side is the inside of the U, so two corner points from
			// Geometric.LinesIntersect take the place of curves.
			sb.AddLine(Geometric.LinesIntersect(offsetStemPoint + arrowStemWidth / 2.0 * rc.Outwards, arrowStemPoint1 + arrowStemWidth / 2.0 * rc.Outwards, p + arrowStemWidth / 2.0 * rcTurn.Clockwise, arrowStemPoint1 + arrowStemWidth / 2.0 * rcTurn.Clockwise), true, true);
			sb.AddLine(Geometric.LinesIntersect(offsetStemPoint + arrowStemWidth / 2.0 * rc.Outwards, arrowStemPoint1 + arrowStemWidth / 2.0 * rc.Outwards, arrowStemPoint2 + arrowStemWidth / 2.0 * rcTurn.CounterClockwise, offsetStemPoint + arrowStemWidth / 2.0 * rcTurn.CounterClockwise), true, true);
		}
		sb.AddLine(arrowStemPoint2 + arrowStemWidth / 2.0 * rcTurn.CounterClockwise, true, true);
		sb.AddLine(p5, true, true);
		// A running arrow gets a pointed head through the tip p6. Otherwise the head is cut flat
		// at p8 and p9, but p6 is still recorded, so the fitted margins span the full head length
		// either way.
		if (IsRunning)
		{
			sb.AddLine(p6, true, true);
		}
		else
		{
			points.Add(p6);
			sb.AddLine(p8, true, true);
			sb.AddLine(p9, true, true);
		}
		sb.AddLine(p7, true, true);
		sb.AddLine(arrowStemPoint2 + arrowStemWidth / 2.0 * rcTurn.Clockwise, true, true);
		if (horizontalOffset == 0.0)
		{
			if (LocalDestination > enumSILocalTurns.Straight)
			{
				sb.AddLine(Geometric.LinesIntersect(p + arrowStemWidth / 2.0 * rc.CounterClockwise, arrowStemPoint1 + arrowStemWidth / 2.0 * rc.CounterClockwise, arrowStemPoint2 + arrowStemWidth / 2.0 * rcTurn.Clockwise, arrowStemPoint1 + arrowStemWidth / 2.0 * rcTurn.Clockwise), true, true);
			}
			else
			{
				sb.AddLine(arrowStemPoint1 + arrowStemWidth / 2.0 * rcTurn.Clockwise, true, true);
				sb.AddBezierSegment(arrowStemPoint1 + arrowStemWidth / 2.0 * rc.CounterClockwise, AngleVectorExtensions.ToAngleVector(rc.Outwards).Angle, true, true, null);
			}
		}
		else if (horizontalOffset > 0.0)
		{
			sb.AddLine(Geometric.LinesIntersect(offsetStemPoint + arrowStemWidth / 2.0 * rc.Outwards, arrowStemPoint1 + arrowStemWidth / 2.0 * rc.Outwards, arrowStemPoint2 + arrowStemWidth / 2.0 * rcTurn.Clockwise, offsetStemPoint + arrowStemWidth / 2.0 * rcTurn.Clockwise), true, true);
			sb.AddLine(Geometric.LinesIntersect(offsetStemPoint + arrowStemWidth / 2.0 * rc.Outwards, arrowStemPoint1 + arrowStemWidth / 2.0 * rc.Outwards, p + arrowStemWidth / 2.0 * rcTurn.CounterClockwise, arrowStemPoint1 + arrowStemWidth / 2.0 * rcTurn.CounterClockwise), true, true);
		}
		else
		{
			sb.AddLine(offsetStemPoint + arrowStemWidth / 2.0 * rc.Clockwise, true, true);
			sb.AddBezierSegment(offsetStemPoint + arrowStemWidth / 2.0 * rc.Inwards, AngleVectorExtensions.ToAngleVector(rc.CounterClockwise).Angle, true, true, null);
			sb.AddLine(arrowStemPoint1 + arrowStemWidth / 2.0 * rc.Inwards, true, true);
			sb.AddBezierSegment(arrowStemPoint1 + arrowStemWidth / 2.0 * rc.CounterClockwise, AngleVectorExtensions.ToAngleVector(rc.Outwards).Angle, true, true, null);
		}
		sb.AddLine(p + arrowStemWidth / 2.0 * rc.CounterClockwise, true, true);
		sb.AddLine(p + arrowStemWidth / 2.0 * rc.Clockwise, true, true);
		// Single throws unless the builder produced exactly one outline path.
		Path line = sb.Lines.Single();
		// The outline path is added before the fill, so the fill is drawn above it in the Grid.
		innerContainer.Children.Add(line);
		// The new path replaces the field, so the Update methods and OnTooltipChanged act on it
		// from now on.
		fill = sb.FillPath;
		// Each rebuild makes a new path, so the tooltip is attached again here; OnTooltipChanged
		// only updates the current path.
		if (!string.IsNullOrEmpty(Tooltip))
		{
			TextBlock toolTip = new TextBlock();
			toolTip.SetBinding(TextBlock.TextProperty, new Binding("Tooltip")
			{
				Source = this
			});
			fill.ToolTip = toolTip;
		}
		innerContainer.Children.Add(fill);
		// Setting this as a LayoutTransform makes layout measure the rotated and scaled shape.
		innerContainer.LayoutTransform = contentTransform;
		// Brush or selection changes made before any path existed are applied here.
		UpdateFill();
		UpdateMargins();
		innerContainer.Measure(new Size(100.0, 100.0));
		innerContainer.UpdateLayout();
		// The old fit is cleared so the new shape is not cropped by the previous margins before
		// its Loaded handler runs.
		container.Margin = default(Thickness);
		// Once the new path loads, the recorded points are translated into container coordinates,
		// after rotation and scale, and their bounding box sets the margins. For example, a
		// minimum X of 4 gives a left margin of -4, and a maximum X 2 past ActualWidth gives a
		// right margin of 2. The query is deferred, so each Any, Min and Max call translates every
		// point again; any NaN coordinate leaves the margin at zero.
		line.Loaded += delegate
		{
			IEnumerable<Point> source = from point in points
				select line.TranslatePoint(point, container);
			if (source.Any((Point point) => double.IsNaN(point.X) || double.IsNaN(point.Y)))
			{
				return;
			}
			double left = source.Min((Point point) => point.X);
			double num = source.Min((Point point) => point.Y);
			double val = source.Max((Point point) => point.X);
			double val2 = source.Max((Point point) => point.Y);
			container.Margin = new Thickness(0.0 - left, 0.0 - num, val - container.ActualWidth, val2 - container.ActualHeight);
		};
		// Reapplies the glow binding to the new path when ApplyEffect is set.
		UpdateEffect();
	}
	/// <summary>
	/// The constructor hooks this to the Arrow's own MouseDown, not the path, so a left click
	/// anywhere on the transparent Border area counts. Focusing first lets a later Space press
	/// reach Arrow_KeyDown.
	/// </summary>
	private void fill_MouseDown(object sender, MouseButtonEventArgs e)
	{
		if (e.ChangedButton == MouseButton.Left)
		{
			Keyboard.Focus(this);
			if (IsSelectable)
			{
				IsSelected = !IsSelected;
			}
		}
	}
	/// <summary>
	/// Adds a shaded band behind the arrow: a Grid at Z index -10, beneath the paths. Its
	/// horizontal gradient runs from white at the edges to opaque blue between 0.3 and 0.65, and
	/// its vertical opacity mask fades it out over the top 6% and bottom 2%. Refresh clears
	/// innerContainer's children, so a band added before a Refresh is removed by it.
	/// </summary>
	public void ApplyFakeDropShadow()
	{
		System.Windows.Controls.Grid dropShadow = new System.Windows.Controls.Grid();
		innerContainer.Children.Add(dropShadow);
		// After a Refresh, innerContainer's Width and Height are NaN, so the band is auto-sized
		// and stretches across the grid.
		dropShadow.Width = innerContainer.Width;
		dropShadow.Height = innerContainer.Height;
		System.Windows.Controls.Grid.SetRow(dropShadow, 0);
		System.Windows.Controls.Grid.SetColumn(dropShadow, 0);
		System.Windows.Controls.Panel.SetZIndex(dropShadow, -10);
		Color colour = new System.Windows.Media.Color
		{
			R = 32,
			G = 32,
			B = 255,
			A = 255
		};
		System.Windows.Media.LinearGradientBrush bgGradient = new System.Windows.Media.LinearGradientBrush();
		bgGradient.StartPoint = new System.Windows.Point(0.0, 0.5);
		bgGradient.EndPoint = new System.Windows.Point(1.0, 0.5);
		bgGradient.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.White, 0.0));
		bgGradient.GradientStops.Add(new System.Windows.Media.GradientStop(colour, 0.3));
		bgGradient.GradientStops.Add(new System.Windows.Media.GradientStop(colour, 0.65));
		bgGradient.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.White, 0.95));
		bgGradient.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.White, 1.0));
		bgGradient.SpreadMethod = System.Windows.Media.GradientSpreadMethod.Pad;
		dropShadow.Background = bgGradient;
		System.Windows.Media.Color maskGradientColour = new System.Windows.Media.Color
		{
			R = 255,
			G = 255,
			B = 255,
			A = 0
		};
		System.Windows.Media.LinearGradientBrush maskGradient = new System.Windows.Media.LinearGradientBrush();
		maskGradient.StartPoint = new System.Windows.Point(0.5, 0.0);
		maskGradient.EndPoint = new System.Windows.Point(0.5, 1.0);
		maskGradient.GradientStops.Add(new System.Windows.Media.GradientStop(maskGradientColour, 0.0));
		maskGradient.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.White, 0.06));
		maskGradient.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.White, 0.98));
		maskGradient.GradientStops.Add(new System.Windows.Media.GradientStop(maskGradientColour, 1.0));
		maskGradient.SpreadMethod = System.Windows.Media.GradientSpreadMethod.Pad;
		dropShadow.OpacityMask = maskGradient;
	}
	/// <summary>
	/// Registers each property with its default and routes changes to the instance handlers.
	/// UnselectedBrush defaults to Gray, IsRunning to true, the head to 12 wide and 6 long, and
	/// Scale to 1. LocalDestination defaults to NotDefined, so Refresh draws nothing until a turn
	/// is set.
	/// </summary>
	static Arrow()
	{
		SelectedBrushProperty = System.Windows.DependencyProperty.Register("SelectedBrush", typeof(System.Windows.Media.Brush), typeof(Arrow), new System.Windows.PropertyMetadata((System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnSelectedBrushChanged(e);
		}));
		UnselectedBrushProperty = System.Windows.DependencyProperty.Register("UnselectedBrush", typeof(System.Windows.Media.Brush), typeof(Arrow), new System.Windows.PropertyMetadata(Brushes.Gray, (System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnUnselectedBrushChanged(e);
		}));
		// Effect has no metadata or callback, so its value reaches the path only through the
		// binding in UpdateEffect.
		EffectProperty = System.Windows.DependencyProperty.Register("Effect", typeof(System.Windows.Media.Effects.Effect), typeof(Arrow), null);
		EffectBrushProperty = System.Windows.DependencyProperty.Register("EffectBrush", typeof(System.Windows.Media.SolidColorBrush), typeof(Arrow), new System.Windows.PropertyMetadata((System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnEffectBrushChanged(e);
		}));
		ApplyEffectProperty = System.Windows.DependencyProperty.Register("ApplyEffect", typeof(bool), typeof(Arrow), new System.Windows.PropertyMetadata((System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnApplyEffectChanged(e);
		}));
		IsSelectedProperty = System.Windows.DependencyProperty.Register("IsSelected", typeof(bool), typeof(Arrow), new System.Windows.PropertyMetadata((System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnIsSelectedChanged();
		}));
		IsRunningProperty = System.Windows.DependencyProperty.Register("IsRunning", typeof(bool), typeof(Arrow), new System.Windows.PropertyMetadata(true, (System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnIsRunningChanged(e);
		}));
		ArrowHeadWidthProperty = System.Windows.DependencyProperty.Register("ArrowHeadWidth", typeof(double), typeof(Arrow), new System.Windows.PropertyMetadata(12.0, (System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnIsArrowHeadWidth(e);
		}));
		ArrowHeadLengthProperty = System.Windows.DependencyProperty.Register("ArrowHeadLength", typeof(double), typeof(Arrow), new System.Windows.PropertyMetadata(6.0));
		IsSelectableProperty = System.Windows.DependencyProperty.Register("IsSelectable", typeof(bool), typeof(Arrow), new System.Windows.PropertyMetadata((System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnIsSelectedChanged();
		}));
		LocalDestinationProperty = System.Windows.DependencyProperty.Register("LocalDestination", typeof(AlroVex.SI.Resources.enumSILocalTurns), typeof(Arrow), new System.Windows.PropertyMetadata(enumSILocalTurns.NotDefined, (System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnLocalDestinationChanged(e);
		}));
		// Orientation starts at the enum's default, and its callback runs only on a change, so the
		// constructor's alignment stays in place until then.
		OrientationProperty = System.Windows.DependencyProperty.Register("Orientation", typeof(AlroVex.SI.Resources.enumSILegOrientations), typeof(Arrow), new System.Windows.PropertyMetadata((System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnOrientationChanged(e);
		}));
		ScaleProperty = System.Windows.DependencyProperty.Register("Scale", typeof(double), typeof(Arrow), new System.Windows.PropertyMetadata(1.0, (System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnScaleChanged(e);
		}));
		DriveOnLeftProperty = System.Windows.DependencyProperty.Register("DriveOnLeft", typeof(bool), typeof(Arrow), new System.Windows.PropertyMetadata((System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnDriveOnLeftChanged(e);
		}));
		TooltipProperty = System.Windows.DependencyProperty.Register("Tooltip", typeof(string), typeof(Arrow), new System.Windows.PropertyMetadata((System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) =>
		{
			((Arrow)(object)s).OnTooltipChanged(e);
		}));
	}
}
