using Xunit;

namespace RALTELOR.Tests.Windows
{
    public partial class EditDialogBindingTests
    {
        /// <summary>
        /// Define CCGs' OK puts a site into or out of a group (its sequences, coordinated options
        /// and reference site) and submits, and its Cancel puts the sites back, only when the
        /// dialog is edited.
        /// </summary>
        [Fact]
        public void DefineCCGsSiteGroupComboAndGroupIDMarkTheDialogEdited()
        {
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/defineccgsdialog.xaml", "NetworkCCG", "NetworkCCGID"));
        }
    }
}
