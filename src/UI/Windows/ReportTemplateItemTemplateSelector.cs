/*
 * Chooses a data template for each list item: page-break items get PageBreakTemplate, report
 * fragments get FragmentTemplate, and other items go to the base selector.
 */
using AlroVex.SI.UI.Data;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows;

public class ReportTemplateItemTemplateSelector : DataTemplateSelector
{
	private DataTemplate fragmentTemplate;

	private DataTemplate pageBreakTemplate;

	public DataTemplate FragmentTemplate
	{
		get
		{
			return fragmentTemplate;
		}
		set
		{
			fragmentTemplate = value;
		}
	}

	public DataTemplate PageBreakTemplate
	{
		get
		{
			return pageBreakTemplate;
		}
		set
		{
			pageBreakTemplate = value;
		}
	}

	public override DataTemplate SelectTemplate(object item, DependencyObject container)
	{
		// Page breaks are tested first, so an item that passes both type checks gets the
		// page-break template.
		if (item is PageBreakItem)
		{
			return PageBreakTemplate;
		}
		if (item is UserReportTemplateReportFragment)
		{
			return FragmentTemplate;
		}
		// Unmatched items get the base result, and a template property that was never set yields
		// null for its items.
		return base.SelectTemplate(item, container);
	}
}
