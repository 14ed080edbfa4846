using System.Windows;
using System.Windows.Controls;

namespace EVMEVIK
{
	public partial class SplashWindow : System.Windows.Window
	{
		/// <summary>
		/// Backing value for Stage; setting Stage also moves the progress bar and swaps the message
		/// text.
		/// </summary>
		private SplashWindowProgressStages _stage;
		public SplashWindow()
		{
			InitializeComponent();
		}

		public SplashWindowProgressStages Stage
		{
			get
			{
				return _stage;
			}
			set
			{
				_stage = value;
				switch (_stage)
				{
					case SplashWindowProgressStages.SplashShown:
					// Any stage not listed below falls into this branch, so unknown values show
					// 0.15.
					default:
						progressBar1.Value = 0.15;
						break;
					case SplashWindowProgressStages.ResourcesLoaded:
						progressBar1.Value = 0.45;
						break;
					case SplashWindowProgressStages.MainWindowCreated:
						progressBar1.Value = 0.85;
						break;
					case SplashWindowProgressStages.MainWindowShown:
						progressBar1.Value = 1;
						break;
				}

				// The key is built from the stage's integer value; a stage with value 2 looks up
				// stringStartupMsgStage_2, and a missing or non-string resource leaves Text null.
				msgTextBlock.Text = TryFindResource(string.Format("stringStartupMsgStage_{0}", (int)_stage)) as string;
			}
		}
	}
}
