using System;
using System.IO;
using System.Linq;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Resources
{
    public class FileResourcesTests
    {
        private static readonly string[] ExtensionKeys =
        {
            "stringProjectFileExtension", "stringSIPFileExtension", "stringSIP6FileExtension", "stringSIP7FileExtension",
            "stringSIP8FileExtension", "stringSIP9FileExtension", "stringAAPFileExtension", "stringTemplateFileExtension",
            "stringModelFileExtension", "stringModel9FileExtension", "stringUserCategoryFileExtension",
            "stringUserCategory9FileExtension", "stringUserReportTemplateFileExtension", "stringUserReportTemplate9FileExtension",
        };

        private static readonly string[] FilterKeys =
        {
            "stringProjectFileDialogFilter", "stringOpenFileDialogFilter", "stringSaveFileDialogFilter",
            "stringConvertOldProjectFileDialogFilter", "stringExportModelFileDialogFilter", "stringImportModelFileDialogFilter",
            "stringExportUserCategoryFileDialogFilter", "stringImportUserCategoryFileDialogFilter",
            "stringExportUserReportTemplateFileDialogFilter", "stringImportUserReportTemplateFileDialogFilter",
            "stringOpenCustomLicenseFileDialogFilter",
        };

        [Fact]
        public void FileNamesAndFiltersAreOnesTheOpenPathAndTheFileDialogsAccept()
        {
            // The open, save and import paths compare Path.GetExtension of the chosen file with
            // these, ignoring case, and tell the formats apart by them.
            string[] extensions = ExtensionKeys.Select(Strings.GetString).ToArray();
            Assert.All(extensions, e => Assert.Equal(e, Path.GetExtension("North" + e)));
            Assert.Equal(extensions.Length, extensions.Distinct(StringComparer.OrdinalIgnoreCase).Count());

            // A dialog takes text|pattern pairs; each pattern names files its caller reads.
            foreach (string filter in FilterKeys.Select(Strings.GetString))
            {
                string[] parts = filter.Split('|');
                Assert.True(parts.Length % 2 == 0 && parts.All(p => p.Length > 0), filter);
                Assert.All(parts.Where((p, i) => i % 2 == 1).SelectMany(p => p.Split(';')),
                    p => Assert.Contains(p.Substring(1), extensions.Append(".lic")));
            }

            // A new project is saved under its name and the project extension; the backup taken on
            // opening is written beside the project file.
            string name = string.Format(Strings.GetString("stringFormatNewProjectName"), 1) + Strings.GetString("stringProjectFileExtension");
            Assert.True(name.IndexOfAny("<>:\"/\\|?*".ToCharArray()) < 0, name);
            string project = Path.Combine(Path.GetTempPath(), name);
            string backup = string.Format(Strings.GetString("stringBackupOpenFileTemplate"), project);
            Assert.Equal(Path.GetDirectoryName(project), Path.GetDirectoryName(backup));
            Assert.NotEqual(project, backup);
        }
    }
}
