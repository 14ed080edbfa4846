using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;
using System.Data;
using AlroVex.SI.Mapping;
using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.UI.Controls;
using Microsoft.Extensions.DependencyInjection;

namespace AlroVex.SI.UI.TabItems
{
    // The category helpers of ProjectSummaryTabItem.SummaryCheckingOption.cs (they stood there after
    // SummaryCheckingOption_Changed): private methods nothing calls, each reading an annual, a
    // long-term and a date category of sites and networks (CategoryAnnual_ForDisplay,
    // CategoryLongTerm_ForDisplay, CategoryDate_ForDisplay). A site and a network keep one category:
    // the project file has one Category column for each (the one the SIP9 importer reads), and
    // nothing in the program sets, shows or stores the other three, so there is nothing they could
    // be worked out from. Kept out of the build, with the CategorizationType they take.
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Lists the distinct display values of the chosen category kind among sites that are
        /// included in intersection considerations and whose main category equals currentCategory.
        /// The query is deferred, so Sites is read when the result is enumerated, not when this
        /// returns.
        /// </summary>
        IEnumerable<string> CategorizeSite(CategorizationType categorizationType, string currentCategory)
        {
            switch (categorizationType)
            {
                case CategorizationType.Annual:
                    var currentCategoryAnnual = currentCategory;
                    // The filter upper-cases only the item's category and compares with ordinal
                    // Equals, so currentCategory must already be upper case; for example "Urban"
                    // matches "URBAN" but never "Urban". A null currentCategory matches nothing.
                    return (from i in Sites where i.Category_ForDisplay.ToUpper().Equals(currentCategoryAnnual) where (i.IsIncludedInProjectSummary == true) select i).Select(i => i.CategoryAnnual_ForDisplay).Distinct();
                case CategorizationType.LongTerm:
                    return (from i in Sites where i.Category_ForDisplay.ToUpper().Equals(currentCategory) where (i.IsIncludedInProjectSummary == true) select i).Select(i => i.CategoryLongTerm_ForDisplay).Distinct();
                case CategorizationType.Date:
                    return (from i in Sites where i.Category_ForDisplay.ToUpper().Equals(currentCategory) where (i.IsIncludedInProjectSummary == true) select i).Select(i => i.CategoryDate_ForDisplay).Distinct();
                // Any other type, including plain Category, returns the main category, so the
                // result holds at most that one value.
                default:
                    return (from i in Sites where i.Category_ForDisplay.ToUpper().Equals(currentCategory) where (i.IsIncludedInProjectSummary == true) select i).Select(i => i.Category_ForDisplay).Distinct();
            }
        }

        /// <summary>
        /// Works like CategorizeSite, but over Networks.
        /// </summary>
        IEnumerable<string> CategorizeNetwork(CategorizationType categorizationType, string currentCategoryNetwork)
        {
            switch (categorizationType)
            {
                case CategorizationType.Annual:
                    var currentCategoryNetworkAnnual = currentCategoryNetwork;
                    return (from i in Networks where i.Category_ForDisplay.ToUpper().Equals(currentCategoryNetworkAnnual) where (i.IsIncludedInProjectSummary == true) select i).Select(i => i.CategoryAnnual_ForDisplay).Distinct();
                case CategorizationType.LongTerm:
                    return (from i in Networks where i.Category_ForDisplay.ToUpper().Equals(currentCategoryNetwork) where (i.IsIncludedInProjectSummary == true) select i).Select(i => i.CategoryLongTerm_ForDisplay).Distinct();
                case CategorizationType.Date:
                    return (from i in Networks where i.Category_ForDisplay.ToUpper().Equals(currentCategoryNetwork) where (i.IsIncludedInProjectSummary == true) select i).Select(i => i.CategoryDate_ForDisplay).Distinct();
                default:
                    return (from i in Networks where i.Category_ForDisplay.ToUpper().Equals(currentCategoryNetwork) where (i.IsIncludedInProjectSummary == true) select i).Select(i => i.Category_ForDisplay).Distinct();
            }
        }

        /// <summary>
        /// Same filter as the site and network helpers, but it reads the category fields of each
        /// route's Network, so a route whose Network is null throws. Several routes sharing one
        /// network yield that network's value once.
        /// </summary>
        IEnumerable<string> CategorizeRoute(CategorizationType categorizationType, string currentCategoryNetwork)
        {
            switch (categorizationType)
            {
                case CategorizationType.Annual:
                    var currentCategoryRouteAnnual = currentCategoryNetwork;
                    return (from i in Routes where i.Network.Category_ForDisplay.ToUpper().Equals(currentCategoryRouteAnnual) where (i.IsIncludedInProjectSummary == true) select i.Network.CategoryAnnual_ForDisplay).Distinct();
                case CategorizationType.LongTerm:
                    return (from i in Routes where i.Network.Category_ForDisplay.ToUpper().Equals(currentCategoryNetwork) where (i.IsIncludedInProjectSummary == true) select i.Network.CategoryLongTerm_ForDisplay).Distinct();
                case CategorizationType.Date:
                    return (from i in Routes where i.Network.Category_ForDisplay.ToUpper().Equals(currentCategoryNetwork) where (i.IsIncludedInProjectSummary == true) select i.Network.CategoryDate_ForDisplay).Distinct();
                default:
                    return (from i in Routes where i.Network.Category_ForDisplay.ToUpper().Equals(currentCategoryNetwork) where (i.IsIncludedInProjectSummary == true) select i.Network.Category_ForDisplay).Distinct();
            }
        }
    }

    /// <summary>
    /// The category kinds the project summary groups sites, networks and routes by.
    /// </summary>
    enum CategorizationType
    {
        Category,
        Annual,
        LongTerm,
        Date
    }
}
