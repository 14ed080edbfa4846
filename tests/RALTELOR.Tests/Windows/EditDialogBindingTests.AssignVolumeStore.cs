using Xunit;

namespace RALTELOR.Tests.Windows
{
    public partial class EditDialogBindingTests
    {
        [Fact]
        public void AssignBinDataClassInclusionZoneIDBinIDAndDescriptionMarkTheDialogEdited()
        {
            Assert.Empty(SilentBindings("UI/Windows/AssignWindows/AssignBinDataDialog.xaml",
                "IsIncluded", "ID", "AssignVolumeBin.ID", "AssignVolumeBin.Description"));
        }
    }
}
