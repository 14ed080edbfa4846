using System.Linq;

namespace AlroVex.SI.UI.Ribbon {
    public partial class AssignOutputRibbonTab : AlroVex.SI.UI.Controls.BaseSIRibbonTab {
        [System.Serializable]
        private sealed class LambdaCache {
            public static readonly AssignOutputRibbonTab.LambdaCache Instance = new AssignOutputRibbonTab.LambdaCache();
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate1;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate2;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate3;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate4;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate5;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate6;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate7;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate8;
            public static System.Func<AlroVex.SI.Data.Route, bool> RoutePredicate1;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate9;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate10;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate11;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate12;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate13;
            public static System.Func<AlroVex.SI.Data.Network, AlroVex.SI.Data.AssignScheme> SchemeSelector1;
            public static System.Func<AlroVex.SI.UI.Data.UserReportTemplate, bool> TemplatePredicate1;
            public static System.Func<AlroVex.SI.UI.Data.UserReportTemplate, bool> TemplatePredicate2;
            public static System.Func<AlroVex.SI.UI.Data.UserReportTemplate, bool> TemplatePredicate3;
            public static System.Func<AlroVex.SI.UI.Data.UserReportTemplate, bool> TemplatePredicate4;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate14;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate1;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate15;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_StandardReportMC, bool> StandardReportMCPredicate1;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_StandardReportMC, int> StandardReportMCSelector1;
            public static System.Func<AlroVex.SI.Data.AssignVolumeMC, int> MCClassSelector1;
            public static System.Func<int, int> IdentitySelector1;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate2;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate3;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_ApproachDisplay, bool> ApproachDisplayPredicate1;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate16;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate4;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate5;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate17;
            public static System.Func<AlroVex.SI.Data.Network, AlroVex.SI.Data.AssignScheme> SchemeSelector2;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_LaneDisplay, bool> LaneDisplayPredicate1;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate18;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate6;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate7;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_MovementDisplay, bool> MovementDisplayPredicate1;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_StandardReportMC, bool> StandardReportMCPredicate2;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_StandardReportMC, int> StandardReportMCSelector2;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate19;
            public static System.Func<AlroVex.SI.Data.AssignVolumeMC, int> MCClassSelector2;
            public static System.Func<int, int> IdentitySelector2;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate8;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate9;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_AssignODTripDisplay, bool> ODTripDisplayPredicate1;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_StandardReportMC, bool> StandardReportMCPredicate3;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_StandardReportMC, int> StandardReportMCSelector3;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate20;
            public static System.Func<AlroVex.SI.Data.AssignVolumeMC, int> MCClassSelector3;
            public static System.Func<int, int> IdentitySelector3;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate10;
            public static System.Func<AlroVex.SI.Data.AssignZoneODSelection, bool> ODSelectionPredicate11;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_AssignODTripDisplay, bool> ODTripDisplayPredicate2;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_StandardReportMC, bool> StandardReportMCPredicate4;
            public static System.Func<AlroVex.SI.UI.UserSettings.Options_StandardReportMC, int> StandardReportMCSelector4;
            public static System.Func<AlroVex.SI.Data.Route, bool> RoutePredicate2;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate21;
            public static System.Func<AlroVex.SI.Data.AssignVolumeMC, int> MCClassSelector4;
            public static System.Func<AlroVex.SI.Data.Network, System.Collections.Generic.IEnumerable<int>> NetworkValuesSelector1;
            public static System.Func<AlroVex.SI.Data.Network, System.Collections.Generic.IEnumerable<int>> NetworkValuesSelector2;
            public static System.Func<AlroVex.SI.Data.Route, bool> RoutePredicate3;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate22;
            public static System.Func<AlroVex.SI.Data.AssignVolumeMC, int> MCClassSelector5;
            public static System.Func<int, int> IdentitySelector4;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate23;
            public static System.Func<AlroVex.SI.Data.Network, AlroVex.SI.Data.AssignScheme> SchemeSelector3;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate24;
            public static System.Func<AlroVex.SI.Data.Network, AlroVex.SI.Data.AssignScheme> SchemeSelector4;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate25;
            public static System.Func<AlroVex.SI.Data.Network, AlroVex.SI.Data.AssignScheme> SchemeSelector5;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate26;
            public static System.Func<AlroVex.SI.Data.Network, AlroVex.SI.Data.AssignScheme> SchemeSelector6;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate27;
            public static System.Func<AlroVex.SI.Data.Network, AlroVex.SI.Data.AssignScheme> SchemeSelector7;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate28;
            public static System.Func<AlroVex.SI.Data.Network, AlroVex.SI.Data.AssignScheme> SchemeSelector8;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate29;
            public static System.Func<AlroVex.SI.Data.Network, AlroVex.SI.Data.AssignScheme> SchemeSelector9;
            public static System.Func<AlroVex.SI.Data.Network, bool> NetworkPredicate30;
            public LambdaCache() {
            }
            internal bool IsTemplateSelected(AlroVex.SI.UI.Data.UserReportTemplate t) {
                return t.IsSelected;
            }
            internal bool HasOutputAssignScheme1(AlroVex.SI.Data.Network n) {
                return n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme;
            }
            internal bool IsODSelected1(AlroVex.SI.Data.AssignZoneODSelection od) {
                return od.IsSelected;
            }
            internal bool IsODSelected2(AlroVex.SI.Data.AssignZoneODSelection od) {
                return od.IsSelected;
            }
            internal bool HasOutputAssignScheme2(AlroVex.SI.Data.Network n) {
                return n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme;
            }
            internal bool IsODSelected3(AlroVex.SI.Data.AssignZoneODSelection od) {
                return od.IsSelected;
            }
            internal bool IsODSelected4(AlroVex.SI.Data.AssignZoneODSelection od) {
                return od.IsSelected;
            }
            internal bool HasOutputAssignScheme3(AlroVex.SI.Data.Network n) {
                if (n.AssignScheme != null)
                    return n.AssignScheme.HasOutputAssignScheme;
                return false;
            }
            internal int GetMCClass1(AlroVex.SI.Data.AssignVolumeMC m) {
                return m.MCClass;
            }
            internal int Identity1(int m) {
                return m;
            }
            internal bool IsODSelected5(AlroVex.SI.Data.AssignZoneODSelection od) {
                return od.IsSelected;
            }
            internal bool IsODSelected6(AlroVex.SI.Data.AssignZoneODSelection od) {
                return od.IsSelected;
            }
            internal bool HasOutputAssignScheme4(AlroVex.SI.Data.Network n) {
                if (n.AssignScheme != null)
                    return n.AssignScheme.HasOutputAssignScheme;
                return false;
            }
            internal int GetMCClass2(AlroVex.SI.Data.AssignVolumeMC m) {
                return m.MCClass;
            }
            internal int Identity2(int m) {
                return m;
            }
            internal bool IsODSelected7(AlroVex.SI.Data.AssignZoneODSelection od) {
                return od.IsSelected;
            }
            internal bool IsODSelected8(AlroVex.SI.Data.AssignZoneODSelection od) {
                return od.IsSelected;
            }
            internal bool HasReportableRoutes(AlroVex.SI.Data.Network n) {
                if (n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme)
                    return n.SortedRoutes.Any<AlroVex.SI.Data.Route>((AlroVex.SI.Data.Route r) =>
                    {
                        return r.IsIncludedInAssignReports;
                    });
                return false;
            }
            internal int GetMCClass3(AlroVex.SI.Data.AssignVolumeMC m) {
                return m.MCClass;
            }
            internal int Identity3(int m) {
                return m;
            }
        }

