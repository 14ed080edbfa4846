/*
 * Holds one floating license option as plain settable data and works out display text and a
 * license type from it each time a property is read. Nothing is cached: IsExpired checks the
 * expiry against the current UTC clock, so IsExpired and AvailabilityText can change between reads
 * without any setter being called. LicenseType uses an explicitly set InferredLicenseType when
 * there is one and otherwise falls back on the item name. The string fields start as empty rather
 * than null, but the setters accept any value.
 */
using System;
using System.Runtime.InteropServices;
namespace AlroVex.SI.Licensing;

[Guid("87B9553F-2E70-4D89-AC61-CF1A310209F2")]
public class FloatingLicensedItemOption
{
    private string licensedItemName = string.Empty;

    private string licensedItemDisplayName = string.Empty;

    private string ownerName = string.Empty;

    private string ownerType = string.Empty;

    private string entitlementId = string.Empty;

    private string licenseId = string.Empty;

    private int seatsTotal;

    private int seatsTaken;

    private int matchedSeatTotal;

    private int matchedSeatTaken;

    /// <summary>
    /// Null means no expiry is known, and IsExpired then treats the option as never expired.
    /// </summary>
    private DateTime? expirationDateUtc;

    /// <summary>
    /// When set, this overrides the name-based choice made in LicenseType.
    /// </summary>
    private enumSILicenseType? inferredLicenseType;

    public string LicensedItemName
    {
        get
        {
            return licensedItemName;
        }
        set
        {
            licensedItemName = value;
        }
    }

    public string LicensedItemDisplayName
    {
        get
        {
            return licensedItemDisplayName;
        }
        set
        {
            licensedItemDisplayName = value;
        }
    }

    public string OwnerName
    {
        get
        {
            return ownerName;
        }
        set
        {
            ownerName = value;
        }
    }

    public string OwnerType
    {
        get
        {
            return ownerType;
        }
        set
        {
            ownerType = value;
        }
    }

    public string EntitlementId
    {
        get
        {
            return entitlementId;
        }
        set
        {
            entitlementId = value;
        }
    }

    public string LicenseId
    {
        get
        {
            return licenseId;
        }
        set
        {
            licenseId = value;
        }
    }

    public int SeatsTotal
    {
        get
        {
            return seatsTotal;
        }
        set
        {
            seatsTotal = value;
        }
    }

    public int SeatsTaken
    {
        get
        {
            return seatsTaken;
        }
        set
        {
            seatsTaken = value;
        }
    }

    public int MatchedSeatTotal
    {
        get
        {
            return matchedSeatTotal;
        }
        set
        {
            matchedSeatTotal = value;
        }
    }

    public int MatchedSeatTaken
    {
        get
        {
            return matchedSeatTaken;
        }
        set
        {
            matchedSeatTaken = value;
        }
    }

    public DateTime? ExpirationDateUtc
    {
        get
        {
            return expirationDateUtc;
        }
        set
        {
            expirationDateUtc = value;
        }
    }

    internal enumSILicenseType? InferredLicenseType
    {
        get
        {
            return inferredLicenseType;
        }
        set
        {
            inferredLicenseType = value;
        }
    }

    public bool IsExpired
    {
        get
        {
            if (!ExpirationDateUtc.HasValue)
            {
                return false;
            }
            // The boundary counts as expired: an expiry exactly equal to the current UTC instant
            // returns true.
            return ExpirationDateUtc.Value <= DateTime.UtcNow;
        }
    }

    public bool IsSelectable
    {
        get
        {
            return true;
        }
    }

    public string AvailabilityText
    {
        get
        {
            // Shows MatchedSeatTotal, not SeatsTotal, so a value of 5 gives "5 seats". The expired
            // branch reads ExpirationDateUtc.Value without its own check because IsExpired is only
            // true when a value exists, and the date is converted to local time before formatting.
            if (!IsExpired)
            {
                return string.Format("{0} seats", MatchedSeatTotal);
            }
            return string.Format("Expired {0}", ExpirationDateUtc.Value.ToLocalTime().ToString("dd MMM yyyy"));
        }
    }

    internal enumSILicenseType LicenseType
    {
        get
        {
            // Order matters here: an inferred type wins even when the name is the PLUS item.
            if (InferredLicenseType.HasValue)
            {
                return InferredLicenseType.Value;
            }
            // The name match ignores case, so "intersection - plus" also yields PLUS. Any other
            // name, including an empty one, yields NETWORK.
            if (string.Equals(LicensedItemName, "INTERSECTION - PLUS", StringComparison.OrdinalIgnoreCase))
            {
                return enumSILicenseType.PLUS;
            }
            return enumSILicenseType.NETWORK;
        }
    }

    public string DisplayLabel
    {
        get
        {
            // A whitespace-only owner counts as missing and gives just the display name. Otherwise
            // the label reads "DisplayName (OwnerName)".
            if (string.IsNullOrWhiteSpace(OwnerName))
            {
                return LicensedItemDisplayName;
            }
            return string.Format("{0} ({1})", LicensedItemDisplayName, OwnerName);
        }
    }
}
