/*
 * Exports report HTML for a site, network, network site or route item, and provides an attached
 * string property for tagging WPF elements with a report component name. SaveAllReports chooses a
 * print-all option from the item's runtime type and visits each report definition that has that
 * option. Each definition builds a tab item. The whole document is written to Document.html in a
 * folder named after the report. Each named section of the document viewer is written to its own
 * Document.html in a subfolder.
 */
namespace AlroVex.SI.UI.Reports.Builder
{
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Controls;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;

    public class ReportBuilder
    {
        /// <summary>
        /// Attached property with a null default, so any DependencyObject can carry a name string;
        /// WPF requires the Get/Set pair below for attached properties.
        /// </summary>
        public static readonly DependencyProperty ReportComponentNameProperty =
            DependencyProperty.RegisterAttached("ReportComponentName", typeof(string), typeof(ReportBuilder), new PropertyMetadata(null));

        public static string GetReportComponentName(DependencyObject obj)
        {
            return (string)obj.GetValue(ReportComponentNameProperty);
        }

        public static void SetReportComponentName(DependencyObject obj, string value)
        {
            obj.SetValue(ReportComponentNameProperty, value);
        }

        /// <summary>
        /// An item of any other type, including null, throws ArgumentException before any folder or
        /// file is created.
        /// </summary>
        public static void SaveAllReports(string basePath, object item)
        {
            enumSIPrintAllOption option;
            if (item is Site)
            {
                option = enumSIPrintAllOption.Sites;
            }
            else if (item is Network)
            {
                option = enumSIPrintAllOption.Networks;
            }
            else if (item is NetworkSite)
            {
                option = enumSIPrintAllOption.NetworkSites;
            }
            else if (item is Route)
            {
                option = enumSIPrintAllOption.Routes;
            }
            else
            {
                throw new ArgumentException();
            }

            // For example, a Route item exports only the definitions whose PrintAllOption is
            // Routes.
            foreach (ReportDefinition reportDefinition in ReportDefinitions.AllReportDefinitions.Where(rd => rd.PrintAllOption == option))
            {
                try
                {
                    TabItemBase tabItem = reportDefinition.CreateTabItem(item, false, false, false);
                    // A null tab item means the definition produces nothing for this item, so no
                    // folder is created for it.
                    if (tabItem == null)
                    {
                        continue;
                    }

                    // Percent signs are dropped from the folder name, so "Load % Summary" becomes
                    // "Load  Summary".
                    string reportFolder = Path.Combine(basePath, reportDefinition.Name.Replace("%", ""));
                    if (!Directory.Exists(reportFolder))
                    {
                        Directory.CreateDirectory(reportFolder);
                    }

                    // Passing a null element converts the whole document rather than one section.
                    string html = FlowDocumentHTMLConverter.GetHtml(tabItem, (TextElement)null, "MIMEVIA INTERSECTION Report", reportFolder);
                    File.WriteAllText(Path.Combine(reportFolder, "Document.html"), html);

                    IDictionary<string, TextElement> sections = tabItem.DocumentViewer.GetReportSections();
                    foreach (string sectionName in sections.Keys)
                    {
                        // Section folders sit under the report folder and are named by the section
                        // key.
                        string sectionFolder = Path.Combine(reportFolder, sectionName);
                        if (!Directory.Exists(sectionFolder))
                        {
                            Directory.CreateDirectory(sectionFolder);
                        }

                        string sectionHtml = FlowDocumentHTMLConverter.GetHtml(tabItem, sections[sectionName], "MIMEVIA INTERSECTION Report", sectionFolder);
                        File.WriteAllText(Path.Combine(sectionFolder, "Document.html"), sectionHtml);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
