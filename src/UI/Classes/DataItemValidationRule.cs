/*
 * A WPF validation rule that checks typed text against the numeric range configured for one data
 * item. Setting DataItemName looks up the item and its localized name. BaseModelID and ControlType
 * select the range, but the range is loaded only when ResetInputRange is called, so callers set
 * all three and then call it. ResetInputRange also builds the localized units text and RangeText,
 * which Validate returns as its error message. Until a range is loaded, every value passes.
 */
using AlroVex.SI.Resources;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Classes
{
    internal class DataItemValidationRule : ValidationRule
    {
        private string _dataitemname;
        private int _basemodelid;
        private int _controltype;

        private string _dataitemnametext;
        private string _dataitemrangeunitstext;
        private string _rangeText;

        private DataItem_numeric _dataitem;
        private DataItemRange_numeric _dataitemrange;

        public string DataItemName
        {
            get => _dataitemname;
            set
            {
                _dataitemname = value;
                // The lookup runs on every set. If it returns null, the localized name keeps its
                // earlier value, and the previously loaded range stays in use until
                // ResetInputRange runs again.
                _dataitem = SIResourceManager.GetNumericDataItem(_dataitemname);

                if (_dataitem is not null)
                {
                    // TryFindResource yields null for a missing key, and the as cast yields null
                    // for a non-string resource, so the name text may be null.
                    _dataitemnametext = Application.Current.TryFindResource(_dataitem.Name_resource) as string;
                }
            }
        }

        public int BaseModelID { get => _basemodelid; set => _basemodelid = value; }

        public int ControlType { get => _controltype; set => _controltype = value; }

        /// <summary>
        /// Returns an empty string until ResetInputRange has loaded a range, even if a data item is
        /// set.
        /// </summary>
        public string Units
        {
            get
            {
                if (_dataitemrange is not null)
                {
                    return _dataitemrangeunitstext;
                }
                return string.Empty;
            }
        }

        public int MinDisplayPrecision
        {
            get
            {
                if (_dataitemrange is not null)
                {
                    return _dataitemrange.Display_precision_min;
                }
                return 0;
            }
        }

        public int MaxDisplayPrecision
        {
            get
            {
                if (_dataitemrange is not null)
                {
                    return _dataitemrange.Display_precision_max;
                }
                return 0;
            }
        }

        /// <summary>
        /// Falls back to Real when no data item is set.
        /// </summary>
        public enumSIDataItemDataType DataType
        {
            get
            {
                if (_dataitem is not null)
                {
                    return (enumSIDataItemDataType)_dataitem.Datatype;
                }
                return enumSIDataItemDataType.Real;
            }
        }

        public string RangeText { get => _rangeText; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result;
            float temp;

            // Without both an item and a loaded range, there is nothing to check, so the value is
            // accepted at the end.
            if (_dataitem is not null && _dataitemrange is not null)
            {
                try
                {
                    // The type-specific pre-check rejects text that parses as a float but not as
                    // the declared type, e.g. "12.5" for an Integer item. Other data types skip
                    // it, and bad text then fails in float.Parse below.
                    if ((enumSIDataItemDataType)_dataitem.Datatype == enumSIDataItemDataType.Integer)
                    {
                        if (!int.TryParse((string)value, out int _))
                            return new ValidationResult(false, RangeText);
                    }
                    else if ((enumSIDataItemDataType)_dataitem.Datatype == enumSIDataItemDataType.Real)
                    {
                        if (!float.TryParse((string)value, out _))
                            return new ValidationResult(false, RangeText);
                    }

                    // Each bound passes if it is unbounded; otherwise the exclusive flag picks a
                    // strict or non-strict comparison. Example: with Min 0 exclusive and Max 10
                    // inclusive, "0" fails (0 > 0 is false) and "10" passes (10 <= 10).
                    temp = float.Parse(value as string);
                    result = new ValidationResult(
                        (_dataitemrange.Minunbounded || (_dataitemrange.Minexclusive ? temp > _dataitemrange.Min : temp >= _dataitemrange.Min)) &&
                        (_dataitemrange.Maxunbounded || (_dataitemrange.Maxexclusive ? temp < _dataitemrange.Max : temp <= _dataitemrange.Max))
                        , RangeText);
                }
                catch (System.FormatException)
                {
                    result = new ValidationResult(false, RangeText);
                }
                return result;
            }

            return new ValidationResult(true, null);
        }

        /// <summary>
        /// Any type other than Real or Integer throws. Inside ResetInputRange that exception is
        /// swallowed, so RangeText keeps its previous value.
        /// </summary>
        private string GetNumberTypeString(int type)
        {
            switch ((enumSIDataItemDataType)type)
            {
                case enumSIDataItemDataType.Real:
                    return Application.Current.TryFindResource("textRealNumber") as string;

                case enumSIDataItemDataType.Integer:
                    return Application.Current.TryFindResource("textIntegerNumber") as string;

                default:
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// Picks the wording for a lower limit that excludes or includes the limit itself.
        /// </summary>
        private string GetMinBoundText(bool exclusivebound)
        {
            return Application.Current.TryFindResource(exclusivebound ? "textMinExclusiveBound" : "textMinInclusiveBound") as string;
        }

        private string GetMaxBoundText(bool exclusivebound)
        {
            return Application.Current.TryFindResource(exclusivebound ? "textMaxExclusiveBound" : "textMaxInclusiveBound") as string;
        }

        public void ResetInputRange()
        {
            // Any exception here, for example a null template passed to string.Format, is
            // swallowed, leaving the earlier range text in place.
            try
            {
                if (_dataitem is not null)
                {
                    // The range depends on both the base model and the control type, so changing
                    // either needs another call here.
                    _dataitemrange = _dataitem.GetRange(_basemodelid, (enumSISiteControlTypes)_controltype);

                    // Units text is empty when there is no range or the range names no units
                    // resource.
                    _dataitemrangeunitstext = _dataitemrange is not null && _dataitemrange.Units_resource is not null ? Application.Current.TryFindResource(_dataitemrange.Units_resource) as string : string.Empty;
                }

                if (_dataitem is null || _dataitemrange is null)
                {
                    _rangeText = string.Empty;
                }
                else if (!_dataitemrange.Minunbounded && !_dataitemrange.Maxunbounded)
                {
                    // The double-bound template gets the name, the number-type text, Min and Max,
                    // but no inclusive or exclusive wording.
                    _rangeText = string.Format(
                        Application.Current.TryFindResource("textRangeTemplateDoubleBound") as string,
                        _dataitemnametext,
                        GetNumberTypeString(_dataitem.Datatype),
                        _dataitemrange.Min,
                        _dataitemrange.Max);
                }
                else if (_dataitemrange.Minunbounded && !_dataitemrange.Maxunbounded)
                {
                    // Only the upper limit exists, so the single-bound template gets the max
                    // wording and Max.
                    _rangeText = string.Format(
                        Application.Current.TryFindResource("textRangeTemplateSingleBound") as string,
                        _dataitemnametext,
                        GetNumberTypeString(_dataitem.Datatype),
                        GetMaxBoundText(_dataitemrange.Maxexclusive),
                        _dataitemrange.Max);
                }
                else if (!_dataitemrange.Minunbounded && _dataitemrange.Maxunbounded)
                {
                    _rangeText = string.Format(
                        Application.Current.TryFindResource("textRangeTemplateSingleBound") as string,
                        _dataitemnametext,
                        GetNumberTypeString(_dataitem.Datatype),
                        GetMinBoundText(_dataitemrange.Minexclusive),
                        _dataitemrange.Min);
                }
                else
                {
                    // With neither limit, the message states only the name and the number type.
                    _rangeText = string.Format(
                        Application.Current.TryFindResource("textRangeTemplateNoBound") as string,
                        _dataitemnametext,
                        GetNumberTypeString(_dataitem.Datatype));
                }
            }
            catch
            {
            }
        }
    }
}
