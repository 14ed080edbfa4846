/*
 * Checks text typed into an ID box against the existing IDs for the kind of item that box edits,
 * and rejects empty input and duplicates. Each rule instance holds only its box type. The ID
 * lists, the duplicate message and the previous text are static, so every instance reads and
 * writes the same values. Callers fill the static lists and PreviousText and call ResetInputRange
 * to build the message for the box type; WPF then calls Validate as the bound text changes. An ID
 * that already exists passes only when it exactly equals the previous text, so an unchanged ID can
 * be kept.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Classes
{
    class IDValidationRule : ValidationRule
    {
        private string _IDName;
        /// <summary>
        /// These lists are static and shared by every rule instance, so assigning one through its
        /// property changes what all boxes of that type check against.
        /// </summary>
        private static List<string> _zoneIDsCollection;
        private static List<string> _ODVolumesCollection;
        private static List<string> _volumeBinIDsCollection;
        private static List<string> _tripMatrixIDsCollection;
        private static List<string> _fixedPathsIDsCollection;
        private static List<string> _pathsIDsCollection;
        private static List<string> _assignScenarioIDsCollection;
        private static List<string> _siteScenarioIDsCollection;
        private static List<string> _networkScenarioIDsCollection;
        private static List<string> _assignNetworkIDsCollection;
        private static List<string> _routeIDsCollection;

        /// <summary>
        /// This is the message Validate returns for a duplicate. It is null until ResetInputRange
        /// runs, and because it is shared, the last call on any instance decides the message for
        /// all of them.
        /// </summary>
        private static string _rangeText;
        /// <summary>
        /// This field is static, so setting PreviousText on one rule changes which existing ID
        /// every rule accepts as unchanged.
        /// </summary>
        private static string _previousText = "";

        /// <summary>
        /// This selects which list Validate checks and which display name ResetInputRange puts in
        /// the message.
        /// </summary>
        private enumSIValidatedIDBoxType _enumSIValidatedIDBoxType;

        public enumSIValidatedIDBoxType enumSIValidatedIDBoxType
        {
            get => _enumSIValidatedIDBoxType;
            set => _enumSIValidatedIDBoxType = value;
        }

        public static List<string> VolumeBinIDsCollection
        {
            get => _volumeBinIDsCollection;
            set => _volumeBinIDsCollection = value;
        }

        public static List<string> ZoneIDsCollection
        {
            get => _zoneIDsCollection;
            set => _zoneIDsCollection = value;
        }

        public static List<string> ODVolumesCollection
        {
            get => _ODVolumesCollection;
            set => _ODVolumesCollection = value;
        }
        
        public static List<string> TripMatrixIDsCollection
        {
            get => _tripMatrixIDsCollection;
            set => _tripMatrixIDsCollection = value;
        }

        public static List<string> FixedPathsIDsCollection
        {
            get => _fixedPathsIDsCollection;
            set => _fixedPathsIDsCollection = value;
        }
        
        public static List<string> AssignScenarioIDsCollection
        {
            get => _assignScenarioIDsCollection;
            set => _assignScenarioIDsCollection = value;
        }

        public static List<string> SiteScenarioIDsCollection
        {
            get => _siteScenarioIDsCollection;
            set => _siteScenarioIDsCollection = value;
        }

        public static List<string> NetworkScenarioIDsCollection
        {
            get => _networkScenarioIDsCollection;
            set => _networkScenarioIDsCollection = value;
        }

        public static List<string> AssignNetworkIDsCollection
        {
            get => _assignNetworkIDsCollection;
            set => _assignNetworkIDsCollection = value;
        }

        public static List<string> RouteIDsCollection
        {
            get => _routeIDsCollection;
            set => _routeIDsCollection = value;
        }

        public static string RangeText => _rangeText;

        public string PreviousText
        {
            get => _previousText;
            set => _previousText = value;
        }

        /// <summary>
        /// Tests the value in this order: empty fails, a missing or empty list passes, an ID not in
        /// the list passes, an ID equal to PreviousText passes, and anything else fails with
        /// RangeText. For example, with the list holding Z1 and PreviousText set to Z1, entering z1
        /// is found by the case-insensitive search but differs from PreviousText under the
        /// case-sensitive ==, so it fails.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The list starts empty, so a box type with no case below has nothing to collide with,
            // and any non-empty text passes.
            List<string> collection = new List<string>();
            switch (_enumSIValidatedIDBoxType)
            {
                case enumSIValidatedIDBoxType.VolumeSet:
                    collection = _ODVolumesCollection;
                    break;
                case enumSIValidatedIDBoxType.TripMatrix:
                    collection = _tripMatrixIDsCollection;
                    break;
                case enumSIValidatedIDBoxType.Route:
                    collection = _routeIDsCollection;
                    break;
                case enumSIValidatedIDBoxType.FixedPaths:
                    collection = _fixedPathsIDsCollection;
                    break;
                case enumSIValidatedIDBoxType.Path:
                    collection = _pathsIDsCollection;
                    break;
                case enumSIValidatedIDBoxType.AssignScenario:
                    collection = _assignScenarioIDsCollection;
                    break;
                case enumSIValidatedIDBoxType.AssignNetwork:
                    collection = _assignNetworkIDsCollection;
                    break;
                case enumSIValidatedIDBoxType.NetworkScenario:
                    collection = _networkScenarioIDsCollection;
                    break;
                case enumSIValidatedIDBoxType.VolumeBin:
                    collection = _volumeBinIDsCollection;
                    break;
                case enumSIValidatedIDBoxType.SiteScenario:
                    collection = _siteScenarioIDsCollection;
                    break;
                case enumSIValidatedIDBoxType.Zone:
                    collection = _zoneIDsCollection;
                    break;
            }

            // This check runs before the list check, so empty input fails even when no IDs are
            // loaded. The cast throws if the bound value is not a string.
            if (string.IsNullOrEmpty((string)value))
                return new ValidationResult(false, "ID cannot be empty");

            // With no existing IDs there can be no duplicate, so the value is accepted.
            if (collection == null || collection.Count == 0)
                return new ValidationResult(true, null);

            //If the value is not in the collection, then this is a new Id being created
            if (!collection.Any(i => i.Equals((string)value, StringComparison.OrdinalIgnoreCase)))
                return new ValidationResult(true, null);

            //If it is already in the collection, it is only valid when it is the unchanged previous value
            if (_previousText == (string)value)
                return new ValidationResult(true, null);

            //Else: return a ValidationResult with the custom range text
            return new ValidationResult(false, RangeText);
        }


        /// <summary>
        /// Builds the duplicate message from a display name for the box type and stores it in the
        /// shared RangeText. For example, Zone gives "The Zone ID must be unique.", while a type
        /// with no case gives an empty message.
        /// </summary>
        public void ResetInputRange()
        {
            string name;
            switch (_enumSIValidatedIDBoxType)
            {
                case enumSIValidatedIDBoxType.VolumeSet:
                    name = "Assign OD Volume ID";
                    break;
                case enumSIValidatedIDBoxType.TripMatrix:
                    name = "O-D Volumes ID";
                    break;
                case enumSIValidatedIDBoxType.Route:
                    name = "Route ID";
                    break;
                case enumSIValidatedIDBoxType.FixedPaths:
                    name = "Fixed Paths ID";
                    break;
                case enumSIValidatedIDBoxType.Path:
                    name = "Path ID";
                    break;
                case enumSIValidatedIDBoxType.AssignScenario:
                    name = "Assign Scenario ID";
                    break;
                case enumSIValidatedIDBoxType.SiteScenario:
                    name = "Site Scenario ID";
                    break;
                case enumSIValidatedIDBoxType.AssignNetwork:
                    name = "Assign Network ID";
                    break;
                case enumSIValidatedIDBoxType.NetworkScenario:
                    name = "Network Scenario ID";
                    break;
                case enumSIValidatedIDBoxType.VolumeBin:
                    name = "Volume Bin ID";
                    break;
                case enumSIValidatedIDBoxType.Zone:
                    name = "Zone ID";
                    break;
                default:
                    name = "";
                    break;
            }

            // An empty name leaves RangeText as an empty string rather than a sentence with a
            // blank name.
            if (name != "")
            {
                _rangeText = "The " + name + " must be unique.";
            }
            else
            {
                _rangeText = string.Empty;
            }
        }
    }
}
