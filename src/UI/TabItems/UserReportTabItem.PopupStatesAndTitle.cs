/*
 * Reports the pop-up state of the figures in this tab's document and fills in its title texts. The
 * three properties walk the same shared document in the same way: top-level Sections, then the UI
 * containers inside them, then the SimpleDisplay or NetworkLayout each container shows. HasPopups
 * asks whether any figure has a pop-up button at all. CanOpenPopups asks whether such a button's
 * Tag is true. CanClosePopups looks for pop-ups that are actually present among a figure's
 * children. The two helpers at the end rebuild the licence category text block and a paragraph
 * holding the selected template's name.
 */
using AlroVex.SI.Graphics.Layout.Drawing;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using TextBlock = System.Windows.Controls.TextBlock;
namespace AlroVex.SI.UI.TabItems;

/// <summary>
/// Document element for displaying user reports.
/// </summary>
public partial class UserReportTabItem : ProjectBasedTabItem
{
   /// <summary>
   /// Checks if one of the figures in this element's document can open pop-ups.
   /// </summary>
   public bool HasPopups {
      // Returns true at the first figure that has a pop-up button; an empty document, or one
      // without Sections, yields false.
      get {
         // Only top-level Sections are searched, so other block types are skipped, and so are
         // containers nested in deeper sections.
         foreach (Block block in document.Blocks) {
            switch (block) {
               case Section section: {
                     foreach (Block child in section.Blocks) {
                        switch (child) {
                           case BitmappableBlockUIContainer container: {
                                 // The content visual picks the case; any other element type
                                 // matches no case and is passed over.
                                 FrameworkElement element = container.ContentVisual;

                                 switch (element) {
                                    case SimpleDisplay simpleDisplay: {
                                          //Return True if the top-level element can open pop-ups 
                                          if (simpleDisplay.BtnOpenPopups != null)
                                             return true;
                                          // This break leaves only the element switch, so the scan
                                          // goes on with the next child.
                                          break;
                                       }

                                    //Layout elements can open pop-ups
                                    case NetworkLayout layout: {
                                          if (layout.BtnTogglePopups != null)
                                             return true;
                                          else
                                             break;
                                       }
                                 }

                                 break;
                              }
                        }
                     }
                     break;
                  }
            }
         }

         // Reached only after every section and child has been checked without a match.
         return false;
      }
   }

   /// <summary>
   /// Checks if one of the figures in this element's document CAN open pop-ups.
   /// </summary>
   public bool CanOpenPopups {
      // Follows the same walk as HasPopups, but a button only counts when its Tag is true.
      get {
         foreach (Block block in document.Blocks) {
            switch (block) {
               case Section section: {
                     foreach (var child in section.Blocks) {
                        switch (child) {
                           case BitmappableBlockUIContainer value: {
                                 FrameworkElement element = value.ContentVisual;

                                 switch (element) {
                                    // The && test reads Tag only once the button exists; the Tag
                                    // must then hold a boxed bool, or the cast throws.
                                    case SimpleDisplay simpleDisplay: {
                                          //Return True if top-level element CAN open pop-ups 
                                          if (simpleDisplay.BtnOpenPopups != null && (bool)simpleDisplay.BtnOpenPopups.Tag)
                                             return true;
                                          break;
                                       }

                                    //Layout elements show pop-ups
                                    case NetworkLayout networkLayout: {
                                          // The layout's toggle button follows the same rule: it
                                          // must be present and its Tag must unbox to true.
                                          if (networkLayout.BtnTogglePopups != null && (bool)networkLayout.BtnTogglePopups.Tag)
                                             return true;
                                          break;
                                       }


                                 }
                                 break;
                              }
                        }
                     }
                     break;
                  }
            }
         }

         return false;
      }
   }

   /// <summary>
   /// Checks if one of the figures in this element's document CAN close pop-ups.
   /// </summary>
   public bool CanClosePopups {
      // Unlike the two button checks, this one looks at the pop-ups that currently exist in a
      // figure's children.
      get {
         foreach (Block block in document.Blocks) {
            switch (block) {
               case Section section: {
                     foreach (var child in section.Blocks) {
                        switch (child) {
                           case BitmappableBlockUIContainer container: {
                                 FrameworkElement element = container.ContentVisual;

                                 switch (element) {
                                    //Layout elements close pop-ups
                                    case NetworkLayout layout: {
                                          // A layout counts when any child that implements
                                          // IPopUpGenerator reports HasPopUp; Any stops at the
                                          // first such child.
                                          if (layout.Children.OfType<IPopUpGenerator>().Any(popup => popup.HasPopUp()))
                                             return true;
                                          break;
                                       }

                                    //Return True if top-level element CAN close pop-ups 
                                    case SimpleDisplay simpleDisplay: {
                                          // A single CanvasInfoPopup child is enough; Count()
                                          // still enumerates every matching child before the
                                          // comparison.
                                          if (simpleDisplay.Children.OfType<CanvasInfoPopup>().Count() > 0)
                                             return true;
                                          break;

                                       }
                                 }

                                 break;
                              }
                        }
                     }

                     break;
                  }
            }
         }

         return false;
      }
   }

   #region private methods

   /// <summary>
   /// FindName looks the text block up by name in this element's name scope; if the name is absent,
   /// the cast passes null on.
   /// </summary>
   public override void updateLicenceCategoryTitle() {
      AddLicenceCategoryTitle((TextBlock)FindName("txtBlockLicenseCategory"));
   }

   /// <summary>
   /// Rewrites the given paragraph in place and returns the same instance; for example, with no
   /// selected template it ends up holding one empty run.
   /// </summary>
   private Paragraph AddTemplateName(Paragraph para) {
      // Clearing first means repeated calls replace the template name rather than append to it.
      para.Inlines.Clear();
      para.Margin = new Thickness(0);
      para.TextAlignment = TextAlignment.Left;

      Run run = new() { Text = SelectedTemplate == null ? "" : SelectedTemplate.Name };

      para.Inlines.Add(run);
      return para;
   }
   #endregion
}
