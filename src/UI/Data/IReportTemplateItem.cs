/*
 * Report template items expose a Position and raise notifications both before and after a property
 * changes.
 */
using System.ComponentModel;

namespace AlroVex.SI.UI.Data
{
    public interface IReportTemplateItem : INotifyPropertyChanging, INotifyPropertyChanged
    {
        int Position { get; set; }
    }
}
