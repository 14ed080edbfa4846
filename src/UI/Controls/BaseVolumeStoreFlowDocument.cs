/*
 * Base flow document for reports that show a SiteVolumeBin held in a dependency property, with
 * empty virtual hooks for subclasses to fill. Changes to that property reach the subclass through
 * SiteVolumeBinPropertyChanged. The license helpers show or hide a trial row and a category banner
 * from values read off ai.Instance. CreateDocumentContent_Thread lets a worker thread run
 * CreateDocumentContent on the UI dispatcher.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using System.Windows.Threading;
using System.Windows.Controls;
using System;
namespace AlroVex.SI.UI.Controls
{
	public class BaseVolumeStoreFlowDocument : BaseFlowDocument, IDisposable
	{
		public static readonly DependencyProperty SiteVolumeBinProperty;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SiteVolumeBin SiteVolumeBin
		{
			get
			{
				return (SiteVolumeBin)GetValue(SiteVolumeBinProperty);
			}
			set
			{
				SetValue(SiteVolumeBinProperty, value);
			}
		}

		static BaseVolumeStoreFlowDocument()
		{
			// The static callback routes every change to the instance's virtual handler; the
			// default value is null.
			SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(BaseVolumeStoreFlowDocument), new UIPropertyMetadata(null, delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
			{
				((BaseVolumeStoreFlowDocument)s).SiteVolumeBinPropertyChanged(e);
			}));
		}

		public BaseVolumeStoreFlowDocument()
		{
			// An infinite column width lays content out as a single column.
			base.ColumnWidth = double.PositiveInfinity;
		}

		protected virtual void SiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
		}

		public virtual void Dispose()
		{
			// Setting null raises the change callback, so subclasses can release the old bin
			// there.
			SiteVolumeBin = null;
		}

		protected override bool IsEnabledCore
		{
			get
			{
				// Returning true keeps the document enabled even when its parent is disabled.
				return true;
			}
		}

		protected virtual void CheckUnlicensedTextVisibility(TableRow row, TableRowGroup rowgroup)
		{
			if (row == null || rowgroup == null)
			{
				return;
			}
			if ((bool)ai.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty))
			{
				// The Contains check stops the row being inserted twice when this runs repeatedly.
				if (!rowgroup.Rows.Contains(row))
				{
					rowgroup.Rows.Insert(0, row);
				}
			}
			else
			{
				// Removing a row that is not present leaves the collection unchanged.
				rowgroup.Rows.Remove(row);
			}
		}

		protected virtual void AddLicenceCategoryTitle(TextBlock txtBlockLicense)
		{
			// Inlines are cleared first, so a collapsed banner keeps no stale text.
			txtBlockLicense.Inlines.Clear();
			// TryFindResource yields null for a missing key, which leaves the style or text null.
			txtBlockLicense.Style = base.TryFindResource("styleSIReportUnregisteredTrialText") as Style;
			switch ((enumSSLicenseCategory)ai.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty))
			{
			case enumSSLicenseCategory.Trial:
				txtBlockLicense.Visibility = Visibility.Visible;
				txtBlockLicense.Text = base.TryFindResource("reportUnlicensedTrialVersion") as string;
				break;
			case enumSSLicenseCategory.Preview:
				txtBlockLicense.Visibility = Visibility.Visible;
				txtBlockLicense.Text = base.TryFindResource("reportUnlicensedPreviewVersion") as string;
				break;
			case enumSSLicenseCategory.Beta:
				txtBlockLicense.Visibility = Visibility.Visible;
				txtBlockLicense.Text = base.TryFindResource("reportUnlicensedBetaVersion") as string;
				break;
			default:
				txtBlockLicense.Visibility = Visibility.Collapsed;
				break;
			}
		}

		public virtual void updateLicenceCategoryTitle()
		{
		}

		protected virtual string getHeaderSiteTypeStr()
		{
			return "";
		}

		protected virtual void AddSiteTitleAndType(Paragraph paragTitleType)
		{
		}

		protected virtual void CreateDocumentContent()
		{
		}

		protected virtual void CreateDocumentContent_Thread()
		{
			// Invoke blocks the calling thread until the content is built.
			Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
			{
				CreateDocumentContent();
			});
		}
	}
}
