/*
 * Lists the phases of a sequence as one comma-separated string, marking variable phases with an
 * asterisk. It accepts a Sequence, or a SingleControllerSequence whose first site sequence is
 * used; other values give Binding.DoNothing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.Classes
{
    public class PhaseNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Sequence seq = null;
            string names = "";
            
            switch (value)
            {
                case Sequence:
                    seq = (Sequence)value;
                    break;
                default:
                {
                    if (value is SingleControllerSequence)
                    {
                        var scs = (SingleControllerSequence)value;
                        // Only the first entry of SiteSequences is shown; its Value is the
                        // Sequence to list.
                        var iSeq = scs.SiteSequences.First();
                        seq = iSeq.Value;
                        break;
                    }
                    // Reached only when the value is neither kind of sequence, so seq has been
                    // assigned before the loop below.
                    return Binding.DoNothing;
                }
            }

            var allPh = seq.SortedPhases;
            using(var phases = allPh.GetEnumerator())
                while(phases.MoveNext())
                {
                    Phase ph = phases.Current;
                    names += ph.Name;
                
                    if(ph.Is_variable)
                        names += "*";
                
                    // Every name is followed by ", " and the trailing separator is trimmed once at
                    // the end: phases A (variable) and B build "A*, B, ", which becomes "A*, B".
                    names += ", ";
                }
            
            names = names.TrimEnd(' ', ',');
            
            return names;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
