/*
 * Holds an observable collection of AssignSchemeDemandScenario items in a dependency property,
 * wrapped as a Freezable so WPF can clone or freeze it.
 */
using AlroVex.SI.Data;
using System.Collections.ObjectModel;
using System.Windows;

namespace AlroVex.SI.UI.Windows {
    public class AssignScenarioCollectionContainer : Freezable {
        #region Static Properties

        /// <summary>
        /// The default is null, so Collection returns null until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty CollectionProperty =
           DependencyProperty.Register("Collection", typeof(ObservableCollection<AssignSchemeDemandScenario>),
           typeof(AssignScenarioCollectionContainer), new UIPropertyMetadata(null));

        #endregion

        #region Properties

        public ObservableCollection<AssignSchemeDemandScenario> Collection {
            get { return (ObservableCollection<AssignSchemeDemandScenario>)(GetValue(CollectionProperty)); }
            set { SetValue(CollectionProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AssignScenarioCollectionContainer() {
        }

        #endregion

        #region Freezable

        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning calls this to create the empty copy it then fills, so it must
            // return this derived type.
            return new AssignScenarioCollectionContainer();
        }
        #endregion
    }
}
