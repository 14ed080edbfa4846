/*
 * Wraps an observable collection of network scenarios in a Freezable, so the list is held and set
 * through a WPF dependency property.
 */
using System.Collections.ObjectModel;
using System.Windows;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public class NetworkScenarioCollectionContainer : Freezable
    {
        /// <summary>
        /// Registered with a null default, so Collection returns null until something assigns a
        /// collection.
        /// </summary>
        public static readonly DependencyProperty CollectionProperty =
            DependencyProperty.Register("Collection", typeof(ObservableCollection<NetworkScenario>), typeof(NetworkScenarioCollectionContainer), new UIPropertyMetadata(null));


        public ObservableCollection<NetworkScenario> Collection
        {
            get { return (ObservableCollection<NetworkScenario>)GetValue(CollectionProperty); }
            set { SetValue(CollectionProperty, value); }
        }

        /// <summary>
        /// Freezable calls this when it needs a new blank instance of this exact type, such as
        /// during cloning.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new NetworkScenarioCollectionContainer();
        }
    }
}
