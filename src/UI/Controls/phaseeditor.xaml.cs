/*
 * A WPF control for editing a phase that keeps one AggregatePhase per Phase, so returning to a
 * phase reuses its earlier aggregate. Setting Site detaches event handlers from every cached
 * aggregate and empties the cache. A CurrentPhase change with a Sequence, made while MCClass
 * equals the All class, fetches or creates the aggregate and publishes it through the
 * AggregatePhase property. MCClass also sets which movement class the leg template selector
 * resource uses. Phase and class changes refresh siteDisplay, and arrow clicks flag the owning
 * dialog as edited.
 */
namespace AlroVex.SI.UI.Controls
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	using Data;
	using UI.Classes;

	/// <summary>
	/// Interaction logic for PhaseEditor.xaml
	/// </summary>
	public partial class PhaseEditor : UserControl
	{
		//--------------------------------------------------------------
		// Private objects
		//--------------------------------------------------------------

		private MasterDialog dialog;

		//--------------------------------------------------------------
		// Dependency properties
		//--------------------------------------------------------------

		public static DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(PhaseEditor), new PropertyMetadata((s, e) => ((PhaseEditor)s).OnSiteChanged(e)));
		public static DependencyProperty NetworkProperty = DependencyProperty.Register("Network", typeof(Network), typeof(PhaseEditor), null);
		public static DependencyProperty CurrentPhaseProperty = DependencyProperty.Register("CurrentPhase", typeof(Phase), typeof(PhaseEditor), new PropertyMetadata((s, e) => ((PhaseEditor)s).CurrentPhaseChanged(e)));
		public static DependencyProperty AggregatePhaseProperty = DependencyProperty.Register("AggregatePhase", typeof(AggregatePhase), typeof(PhaseEditor), null);

		/// <summary>
		/// Cache from phase to its aggregate, filled only by SetAggregatePhaseData and emptied all
		/// at once when Site changes.
		/// </summary>
		private Dictionary<Phase, AggregatePhase> aggregatePhases = new Dictionary<Phase, AggregatePhase>();

		//--------------------------------------------------------------
		// Constructor
		//--------------------------------------------------------------

		public PhaseEditor()
		{
			InitializeComponent();
		}


		/// <summary>
		/// The dialog is optional; with the parameterless constructor it stays null and arrow
		/// clicks flag nothing.
		/// </summary>
		public PhaseEditor(MasterDialog dialog)
			: this()
		{
			this.dialog = dialog;
		}


		//--------------------------------------------------------------
		// Recalculate OpposedVph values for PhaseMovementVehicles in the current AggregatePhase
		//--------------------------------------------------------------
		public void UpdateOpposed()
		{
			// Needs AggregatePhase to be set first, since it is dereferenced directly.
			foreach (AggregatePhaseMovement_Vehicle item in AggregatePhase.CurrentVersionPhaseMovementVehicles)
			{
				item.UpdateOpposed();
			}
		}


		//--------------------------------------------------------------
		// Dependency property: Site
		//--------------------------------------------------------------

		public Site Site
		{
			get
			{
				return (Site)(GetValue(SiteProperty));
			}
			set
			{
				SetValue(SiteProperty, value);
			}
		}


		private void OnSiteChanged(DependencyPropertyChangedEventArgs e)
		{
			// Aggregates detach their handlers before the cache drops them, so they stop reacting
			// once the site is replaced.
			foreach (AggregatePhase ap in aggregatePhases.Values)
			{
				if (ap != null)
				{
					ap.RemoveEventHandlers();
				}
			}

			aggregatePhases.Clear();
		}


		//--------------------------------------------------------------
		// Dependency property: Network
		//--------------------------------------------------------------

		public Network Network
		{
			get
			{
				return (Network)(GetValue(NetworkProperty));
			}
			set
			{
				SetValue(NetworkProperty, value);
			}
		}


		//--------------------------------------------------------------
		// Dependency property: CurrentPhase
		//--------------------------------------------------------------

		public Phase CurrentPhase
		{
			get
			{
				return (Phase)(GetValue(CurrentPhaseProperty));
			}
			set
			{
				SetValue(CurrentPhaseProperty, value);
			}
		}


		private void CurrentPhaseChanged(DependencyPropertyChangedEventArgs e)
		{
			// A phase without a Sequence is ignored entirely, including the display refresh.
			if (CurrentPhase.Sequence == null)
			{
				return;
			}

			// Under a single movement class the aggregate is not switched, so AggregatePhase may
			// still belong to an earlier phase.
			if (MCClass == Movement_class.All.MC_class)
			{
				SetAggregatePhaseData(CurrentPhase);
			}

			siteDisplay.ForceRefresh();
		}


		//--------------------------------------------------------------
		// Dependency property: AggregatePhase
		//--------------------------------------------------------------

		public AggregatePhase AggregatePhase
		{
			get
			{
				return (AggregatePhase)(GetValue(AggregatePhaseProperty));
			}
			set
			{
				SetValue(AggregatePhaseProperty, value);
			}
		}


		//--------------------------------------------------------------
		// Helper
		//--------------------------------------------------------------

		private void SetAggregatePhaseData(Phase phase)
		{
			// For example, the first visit to phase P creates aggregate A and stores it; later
			// visits to P return that same A until Site changes.
			if (aggregatePhases.ContainsKey(phase))
			{
				AggregatePhase = aggregatePhases[phase];
			}
			else
			{
				AggregatePhase = new AggregatePhase(phase);
				aggregatePhases.Add(phase, AggregatePhase);
			}
		}


		//--------------------------------------------------------------
		// Dependency property: MCClass
		//--------------------------------------------------------------

		public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(PhaseEditor), new PropertyMetadata((s, e) => ((PhaseEditor)s).MCClassChanged(e)));

		public int MCClass
		{
			get
			{
				return (int)(GetValue(MCClassProperty));
			}
			set
			{
				SetValue(MCClassProperty, value);
			}
		}


		private void MCClassChanged(DependencyPropertyChangedEventArgs e)
		{
			// The selector is a shared resource, so setting its MC changes which leg templates
			// siteDisplay picks.
			PhaseEditorLegTemplateSelector t = (PhaseEditorLegTemplateSelector)TryFindResource("PhaseEditorLegTemplateSelector");

			if (MCClass == 0)
			{
				t.MC = Movement_class.All;
				// The aggregate may be of a phase made current under a single class.
				if (CurrentPhase?.Sequence != null)
					SetAggregatePhaseData(CurrentPhase);
			}
			else if (siteDisplay.Site != null)
			{
				// SingleOrDefault gives null when no class on the site matches MCClass and throws
				// when several do; without a site the selector keeps its previous MC.
				t.MC = siteDisplay.Site.SortedMovementClasses.SingleOrDefault(mc => mc.MC_class == MCClass);
			}

			// The refresh re-applies templates so the newly chosen class is shown.
			siteDisplay.ForceRefresh();
		}


		//--------------------------------------------------------------
		// Event handlers
		//--------------------------------------------------------------

		private void arrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Any left click on an arrow marks the dialog edited, whether or not a value actually
			// changes.
			if (dialog != null)
			{
				dialog.DialogEdited = true;
			}
		}
	}
}
