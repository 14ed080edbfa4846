/*
 * Gives each row of the duplicate-ID dialog its data and routes the two action buttons. Each
 * button handler checks TargetCurrent at click time and runs either a current-tab or an all-tabs
 * operation. IDInfo holds one row's source object, type, folder, name and old and new IDs. Only
 * NewID and IsDuplicate raise change notifications, so only bindings to those two refresh after a
 * row has been shown.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using AlroVex.SI.UI.Controls;
using AlroVex.GUIResources;
using SI = AlroVex.SI;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows;

public partial class ChangeDuplicateIDsDialog : GeneralPurposeModelDialog
{
    #region // Events in XAML.

    /// <summary>
    /// A true TargetCurrent limits the suffix to the current tab; false applies it everywhere.
    /// </summary>
    void btnApplySuffix_Click(object sender, RoutedEventArgs e)
    {
        if (TargetCurrent)
        {
            ApplySuffixToCurrentTab();
        }
        else
        {
            ApplySuffixToAll();
        }
    }

    /// <summary>
    /// Uses the same TargetCurrent choice as the suffix button, but renumbers instead.
    /// </summary>
    void btnRenumber_Click(object sender, RoutedEventArgs e)
    {
        if (TargetCurrent)
        {
            RenumberCurrentTab();
        }
        else
        {
            RenumberAll();
        }
    }

    #endregion // Events in XAML.

    #region // IDInfo class;

    /// <summary>
    /// Represents the data for a single row within the dialog, using INPC implementation for the NewID field.
    /// </summary>
    public class IDInfo : INotifyPropertyChanged
    {
        //
        // Fields for properties:
        //
        object? source;
        string? iDType;
        string? folder;
        string? name;
        string? oldID;
        string? newID;
        bool isDuplicate;
        bool wasDuplicate;

        public object? Source
        {
            get { return source; }
            set { source = value; }
        }

        public string? IDType
        {
            get { return iDType; }
            set { iDType = value; }
        }

        public string? Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        public string? Name
        {
            get { return name; }
            set { name = value; }
        }

        public string? OldID
        {
            get { return oldID; }
            set { oldID = value; }
        }

        public string? NewID
        {
            get { return newID; }
            set
            {
                // Setting the same value again raises no event, so bound controls are not
                // refreshed needlessly.
                if (newID != value)
                {
                    newID = value;
                    OnPropertyChanged("NewID");
                }
            }
        }

        public bool IsDuplicate
        {
            get { return isDuplicate; }
            set
            {
                // For example, setting true when it is already true does nothing, while false to
                // true notifies bindings.
                if (isDuplicate != value)
                {
                    isDuplicate = value;
                    OnPropertyChanged("IsDuplicate");
                }
            }
        }

        /// <summary>
        /// Unlike IsDuplicate, this setter raises no PropertyChanged, so bound controls won't show
        /// a later change.
        /// </summary>
        public bool WasDuplicate
        {
            get { return wasDuplicate; }
            set { wasDuplicate = value; }
        }


        #region // INotifyPropertyChanged Implementation.

        public event PropertyChangedEventHandler? PropertyChanged = null;

        /// <summary>
        /// Notifies attached handlers with the given property name; with no handler attached,
        /// nothing happens.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion //INotifyPropertyChanged Implementation.
    }

    #endregion // IDInfo class.
}
