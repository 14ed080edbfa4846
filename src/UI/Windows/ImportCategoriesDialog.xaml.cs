/*
 * Lets the user pick categories from a saved category file and append the chosen ones to the
 * user's category list. Setting FileName loads the file at once: the extension selects JSON or
 * DataContract XML reading, the saved minimum version is checked, and the list box is filled
 * sorted by Position. Any failure while loading is shown in an error box and leaves the previous
 * list in place. Ok adds the selected categories whose names are new and closes with a true
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using IO = System.IO;

namespace AlroVex.SI.UI.Windows
{
  public partial class ImportCategoriesDialog : GeneralPurposeModelDialog
  {
    public ImportCategoriesDialog()
    {
      InitializeComponent();
    }

    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
    }

    string _FileName;
    public string FileName
    {
      get => _FileName;
      set
      {
        // Reloading happens only when the name changes, so assigning the same path again does not
        // reread the file.
        if (_FileName != value)
        {
          _FileName = value;
          ReadCategoriesFromFile();
        }
      }
    }

    List<Category> _CategorySource;
    public List<Category> CategorySource
    {
      get => _CategorySource;
    }

    void ReadCategoriesFromFile()
    {
      try
      {
        var ext = IO.Path.GetExtension(FileName);

        CategoriesSerializationContainer container = null;

        // Both accepted extensions come from resources and are compared case-insensitively;
        // anything else falls through to the extension error.
        if (ext.Equals(TryFindResource("stringUserCategoryFileExtension") as string, StringComparison.OrdinalIgnoreCase))
        {
          using var fs = IO.File.Open(FileName, IO.FileMode.Open, IO.FileAccess.Read);

          container = JsonSerializer.Deserialize<CategoriesSerializationContainer>(fs);
        } 
        else if (ext.Equals(TryFindResource("stringUserCategory9FileExtension") as string, StringComparison.OrdinalIgnoreCase))
        {
          using var fs = new IO.FileStream(FileName, IO.FileMode.Open, IO.FileAccess.Read);

          container = new DataContractSerializer(typeof(CategoriesSerializationContainer)).ReadObject(fs)
            as CategoriesSerializationContainer;
        }
        else
        {
          throw new Exception("Wrong file extension name.");
        }

        // A file that deserializes to null ends the load silently, with no message and no change
        // to the list.
        if (container is null)
        {
          return;
        }
        else if (container.MinViableVersion != null)
        {
          // Files without MinViableVersion skip this check. A file needing "2.1" against a current
          // "2.0" compares greater and is rejected.
          var savedVersion = new Version(container.MinViableVersion);
          var currentVersion = new Version(UserSettingsManager.USER_CATEGORY_VERSION_STRING);

          if (savedVersion.CompareTo(currentVersion) > 0)
          {
            throw new Exception(string.Format(TryFindResource("dialogtextImportCategories_IncompatibleFile") as string, container.MinViableVersion));
          }
        }

        if (!container.Categories.Any())
        {
          throw new Exception(TryFindResource("dialogtextImportCategories_EmptyFile") as string);
        }

        // Sorting by Position shows the categories in their saved order.
        _CategorySource = container.Categories.OrderBy(c => c.Position).ToList();
        listboxCategory.ItemsSource = _CategorySource;
      }
      catch (Exception ex)
      {
        // Every failure above, including read and parse errors, ends here.
        ShowErrorMessage(ex.Message);
      }
    }

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // A selected category whose name already exists, in any letter case, is skipped rather than
      // added.
      foreach (var old in listboxCategory.SelectedItems.OfType<Category>().Where(c => !UserSettingsManager.Categories.Any(cs => cs.Name.Equals(c.Name, StringComparison.OrdinalIgnoreCase))))
      {
        // The new entry takes only the name from the imported item.
        var newc = new Category();
        {
          newc.Name = SI.Data.Project.GetNewUniqueName(old.Name, UserSettingsManager.Categories.Select(o => o.Name));

          // Position is the current count, so with 5 existing categories the first added gets 5
          // and the next 6.
          newc.Position = UserSettingsManager.Categories.Count;

          UserSettingsManager.Categories.Add(newc);
        }
      }

      DialogResult = true;
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void ShowErrorMessage(string msg)
    {
      MessageBox.Show(this, msg,
        TryFindResource("msgboxtextErrorCaption") as string,
        MessageBoxButton.OK, MessageBoxImage.Error);
    }
  }
}
