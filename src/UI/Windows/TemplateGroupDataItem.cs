/*
 * Observable list item that pairs a network template group with its image and a localized name.
 * The source generator turns each field into a property that raises change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Resources;
using System.Windows;
using System.Windows.Media;

namespace AlroVex.SI.UI.Windows
{
    public partial class TemplateGroupDataItem(enumSINetworkTemplateGroups templateType, ImageSource image) : ObservableObject
    {
        #region string Name

        /// <summary>
        /// The key is built from the enum's numeric value, so a value of 2 looks up
        /// "enumSINetworkTemplateGroups_2". Name stays null if no string resource has that key.
        /// </summary>
        [ObservableProperty]
        private string? _name = Application.Current.TryFindResource($"enumSINetworkTemplateGroups_{(int)templateType}") as string;

        #endregion

        #region ImageSource ImageSource

        [ObservableProperty]
        private ImageSource? _imageSource = image;

        #endregion

        #region enumSINetworkTemplateGroups TemplateType

        [ObservableProperty]
        private enumSINetworkTemplateGroups _templateType = templateType;

        #endregion

    }

   
}
