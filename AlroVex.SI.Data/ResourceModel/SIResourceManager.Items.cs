using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// The string lookups, the numeric data items with their formatting, the movement displays and
    /// the template repository of the resource database.
    /// </summary>
    public static partial class SIResourceManager
    {
        private static List<Res_movementdisplay> _resMovementDisplays;

        private static List<Res_movementdisplay_group> _resMovementDisplayGroups;

        /// <summary>
        /// The program's string under the key (the strings of the resource dictionaries), or null.
        /// </summary>
        public static string GetStringResource(string key)
        {
            return Strings.GetString(key);
        }

        /// <summary>
        /// The numeric data item with the name, or null.
        /// </summary>
        public static DataItem_numeric GetNumericDataItem(string name)
        {
            var record = Context.Set<AlroVex.SI.Entities.ResourcesDB.DataItem_numeric>().Local.FirstOrDefault(d => d.Name == name);
            return record == null ? null : new DataItem_numeric(record);
        }

        public static IEnumerable<Res_movementdisplay> ResMovementDisplays
        {
            get
            {
                if (_resMovementDisplays == null)
                    _resMovementDisplays = Context.Set<AlroVex.SI.Entities.ResourcesDB.Res_movementdisplay>().Local
                        .OrderBy(d => d.Movementdisplay_id).Select(d => new Res_movementdisplay(d)).ToList();
                return _resMovementDisplays;
            }
        }

        public static IEnumerable<Res_movementdisplay_group> ResMovementDisplayGroups
        {
            get
            {
                if (_resMovementDisplayGroups == null)
                    _resMovementDisplayGroups = Context.Set<AlroVex.SI.Entities.ResourcesDB.Res_movementdisplay_group>().Local
                        .OrderBy(d => d.Movementdisplay_group_id).Select(d => new Res_movementdisplay_group(d)).ToList();
                return _resMovementDisplayGroups;
            }
        }

        /// <summary>
        /// The site templates of the resource database.
        /// </summary>
        public static IEnumerable<AlroVex.SI.Data.Repository_site> RepositorySites
        {
            get
            {
                return Context.Set<AlroVex.SI.Entities.ResourcesDB.Repository_site>().Local
                    .Select(r => new AlroVex.SI.Data.Repository_site { Name = r.Name, Title = r.Title, Type = r.Type, Model_signature = r.Model_signature, File_path = r.File_path })
                    .ToList();
            }
        }

        /// <summary>
        /// The network templates of the resource database with the template groups they are
        /// listed in.
        /// </summary>
        public static IEnumerable<AlroVex.SI.Data.Repository_network> RepositoryNetworks
        {
            get
            {
                return Context.Set<AlroVex.SI.Entities.ResourcesDB.Repository_network>().Local
                    .Select(r => new AlroVex.SI.Data.Repository_network
                    {
                        Name = r.Name,
                        Title = r.Title,
                        ModelSignature = r.ModelSignature,
                        File_path = r.File_path,
                        Repository_network_networkgroups = r.Repository_network_networkgroups
                            .Select(g => new AlroVex.SI.Data.Repository_network_networkgroup { Networkgroup_id = g.Networkgroup_id }).ToList()
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// A network value formatted as the numeric data item says for the base model (any
        /// control type), in report form.
        /// </summary>
        public static string GetFormattedNumericDataItemString(object data, string dataItemName, int baseModelId)
        {
            return GetFormattedNumericDataItemString(data, dataItemName, baseModelId, enumSISiteControlTypes.Undefined, enumSIDataItemFormattingModes.Report);
        }

        /// <summary>
        /// A value formatted with the display precision of its numeric data item for the base model
        /// and control type: fixed modes show the maximum number of decimals, the unrounded modes
        /// the value's own decimals (at least the minimum), the rounded ones at most the maximum and
        /// at least the minimum. A value without a data item or range is shown as it is.
        /// </summary>
        public static string GetFormattedNumericDataItemString(object data, string dataItemName, int baseModelId, enumSISiteControlTypes controlType, enumSIDataItemFormattingModes mode)
        {
            if (data == null)
                return string.Empty;
            DataItemRange_numeric range = GetNumericDataItem(dataItemName)?.GetRange(baseModelId, controlType);
            if (range == null || !(data is IConvertible))
                return Convert.ToString(data, CultureInfo.CurrentCulture);

            double value = Convert.ToDouble(data, CultureInfo.InvariantCulture);
            int min = range.Display_precision_min;
            int max = Math.Max(min, range.Display_precision_max);
            switch (mode)
            {
                case enumSIDataItemFormattingModes.FixedDecimalPlaces:
                case enumSIDataItemFormattingModes.numericDataItemFormattingMode_Fixed:
                    return value.ToString("F" + max, CultureInfo.CurrentCulture);
                case enumSIDataItemFormattingModes.NoRoundingFormatting:
                    return value.ToString("0." + new string('0', min) + new string('#', 15), CultureInfo.CurrentCulture);
                case enumSIDataItemFormattingModes.RoundedToMinimumNumberIfNecessaryNoFormatting:
                    return Math.Round(value, min).ToString(CultureInfo.CurrentCulture);
                default:
                    return value.ToString("0." + new string('0', min) + new string('#', max - min), CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The value with at most the given number of decimals, without trailing zeros.
        /// </summary>
        public static string GetFormattedNumericDataItemString_MaxDecDigit(float value, int maxDecimalDigits)
        {
            return value.ToString("0." + new string('#', Math.Max(0, maxDecimalDigits)), CultureInfo.CurrentCulture);
        }
    }
}
