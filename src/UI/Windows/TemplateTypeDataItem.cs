/*
 * Holds a template type's display name, image and enum value as observable properties, and fills
 * the name from application resources when constructed.
 */
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Represents the data for a project template type.
    /// </summary>
    /// <seealso cref="CommunityToolkit.Mvvm.ComponentModel.ObservableObject" />
    public partial class TemplateTypeDataItem : ObservableObject
    {
        [ObservableProperty]
        private string _name;

        [ObservableProperty]
        private ImageSource _imageSource;

        [ObservableProperty]
        private enumSITemplateTypes _templateType;

        public TemplateTypeDataItem(enumSITemplateTypes templateType, ImageSource image)
        {
            // The key uses the enum's integer value, so a value of 3 looks up
            // "enumSITemplateTypes_3"; if no resource matches, Name is left null.
            Name = (string)System.Windows.Application.Current.TryFindResource(
                string.Format("enumSITemplateTypes_{0}", (int)templateType));
            ImageSource = image;
            TemplateType = templateType;
        }
    }
}
