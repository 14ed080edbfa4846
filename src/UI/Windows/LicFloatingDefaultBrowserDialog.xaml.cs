/*
 * Shows a modal dialog while a code-grant sign-in runs on a background task, with a message
 * counting down the seconds left. Loading starts a one-second DispatcherTimer countdown toward a
 * stop time fixed in the constructor, then starts the authorization with the shared cancellation
 * token. When the task ends, a continuation closes the dialog on the UI thread, first showing the
 * base error if the task faulted. Closing the dialog by any route cancels the token, which stops
 * the countdown and the continuation.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Tenduke.Client.DefaultBrowser;

namespace AlroVex.SI.UI.Windows
{
	/// <summary>
	/// Interaction logic for LicFloatingDefaultBrowserDialog.xaml
	/// </summary>
	public partial class LicFloatingDefaultBrowserDialog : SI.UI.Controls.GeneralPurposeModelDialog
	{
		private CancellationTokenSource _cancelTokenSource;
		private string _msgFormat;
		private DateTime _stopTime;

		internal Tenduke.Client.EntExManageClient DefaultBrowserEntClient { get; set; }

		public LicFloatingDefaultBrowserDialog()
		{
			_cancelTokenSource = new CancellationTokenSource();

			InitializeComponent();

			_msgFormat = TryFindResource("dialogtextLicenseFloatingDefaultBrowserMessageStrFormat") as string;
			if (string.IsNullOrEmpty(_msgFormat))
			{
				// Use English as a fallback
				_msgFormat = "Please sign in to your MIMEVIA User Profile via your default browser in {0} seconds.";
			}

			// The stop time is fixed here, so any delay before loading shortens the countdown
			// shown.
			_stopTime = DateTime.Now.AddSeconds(Tenduke.Client.EntExManageClient.DefaultResponseTimeoutSeconds);
		}

		private void dialog_Loaded(object sender, RoutedEventArgs e)
		{
			var sleepInterval = TimeSpan.FromSeconds(1);

			Countdown(_stopTime, sleepInterval, UpdateMessage);

			Task
				.Run(() => DefaultBrowserEntClient.AuthorizeWithCodeGrant(_cancelTokenSource.Token))
				.ContinueWith(t =>
				{
					while (true)
					{
						// Checked first, so a dialog the user already closed is not given a
						// DialogResult again.
						if (_cancelTokenSource.IsCancellationRequested)
						{
							break;
						}
						else if (t.IsCompleted)
						{
							// Invoke runs this on the UI thread, which the message box and
							// DialogResult require.
							System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
							{
								try
								{
									// A sign-in that ended in an error (the service refused it)
									// shows why before the dialog closes.
									if (t.IsFaulted)
									{
										MessageBox.Show(this, t.Exception.GetBaseException().Message, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
									}
									// Setting DialogResult closes the dialog and runs
									// dialog_Closing, which cancels the token.
									DialogResult = false;
								}
								catch (Exception ex)
								{
									System.Console.WriteLine(ex.Message);
								}
							}));
							break;
						}
						else
						{
							Thread.Sleep(500);
						}
					}
				});
		}

		private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void dialog_Closing(object sender, CancelEventArgs e)
		{
			_cancelTokenSource.Cancel();
			_cancelTokenSource.Dispose();
		}

		private void Countdown(DateTime stopTime, TimeSpan interval, Action ts)
		{
			var dt = new DispatcherTimer();
			dt.Interval = interval;
			dt.Tick += (o, a) =>
			{
				if (DateTime.Now >= stopTime)
				{
					dt.Stop();
					return;
				}

				if (_cancelTokenSource.IsCancellationRequested)
				{
					dt.Stop();
					return;
				}

				ts();
			};
			// Called once before starting, so the text appears at once rather than after the first
			// interval.
			ts();
			dt.Start();
		}

		private void UpdateMessage()
		{
			var t = _stopTime - DateTime.Now;
			// The cast truncates, so 4.7 seconds left shows 4. At zero or below, the last text
			// stays.
			int seconds = (int)t.TotalSeconds;
			if (seconds > 0)
			{
				textBlockMsg.Text = string.Format(_msgFormat, seconds);
			}
		}
	}
}