        private sealed class SiteFilterClosure {
            public bool allowEmpty;

            public SiteFilterClosure() {
            }

            internal bool HasSitesOrAllowEmpty(AlroVex.SI.Data.Network n) {
                return ((this.allowEmpty || n.NetworkSites.Count > 0));
            }
        }

        private sealed class SiteFilterClosure2 {
            public bool allowEmpty;

            public SiteFilterClosure2() {
            }

            internal bool HasSitesOrAllowEmpty(AlroVex.SI.Data.Network n) {
                return ((this.allowEmpty || n.NetworkSites.Count > 0));
            }
        }

        private sealed class UserReportClosure {
            public System.Collections.Generic.IEnumerable<AlroVex.SI.Data.Network> SelectedNetworks;

            public AssignOutputRibbonTab owner;

            public int userReportOption;

            public System.Collections.Generic.IEnumerable<AlroVex.SI.Data.AssignScheme> SelectedSchemes;

            public UserReportClosure() {
            }

            internal bool HasSameGeneratedVersion(AlroVex.SI.Data.Network n) {
                return n.NetworkOutput.GeneratedByVersion == this.SelectedNetworks.FirstOrDefault<AlroVex.SI.Data.Network>().NetworkOutput.GeneratedByVersion;
            }
        }

        private sealed class UserReportCreationClosure {
            public AlroVex.SI.UI.Controls.TabGroup activeTabGroup;

            public UserReportClosure reportContext;

            public UserReportCreationClosure() {
            }

            internal void CreateUserReports() {
                foreach (var template in AlroVex.SI.UI.Classes.UserReportTemplateManager.Instance.DataContainer.NetworkUserReportTemplateObservableCollection.Where<AlroVex.SI.UI.Data.UserReportTemplate>((AlroVex.SI.UI.Data.UserReportTemplate t) =>
                {
                    return t.IsSelected;
                })) {
                    if (this.reportContext.SelectedNetworks.Count<AlroVex.SI.Data.Network>() > 1 && template.UserReportCreationOption == 0) {
                        AlroVex.SI.UI.TabItems.UserReportTabItem tabItem = this.reportContext.owner.TabItemsManager.ShowOrCreate<AlroVex.SI.UI.TabItems.UserReportTabItem>(template, this.reportContext.userReportOption, this.reportContext.owner.Project, -3, true, this.activeTabGroup);
                        tabItem.Networks = this.reportContext.SelectedNetworks;
                        tabItem.AssignSchemes = this.reportContext.SelectedSchemes;
                        tabItem.UpdateHeader();
                        tabItem.CreateReport();
                        continue;
                    }
                    using (System.Collections.Generic.IEnumerator<AlroVex.SI.Data.Network> enumerator = this.reportContext.SelectedNetworks.GetEnumerator()) {
                        while (enumerator.MoveNext()) {
                            AlroVex.SI.Data.Network n = enumerator.Current;
                            AlroVex.SI.UI.TabItems.UserReportTabItem tabItem = this.reportContext.owner.TabItemsManager.ShowOrCreate<AlroVex.SI.UI.TabItems.UserReportTabItem>(template, this.reportContext.userReportOption, n, this.reportContext.owner.Project, -3, activeTabGroup);
                            tabItem.Networks = new AlroVex.SI.Data.Network[] {
                                n
                            };
                            if (n.AssignScheme != null)
                                tabItem.AssignSchemes = new AlroVex.SI.Data.AssignScheme[] {
                                n.AssignScheme
                            };
                            tabItem.UpdateHeader();
                            tabItem.CreateReport();
                        }
                    }
                }
            }
        }
    }
}
