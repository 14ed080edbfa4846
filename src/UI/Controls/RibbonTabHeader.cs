using System.Windows;
using System.Windows.Controls;


namespace AlroVex.SI.UI.Controls
{
	/// <summary>
	/// Represents a <see cref="RibbonTabItem"/>'s header control.
	/// </summary>
	/// <remarks>Includes a <b>left-pointing arrow</b> on the left-hand side of the tab item header.</remarks>
	public class RibbonTabHeader : System.Windows.Controls.Ribbon.RibbonTabHeader
    {
        /// <summary>
        /// Identifies the <see cref="ShowSecondaryNavArrow"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowSecondaryNavArrowProperty =
            DependencyProperty.Register("ShowSecondaryNavArrow", typeof(bool), typeof(RibbonTabHeader),
                                            new PropertyMetadata(false));

		/// <summary>
		/// Gets or sets whether a secondary navigation arrow should appear on the left-hand side of each tab-item header.
		/// </summary>
		/// <remarks>
		/// A course of action to avoid this left-pointing arrow is to modify the file **...\Themes\Generic.xaml**.
		///              In this file, look for the <see cref="System.Windows.Controls.Ribbon.RibbonTabHeader"/> element style definition
		///              and remove the template element under the name /SecondaryNavArrows/. For example, the new style would be:
		///              <code>
		///    &lt;Style BasedOn="{x:Null}" TargetType="{x:Type controls:RibbonTabHeader}">
		///    &lt;Setter Property="Template">
		///        &lt;Setter.Value>
		///            &lt;ControlTemplate TargetType="{x:Type controls:RibbonTabHeader}">
		///                &lt;DockPanel>
		///                    &lt;Label x:Name="PART_HeaderLabel"
		///                           DockPanel.Dock="Left"
		///                           DockPanel.Layout="Row"
		///                           Padding="3 0 3 0"
		///                           UseLayoutRounding="True"
		///                           Height="18"
		///                           SnapsToDevicePixels="True"
		///                           Style="{DynamicResource RibbonTabHeaderFontStyle}" />
		///                &lt;/DockPanel>
		///            &lt;/ControlTemplate>
		///        &lt;/Setter.Value>
		///    &lt;/Setter>
		///&lt;/Style>
		/// </code>
		/// </remarks>
		public bool ShowSecondaryNavArrow
        {
            // Defaults to false. This class draws nothing itself, so the template decides what the
            // flag shows. Within this namespace RibbonTabHeader names this class, so the base
            // class is written with its full name and XAML must use the controls prefix to reach
            // it.
            get { return (bool)GetValue(ShowSecondaryNavArrowProperty); }
            // XAML, styles and this setter all end in the same dependency property, and ClearValue
            // restores false.
            set { SetValue(ShowSecondaryNavArrowProperty, value); }
        }
    }
}
