using System.ComponentModel;

namespace AlroVex.SI.UI.UserSettings
{
    public partial class Option : INotifyPropertyChanging, INotifyPropertyChanged
    {
    }
}
