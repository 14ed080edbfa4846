/*
 * Holds an observable collection of SiteVolumeBin as a bindable dependency property on a
 * Freezable, plus a property name that defaults to "Name".
 */
using System.Collections.ObjectModel;
using System.Windows;
using AlroVex.SI.Data;


namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows;


public class UniqueCollectionContainer : Freezable
{
    /// <summary>
    /// The default is null, so Collection stays null until it is set or bound.
    /// </summary>
    public static readonly DependencyProperty CollectionProperty =
        DependencyProperty.Register(
            nameof(Collection),
            typeof(ObservableCollection<SiteVolumeBin>),
            typeof(UniqueCollectionContainer),
            new UIPropertyMetadata(null));

    public ObservableCollection<SiteVolumeBin> Collection
    {
        get => (ObservableCollection<SiteVolumeBin>)GetValue(CollectionProperty);
        set => SetValue(CollectionProperty, value);
    }

    /// <summary>
    /// This is a plain field, not a dependency property, so it cannot be a binding target.
    /// </summary>
    public string PropertyName;


    /// <summary>
    /// Freezable builds its copies from this, so a copy's PropertyName comes from the constructor
    /// as "Name".
    /// </summary>
    protected override Freezable CreateInstanceCore() => new UniqueCollectionContainer();


    public UniqueCollectionContainer() => PropertyName = "Name";
    }
