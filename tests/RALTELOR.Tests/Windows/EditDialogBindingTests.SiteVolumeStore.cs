using Xunit;

namespace RALTELOR.Tests.Windows
{
    public partial class EditDialogBindingTests
    {
        [Fact]
        public void SiteVolumeBinDataAndVehicleMovementDefinitionsEditsMarkTheDialogsEdited()
        {
            Assert.Empty(SilentBindings("UI/Windows/SiteVolumeStoreWindows/SITEVOLUMEBINDATADIALOG.xaml",
                "Exists", "IsIncluded", "Name", "SiteVolumeBin.ID", "SiteVolumeBin.Name", "SiteVolumeBin.Title", "SiteVolumeBin.Description"));
            Assert.Empty(SilentBindings("UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinVehicleMovementDefinitionsDialog.xaml", "Exists"));
        }
    }
}
