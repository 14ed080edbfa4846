using System.Windows.Media;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Provides an object to represent the informaion of a header that is based on user file tabs grouping.
/// </summary>
public class TabGroupItem
{
    /// <summary>
    /// The values are stored as given. Null id, name or icon are accepted.
    /// </summary>
    public TabGroupItem(string id, string name, ImageSource icon)
    {
        Id = id;
        Name = name;
        Icon = icon;
    }

        /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the icon.
    /// </summary>
    public ImageSource Icon { get; set; }

    /// <summary>
    /// Two items are equal when both Id and Name match with ordinal string comparison. Icon takes
    /// no part. This is what lets separately built headers collapse into one group.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        if (ReferenceEquals(null, obj))
        {
            return false;
        }

        // An instance of a derived type never equals a plain TabGroupItem.
        if (GetType() != obj.GetType())
        {
            return false;
        }

        var other = (TabGroupItem)obj;
        if (Id == other.Id)
        {
            return Name == other.Name;
        }

        return false;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            var hashCode = Id != null ? Id.GetHashCode() : 0;
            // The multiplier 397 with unchecked overflow mixes Id and Name. For example, Id hash 1
            // and Name hash 2 give 397 ^ 2 = 399.
            hashCode = hashCode * 397 ^ (Name?.GetHashCode() ?? 0);
            // The icon is left out, as in Equals, so equal items share one hash code.
            return hashCode;
        }
    }
}
