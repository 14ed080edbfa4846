using System;
using System.Collections.ObjectModel;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A list of the choices offered while a text is typed; <see cref="ValueFunc"/> gives the text
    /// of an item.
    /// </summary>
    public class AutoCompleteObservableCollection<T> : ObservableCollection<T>
    {
        public Func<T, string> ValueFunc { get; set; }
    }
}
