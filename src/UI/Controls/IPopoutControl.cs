/*
 * Gives pop-out content an optional title and icon, both nullable.
 */
using AlroVex.SI.Data;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    public interface IPopoutControl
    {
        string? Title { get; set; }
        ImageSource? Icon { get; set; }
    }


   

}
