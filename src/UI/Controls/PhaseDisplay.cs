/*
 * A WPF user control that shows a phase and keeps a derived AggregatePhase in step with it.
 * Setting Phase removes the previous aggregate's event handlers and builds a new aggregate from
 * the phase. Changes to Site or MovementClass, and the Loaded event, push the current movement
 * class into the inner phaseDisplay element's leg template selector. Dispose removes the handlers
 * and clears the aggregate, site and movement class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
namespace AlroVex.SI.UI.Controls;

public partial class PhaseDisplay : UserControl, IDisposable
{public static DependencyProperty MovementClassProperty;
public static DependencyProperty SiteProperty;
public static DependencyProperty PhaseProperty;
public static DependencyProperty AggregatePhaseProperty;
public static DependencyProperty OverrideBoundsProperty;
public static readonly DependencyProperty ShowIntersectionIDProperty;

public PhaseDisplay()
{
InitializeComponent();
}

#region "Movement Class DP"

public Movement_class MovementClass
{get{return (Movement_class)GetValue(MovementClassProperty);}
set{SetValue(MovementClassProperty, value);}
}


private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
{
UpdateTemplateSelectorMC();
this.UpdateLayout();
}


/// <summary>
/// Has each vehicle movement in the aggregate's current version recompute its opposed state, so
/// AggregatePhase must already be set.
/// </summary>
public void UpdateOpposed()
{foreach(var v in this.AggregatePhase.CurrentVersionPhaseMovementVehicles)
{v.UpdateOpposed();
}
}

#endregion

#region "Site DP"

public Site Site
{get{return (Site)GetValue(SiteProperty);}
set{SetValue(SiteProperty, value);}
}


private void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
{try
{if(this.Site == null && this.AggregatePhase != null && args.OldValue != null)
{this.AggregatePhase.RemoveEventHandlers();
}}
catch
{}
UpdateTemplateSelectorMC();
this.UpdateLayout();
}

#endregion

#region "Phase DP"

public Phase Phase
{get{return (Phase)GetValue(PhaseProperty);}
set{SetValue(PhaseProperty, value);}
}


private void OnPhaseChanged(DependencyPropertyChangedEventArgs e)
{try
{if(this.AggregatePhase != null)
{this.AggregatePhase.RemoveEventHandlers();
}}
catch
{}
// When the new Phase is null, the previous aggregate stays assigned, with its handlers already
// removed.
if(this.Phase != null)
{this.AggregatePhase = new AggregatePhase(this.Phase);
}}

#endregion

#region AggregatePhase

public AggregatePhase AggregatePhase
{get{return (AggregatePhase)GetValue(AggregatePhaseProperty);}
set{SetValue(AggregatePhaseProperty, value);}
}

#endregion

/// <summary>
/// Read straight from the inner phaseDisplay element; OverrideBounds plays no part here.
/// </summary>
public Rect Bounds
{get{return this.phaseDisplay.Bounds;}}


#region "Bounds DP"

public Rect? OverrideBounds
{get{return (Rect?)GetValue(OverrideBoundsProperty);}
set{SetValue(OverrideBoundsProperty, value);}
}

#endregion

private void control_Loaded(object sender, RoutedEventArgs e)
{UpdateTemplateSelectorMC();
}


private void UpdateTemplateSelectorMC()
{PhaseEditorLegTemplateSelector? selector = this.phaseDisplay.LegTemplateSelector as PhaseEditorLegTemplateSelector;
// Any other selector type is left untouched, so MC is never set on it.
if(selector != null)
{selector.MC = this.MovementClass;
}
}


public void Dispose()
{if(this.AggregatePhase != null)
{try
{this.AggregatePhase.RemoveEventHandlers();
}
catch
{}
}
// Setting Site to null next runs SitePropertyChanged, which finds AggregatePhase already null and
// removes nothing a second time.
this.AggregatePhase = null;
this.Site = null;
this.MovementClass = null;
}

#region "Show Intersection ID DP"

public bool ShowIntersectionID
{get{return (bool)GetValue(ShowIntersectionIDProperty);}
set{SetValue(ShowIntersectionIDProperty, value);}
}

#endregion


static PhaseDisplay()
{MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(Movement_class), typeof(PhaseDisplay),

new PropertyMetadata((s, e) =>
{PhaseDisplay? _this = s as PhaseDisplay;
_this.OnMovementClassChanged(e);
}));


SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(PhaseDisplay),

new PropertyMetadata((s, e) =>
{PhaseDisplay? _this = s as PhaseDisplay;
_this.SitePropertyChanged(e);
}));


PhaseProperty = DependencyProperty.Register("Phase", typeof(Phase), typeof(PhaseDisplay),

new PropertyMetadata((s, e) =>
{PhaseDisplay? _this = s as PhaseDisplay;
_this.OnPhaseChanged(e);
}));

// No metadata is given, so AggregatePhase and OverrideBounds default to null and have no change
// callbacks.
AggregatePhaseProperty = DependencyProperty.Register("AggregatePhase", typeof(AggregatePhase), typeof(PhaseDisplay), null);

OverrideBoundsProperty = DependencyProperty.Register("OverrideBounds", typeof(Rect?), typeof(PhaseDisplay), null);
ShowIntersectionIDProperty = DependencyProperty.Register("ShowIntersectionID", typeof(bool), typeof(PhaseDisplay), new PropertyMetadata(false));
}
}
