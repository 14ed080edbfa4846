/*
 * Rebuilds the report body whenever the network output or the assignment scheme output changes.
 * Both handlers first run the base handler, then run CreateDocumentContent on the document's
 * dispatcher. Styles are looked up once in the constructor and kept in fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments;

public partial class AssignSummaryFlowDoc : BaseNetworkOutputFlowDocument
{
	private Style _styleOutputReportParagraphHeader;

	private Style _styleBlockValue;

	private Style _styleBlockValue2;

	private Style _styleBlockUnit;

	public AssignSummaryFlowDoc()
	{
		InitializeComponent();
		// TryFindResource returns null for a missing key, and the cast gives null for a non-Style
		// resource, so each style field may be null.
		_styleOutputReportParagraphHeader = System.Windows.Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
		_styleBlockValue = System.Windows.Application.Current.TryFindResource("styleBlockValue") as Style;
		_styleBlockValue2 = System.Windows.Application.Current.TryFindResource("styleBlockValue2") as Style;
		_styleBlockUnit = System.Windows.Application.Current.TryFindResource("styleBlockUnit") as Style;
	}

	protected override void NetworkOutputChanged(object sender, EventArgs e)
	{
		base.NetworkOutputChanged(sender, e);
		try
		{
			// Invoke blocks the caller until the rebuild finishes on the thread that owns this
			// document.
			base.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(CreateDocumentContent));
		}
		catch
		{
		}
	}

	protected override void AssignSchemeOutputChanged(object sender, EventArgs e)
	{
		base.AssignSchemeOutputChanged(sender, e);
		try
		{
			base.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(CreateDocumentContent));
		}
		catch
		{
		}
	}

	/// <summary>
	/// Both change handlers reach this override.
	/// </summary>
	protected override void CreateDocumentContent()
	{
		generateReportDescription();
	}

	private void generateReportDescription()
	{
	}
}
