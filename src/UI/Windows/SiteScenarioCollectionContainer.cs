/*
 * Holds an ObservableCollection of SiteScenario as a dependency property on a WPF Freezable, so
 * the collection can be set, bound and copied through the dependency property system.
 */
using AlroVex.SI.Data;
using System.Collections.ObjectModel;
using System.Windows;

namespace AlroVex.SI.UI.Windows
{
    public class SiteScenarioCollectionContainer : Freezable
    {
        /// <summary>
        /// The default is null, so Collection stays null until something sets or binds it.
        /// </summary>
        public static readonly DependencyProperty CollectionProperty = DependencyProperty.Register(nameof(Collection), typeof(ObservableCollection<SiteScenario>), typeof(SiteScenarioCollectionContainer), new UIPropertyMetadata(null));

        public ObservableCollection<SiteScenario> Collection
        {
            get => (ObservableCollection<SiteScenario>)GetValue(CollectionProperty);
            set => SetValue(CollectionProperty, value);
        }

        /// <summary>
        /// Freezable's copy operations call this to get a blank instance, then copy property values
        /// onto it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new SiteScenarioCollectionContainer();
        }
    }
}
