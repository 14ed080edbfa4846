/*
 * Confirmation dialog for a reset to defaults that shows Message and records whether the reset
 * applies to all MCs or only the current one. Callers set Message and Site, show the dialog, then
 * read TargetMCOption once it closes with DialogResult true. All three values are dependency
 * properties, so they can be bound.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows;

public partial class ResetToDefaultsDialog : GeneralPurposeModelDialog
{
	public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(ResetToDefaultsDialog), new UIPropertyMetadata(null));
	/// <summary>
	/// AllMCs is the default and stays the result when neither radio button is checked at OK.
	/// </summary>
	public static readonly DependencyProperty TargetMCOptionProperty = DependencyProperty.Register("TargetMCOption", typeof(enumSITargetMCOptions), typeof(ResetToDefaultsDialog), new UIPropertyMetadata(enumSITargetMCOptions.AllMCs));
	public static readonly DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(ResetToDefaultsDialog), new UIPropertyMetadata(null));

	public Site Site
	{
		get
		{
			return (Site)GetValue(SiteProperty);
		}
		set
		{
			SetValue(SiteProperty, value);
		}
	}

	public string Message
	{
		get
		{
			return (string)GetValue(MessageProperty);
		}
		set
		{
			SetValue(MessageProperty, value);
		}
	}

	public enumSITargetMCOptions TargetMCOption
	{
		get
		{
			return (enumSITargetMCOptions)GetValue(TargetMCOptionProperty);
		}
		set
		{
			SetValue(TargetMCOptionProperty, value);
		}
	}

	public ResetToDefaultsDialog()
	{
		InitializeComponent();
	}

	private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		// IsChecked is a nullable bool, so it is compared with true. If neither radio button is
		// checked, the previous option is kept.
		if (radioAllMC.IsChecked == true)
		{
			TargetMCOption = enumSITargetMCOptions.AllMCs;
		}
		else if (radioCurrentMC.IsChecked == true)
		{
			TargetMCOption = enumSITargetMCOptions.CurrentMC;
		}

		var master = Owner as MasterDialog;

		if (master != null)
		{
			// Only the OK path marks the owning master dialog as edited, and Cancel leaves that
			// flag unchanged.
			master.DialogEdited = true;
		}

		DialogResult = true;
		Close();
	}

	private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		Close();
	}

	private void dialog_Loaded(object sender, RoutedEventArgs e)
	{
		// The owner's icon is reused only when the owner is a MasterDialog.
		var master = Owner as MasterDialog;
		if (master != null)
		{
			Icon = master.Icon;
		}
	}
}
