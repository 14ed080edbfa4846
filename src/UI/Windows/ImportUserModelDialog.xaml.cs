/*
 * Sets up a modal dialog for importing a user model, built on GeneralPurposeModelDialog. The
 * caller fills the FileName, NewUserModel and CurrentUserModelList dependency properties before
 * showing it. When the dialog loads, it warns if the model's name differs from the file's base
 * name, preselects the first entry in listboxCurrentUserModels and fills in the prompt text. The
 * OK and Cancel commands only set DialogResult for the caller to read.
 */
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
	public partial class ImportUserModelDialog : UI.Controls.GeneralPurposeModelDialog
	{
        /// <summary>
        /// Only the last path segment and the name without its extension are read; a null or empty
        /// value skips the name check.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(ImportUserModelDialog), new UIPropertyMetadata(null));
        public string FileName
		{
			get { return (string)GetValue(FileNameProperty); }
			set { SetValue(FileNameProperty, value);}
        }

        public static readonly DependencyProperty NewUserModelProperty = DependencyProperty.Register("NewUserModel", typeof(SI.Resources.Model), typeof(ImportUserModelDialog), new UIPropertyMetadata(null));
        public SI.Resources.Model NewUserModel
        {
            get { return (SI.Resources.Model)GetValue(NewUserModelProperty); }
            set { SetValue(NewUserModelProperty, value); }
        }

        public static readonly DependencyProperty CurrentUserModelListProperty = DependencyProperty.Register("CurrentUserModelList", typeof(List<Model>), typeof(ImportUserModelDialog), new UIPropertyMetadata(null));
        public List<Model> CurrentUserModelList
        {
            get { return (List<Model>)GetValue(CurrentUserModelListProperty); }
            set { SetValue(CurrentUserModelListProperty, value); }
        }

        public ImportUserModelDialog()
		{
            InitializeComponent();
        }

        void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Setting DialogResult on a window opened with ShowDialog closes it and makes
			// ShowDialog return this value.
			DialogResult = true;
		}

		void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			DialogResult = false;
		}

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (NewUserModel != null)
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    var fileName = Path.GetFileName(FileName);
                    var modelName = Path.GetFileNameWithoutExtension(FileName);
                    // The comparison is ordinal and case-sensitive, so a file "Beam.xml" for a
                    // model named "beam" still shows the warning.
                    if (!modelName.Equals(NewUserModel.Name))
                    {
                        textBlockDifferentFileName.Text = string.Format(TryFindResource("dialogtextImportUserModelFileNameDifferStrFormat") as string, NewUserModel.Name, fileName, modelName);
                        textBlockDifferentFileName.Visibility = Visibility.Visible;
                    }
                }
            }

            // The first entry is preselected only when nothing is selected yet; an empty list
            // stays unselected.
            if (listboxCurrentUserModels.SelectedItem == null)
            {
                if (listboxCurrentUserModels.Items.Count > 0)
                {
                    listboxCurrentUserModels.SelectedIndex = 0;
                }
            }

            // An empty string is used when no model is set, so the format still gets its argument.
            textBlockSelectModel.Text = string.Format(TryFindResource("dialogtextImportUserModelSelectUserModelStrFormat") as string, NewUserModel == null ? "" : NewUserModel.Name);
        }
    }
}
