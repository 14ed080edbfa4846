/*
 * Base view model that takes property-change notification from ObservableObject and adds nothing.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace AlroVex.SI.UI.Classes
{
    public class BaseViewModel : ObservableObject
    {
        public BaseViewModel()
        {
        }
    }
}
