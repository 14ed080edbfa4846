/*
 * Dialog for choosing a model from every supplied model except the one whose signature equals the
 * current user setting. The constructor fills the combo box, with the name as the display text and
 * the signature in Tag. After the dialog closes with DialogResult true, the caller reads the
 * chosen signature.
 */
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows;

public partial class ResetDefaultModelDialog : GeneralPurposeModelDialog
{
	public ResetDefaultModelDialog(IEnumerable<AlroVex.SI.Resources.Model> enumModels)
	{
		InitializeComponent();
		PopulateDefaultModelCombobox(enumModels);
	}

	public string GetSelectedModelSignature()
	{
		// Only valid when something is selected, which needs at least one model besides the
		// current one.
		return (string)((ComboBoxItem)comboboxModels.SelectedItem).Tag;
	}

	private void PopulateDefaultModelCombobox(IEnumerable<AlroVex.SI.Resources.Model> enumModels)
	{
		string currentModelSig = AlroVex.SI.UI.Classes.UserSettingsManager.UserOptions.Model_signature;

		foreach (var m in enumModels.Where(m => m.Signature != currentModelSig))
		{
			var cbi = new ComboBoxItem()
			{
				Tag = m.Signature,
				Content = m.Name
			};

			comboboxModels.Items.Add(cbi);
		}

		// Preselects the first listed model, so the user can press OK without choosing.
		comboboxModels.SelectedIndex = 0;

	}

	private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		DialogResult = true;
		Close();
	}

	private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		// DialogResult stays unset, so ShowDialog reports false.
		Close();
	}

	private void dialog_Loaded(object sender, RoutedEventArgs e)
	{
		// The icon is copied only when the owner is a MasterDialog.
		MasterDialog? master = Owner as MasterDialog;
		if (master != null)
		{
			Icon = master.Icon;
		}
	}
}
