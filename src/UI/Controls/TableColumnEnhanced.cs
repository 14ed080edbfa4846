namespace AlroVex.SI.UI.Controls {

    using System.Windows;
    using System.Windows.Documents;

    /// <summary>
    /// Enhanced version of TableColumn. This version of TableColumn has a 'PreferredWidth' property, which 
    /// can be set to a fixed value or Auto. This cannot be done with the standard Width property, so when these
    /// are generated an 'Auto' is generated instead, which is typically not what is required.
    /// (http://stackoverflow.com/questions/5112959/tablecolumn-tablecolumns-width-property-value-not-being-displayed).
    /// </summary>
    public class TableColumnEnhanced : TableColumn {
        
        public static readonly DependencyProperty PreferredWidthProperty;

        public static readonly DependencyProperty PreferredFixedWidthProperty;

        /// <summary>
        /// The weight the column's highlighted values take (the comparison tables set the larger
        /// of two values in it); bold unless set.
        /// </summary>
        public static readonly DependencyProperty FontWeightProperty =
            DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TableColumnEnhanced), new UIPropertyMetadata(FontWeights.Bold));
        
        static TableColumnEnhanced(){
			// The callback runs only when the value changes, so leaving PreferredWidth at its Auto
			// default never touches Width; Width is overwritten only after PreferredWidth is set
			// to a different value.
			PreferredWidthProperty=DependencyProperty.Register("PreferredWidth", typeof(GridLength), typeof(TableColumnEnhanced),new UIPropertyMetadata(GridLength.Auto,new PropertyChangedCallback(PreferredWidthPropertyChanged)));
			// No change callback is registered, so this value is stored but never copied onto
			// Width.
			PreferredFixedWidthProperty=DependencyProperty.Register("PreferredFixedWidth", typeof(GridLength), typeof(TableColumnEnhanced),new UIPropertyMetadata(GridLength.Auto));
		}

		/// <summary>
		/// The property is registered with TableColumnEnhanced as its owner, which is why the cast
		/// is expected to match.
		/// </summary>
		private static void PreferredWidthPropertyChanged(DependencyObject obj,DependencyPropertyChangedEventArgs args){
            (obj as TableColumnEnhanced).PreferredWidthPropertyChanged(args);
        }

        /// <summary>
        /// Width follows PreferredWidth on every change, so a later direct write to Width holds
        /// only until PreferredWidth changes again.
        /// </summary>
        private void PreferredWidthPropertyChanged(DependencyPropertyChangedEventArgs args) {
            Width=PreferredWidth;
        }
        
        public GridLength PreferredWidth {
            get { return (GridLength)GetValue(PreferredWidthProperty); }
            set { SetValue(PreferredWidthProperty,value); }
        }

        public GridLength PreferredFixedWidth {
            get { return (GridLength)GetValue(PreferredFixedWidthProperty); }
            set { SetValue(PreferredFixedWidthProperty,value); }
        }

        public FontWeight FontWeight {
            get { return (FontWeight)GetValue(FontWeightProperty); }
            set { SetValue(FontWeightProperty,value); }
        }
    
    }
}
