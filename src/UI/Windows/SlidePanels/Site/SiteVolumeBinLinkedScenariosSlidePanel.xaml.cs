#region Using directives

using System.Windows;
using System.Windows.Controls;

using AlroVex.SI.Mapping;

#endregion


namespace AlroVex.SI.UI.Windows.SlidePanels.Site
{
	public partial class SiteVolumeBinLinkedScenariosSlidePanel : SiteBasedSlidePanel
	{
		#region Private members

		// SITE dependency property syntax, necessary for databinding between the site and the panel

		public static DependencyProperty ISiteProperty =
		DependencyProperty.Register("ISite", typeof(AlroVex.SI.Data.LayoutModel.Interfaces.ISite), typeof(SiteVolumeBinLinkedScenariosSlidePanel),
		new PropertyMetadata((s, e) =>
		{
			((SiteVolumeBinLinkedScenariosSlidePanel)s).OnSiteChanged(e);
		}));

		#endregion


		#region Constructor

		/// <summary>
		/// Panel for the scenarios linked to the bound site's volume bin. It has no state of its
		/// own, so all site handling goes through the base class.
		/// </summary>
		public SiteVolumeBinLinkedScenariosSlidePanel()
		{
			InitializeComponent();
		}

		#endregion
		
		#region SITE dependency property syntax, necessary for databinding between the site and the panel

		/// <summary>
		/// Hides the base member with "new", so bindings to ISite resolve to this class's
		/// ISiteProperty.
		/// </summary>
		public new AlroVex.SI.Data.LayoutModel.Interfaces.ISite ISite
		{
			get
			{
				return (AlroVex.SI.Data.LayoutModel.Interfaces.ISite)GetValue(ISiteProperty);
			}
			set
			{
				SetValue(SiteVolumeBinLinkedScenariosSlidePanel.ISiteProperty, value);
			}
		}

		/// <summary>
		/// Runs from the ISite property callback on every new value, including null. Calling the
		/// base first lets it take the new site before Refresh reads it.
		/// </summary>
		protected override void OnSiteChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnSiteChanged(e);

			Refresh();
		}

		#endregion

		#region Updating contents

		public override void Refresh()
		{
			base.Refresh();
			// The scenarios and their links are read again from the site.
			System.Windows.Data.BindingOperations.GetBindingExpression(scenarioList, ItemsControl.ItemsSourceProperty)?.UpdateTarget();
		}

		#endregion


		#region Event handlers

		/// <summary>
		/// Respond when the panel has been loaded/drawn in the UI
		/// </summary>
		private void panel_Loaded(object sender, RoutedEventArgs e)
		{
		}

		#endregion

	}
}
