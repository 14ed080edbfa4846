/*
 * Lets the user edit a working copy of the saved categories by renaming, adding blank or suggested
 * entries, deleting and reordering them, then writes the result through
 * UserSettingsManager.UpdateCategories on OK or Apply. The constructor copies each stored
 * category's Position and Name, so edits touch only these copies until AcceptChanges runs. Routed
 * commands drive the edits, and each edit raises PropertyChanged for CategorySource so the bound
 * list re-reads the entries sorted by Position. The delete and move helpers rely on positions
 * running from 0 to Count-1. DialogEdited enables Apply and is cleared after saving or cancelling,
 * and ValidateChanges blocks saving while CheckDuplicates has any entry flagged.
 */
#region Using directives

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

#endregion

namespace AlroVex.SI.UI.Windows
{

	public partial class ManageCategoriesDialog : GeneralPurposeModelDialog, INotifyPropertyChanged
	{
		/// <summary>
		/// Blank categories created by the New command in this session; deleting one drops it from
		/// here instead of recording it as removed.
		/// </summary>
		private List<Category> _addedCategoryList;
		/// <summary>
		/// Deleted categories that were not in _addedCategoryList.
		/// </summary>
		private List<Category> _removedCategoryList;
		/// <summary>
		/// Working copies the dialog edits; list order is not kept in step with Position, so
		/// readers go through CategorySource.
		/// </summary>
		private List<Category> _categoryList;

		/// <summary>
		/// Category the delete command checks for; set when a name box gains focus, after an add,
		/// and after a delete.
		/// </summary>
		public static readonly DependencyProperty CurrentCategoryProperty =
			DependencyProperty.Register("CurrentCategory", typeof (Category), typeof (ManageCategoriesDialog), new PropertyMetadata(null));
		public Category CurrentCategory
		{
			get { return (Category) GetValue(CurrentCategoryProperty); }
			set { SetValue(CurrentCategoryProperty, value); }
		}

		public ManageCategoriesDialog()
		{
			_addedCategoryList = new List<Category>();
			_removedCategoryList = new List<Category>();
			// Copies only Position and Name, so the stored categories stay untouched until
			// AcceptChanges.
			_categoryList = UserSettingsManager.SortedCategories.Select(c => new Category { Position = c.Position, Name = c.Name }).ToList();
			// CategorySource reads _categoryList, so the list must be filled before this line.
			CurrentCategory = CategorySource.FirstOrDefault();

			InitializeComponent();
		}

		public static RoutedCommand NewCategory = new RoutedCommand("NewCategory", typeof(ManageCategoriesDialog));
		public static RoutedCommand DeleteCategory = new RoutedCommand("DeleteCategory", typeof(ManageCategoriesDialog));
		public static RoutedCommand MoveCategoryUp = new RoutedCommand("MoveCategoryUp", typeof(ManageCategoriesDialog));
		public static RoutedCommand MoveCategoryDown = new RoutedCommand("MoveCategoryDown", typeof(ManageCategoriesDialog));

		/// <summary>
		/// Re-sorted on every read; DeleteCat indexes into it with ElementAt, which matches
		/// Position only while positions run 0 to Count-1.
		/// </summary>
		public IEnumerable<Category> CategorySource
		{
			get { return _categoryList.OrderBy(o => o.Position); }
		}

		public static readonly DependencyProperty DialogEditedProperty =
			DependencyProperty.Register("DialogEdited", typeof (bool), typeof (ManageCategoriesDialog), new PropertyMetadata(null));
		public bool DialogEdited
		{
			get { return (bool) GetValue(DialogEditedProperty); }
			set { SetValue(DialogEditedProperty, value); }
		}

		#region Event handlers

		private void dialog_Loaded(object sender, RoutedEventArgs e)
		{

		}

		/// <summary>
		/// If a duplicate name is flagged, the dialog stays open and nothing is saved.
		/// </summary>
		private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (!ValidateChanges()) return;
			AcceptChanges();
			Close();
		}


		private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (!ValidateChanges()) return;
			AcceptChanges();
		}


		/// <summary>
		/// Apply is enabled only after an edit and greys out again once AcceptChanges clears the
		/// flag.
		/// </summary>
		private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DialogEdited;
		}


		/// <summary>
		/// The working copy exists only in this dialog, so closing without AcceptChanges leaves the
		/// stored categories as they were.
		/// </summary>
		private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			RejectChanges();
			Close();
		}

		/// <summary>
		/// Returns false after one error message if any entry still carries IsDuplicate; the flags
		/// are only as current as the last CheckDuplicates call.
		/// </summary>
		private bool ValidateChanges()
		{
			while (CategorySource.Any(c => c.IsDuplicate))
			{
				MessageBox.Show("Categories may not contain duplicate names", "Duplicate Names", MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}
			return true;
		}

		/// <summary>
		/// With no argument, every name is compared case-insensitively with all others and its flag
		/// is set or cleared; with a name, only entries carrying that name change. For Food, FOOD
		/// and Rent, both Food entries get IsDuplicate true and Rent gets false.
		/// </summary>
		private void CheckDuplicates(string text = "")
		{
			if (text == "")
			{
				foreach (var cat in CategorySource)
				{
					if (CategorySource.Where(c => (c.Name.ToUpper() == cat.Name.ToUpper())).Count() > 1)
					{
						foreach (var duplicate in CategorySource.Where(c => (c.Name.ToUpper() == cat.Name.ToUpper())))
						{
							duplicate.IsDuplicate = true;
						}
					}
					else
					{
						Category cat1 = cat;
						// The count is 1 here, so the single match is cat itself.
						CategorySource.Where(c => (c.Name.ToUpper() == cat1.Name.ToUpper())).FirstOrDefault().IsDuplicate = false;
					}
				}
			}
			else
			{
				var Where = CategorySource.Where(c => (c.Name.ToUpper() == text.ToUpper()));
				if (Where.Count() > 1)
				{
					foreach (var Cat in Where)
					{
						Cat.IsDuplicate = true;
					}
				}
				if (Where.Count() == 1)
				{
					Where.FirstOrDefault().IsDuplicate = false;
				}
			}
		}

		/// <summary>
		/// Writes only when something changed; the flag is cleared either way.
		/// </summary>
		private void AcceptChanges()
		{
			if (DialogEdited)
			{
				UserSettingsManager.UpdateCategories(CategorySource);
			}
			DialogEdited = false;
		}

		private void RejectChanges()
		{
			DialogEdited = false;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Closes the gap by giving each later entry its index in the sorted list. With positions 0
		/// to 4 and 2 deleted, the old 3 and 4 sit at indexes 2 and 3 and take those positions.
		/// Selection moves to the entry now in the deleted slot, or to the last entry when the end
		/// was deleted.
		/// </summary>
		private void DeleteCat(Category Category)
		{
			int position = Category.Position;
			_categoryList.Remove(Category);

			var position1 = position;
			while (position1 < _categoryList.Count)
			{
				CategorySource.ElementAt(position1).Position = position1;
				position1++;
			}
			SendPropertyChanged("CategorySource");

			CurrentCategory = position < _categoryList.Count ? _categoryList.FirstOrDefault(c => c.Position == position): CategorySource.LastOrDefault();
		}

		/// <summary>
		/// Renumbering starts at the lowest deleted position, so the gaps left by all removed
		/// entries close in one pass. Categories must be non-empty, as Min throws on an empty
		/// sequence.
		/// </summary>
		private void DeleteCat(List<Category> Categories)
		{
			var min = Categories.Min(c => c.Position);
			foreach (var cat1 in Categories)
			{
				_categoryList.Remove(cat1);
			}
			var position = min;
			while (position < _categoryList.Count)
			{
				CategorySource.ElementAt(position).Position = position;
				position++;
			}
			SendPropertyChanged("CategorySource");

			CurrentCategory = min < _categoryList.Count ? _categoryList.FirstOrDefault(c => c.Position == min): CategorySource.LastOrDefault();
		}

		/// <summary>
		/// Count is one past the last position, so the new entry goes at the end.
		/// </summary>
		private Category AddDefaultCat()
		{
			var cat = new Category { Name = "New Category" };
			cat.Position = _categoryList.Count;
			_categoryList.Add(cat);
			SendPropertyChanged("CategorySource");
			CurrentCategory = cat;
			return cat;
		}


		/// <summary>
		/// Swaps positions with the entry directly above; an entry must exist at Position - 1,
		/// which MoveCategoryUpCanExecute checks.
		/// </summary>
		private void MoveCatUp(Category Category)
		{
			var position = Category.Position;
			_categoryList.FirstOrDefault(c => c.Position == position - 1).Position += 1; Category.Position -= 1;
			SendPropertyChanged("CategorySource");
		}

		/// <summary>
		/// Swaps positions with the entry directly below; an entry must exist at Position + 1.
		/// </summary>
		private void MoveCatDown(Category Category)
		{
			var position = Category.Position;
			_categoryList.FirstOrDefault(c => c.Position == position + 1).Position -= 1; Category.Position += 1;
			SendPropertyChanged("CategorySource");
		}


		private void txtboxCategoryName_GotFocus(object sender, RoutedEventArgs e)
		{
			// Each name box's DataContext is the category it shows.
			CurrentCategory = (sender as TextBox).DataContext as Category;
		}

		private void ButtonAddNewCategory_Click(object sender, RoutedEventArgs e)
		{
			(sender as Button).ContextMenu.PlacementTarget = buttonAddCategory;
			(sender as Button).ContextMenu.IsOpen = true;
		}

		/// <summary>
		/// A parameter of false opens the suggestions dialog and appends each selected Category at
		/// the end; any other value, including none, adds one blank entry. cat stays null when
		/// nothing was added, so DialogEdited and the recheck happen only after a real addition.
		/// </summary>
		private void NewCategoryExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			Category cat = null;
			switch (e.Parameter as bool?)
			{
				case false:
					var dialog = new AddSuggestedCategoriesDialog();
					dialog.Owner = this;
					dialog.ShowDialog();
					if (dialog.DialogResult == true)
					{
						foreach (var o in dialog.listBoxCategories.SelectedItems)
						{
							if (o is Category)
							{
								cat = o as Category;
								cat.Position = _categoryList.Count;
								_categoryList.Add(cat);
							}
						}
						SendPropertyChanged("CategorySource");
					}
					break;
				default:
					cat = AddDefaultCat();
					_addedCategoryList.Add(cat);
					break;
			}
			if (cat != null)
			{
				DialogEdited = true;
				// Every name is rechecked, since several categories may have been added.
				CheckDuplicates();
			}
		}
		private void NewCategoryCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		/// <summary>
		/// After deleting, each entry is recorded as removed unless it was created this session,
		/// and its name is rechecked so a survivor left with a unique name loses its flag.
		/// </summary>
		private void DeleteCategoryExecuted(object sender, ExecutedRoutedEventArgs e)

		{
			List<Category> selectedCats = new List<Category>();
			foreach (var o in listbox_Category.SelectedItems)
			{
				selectedCats.Add(o as Category);
			}
			DeleteCat(selectedCats);
			DialogEdited = true;
			foreach (var cat1 in selectedCats)
			{
				if (_addedCategoryList.Contains(cat1)) _addedCategoryList.Remove(cat1);
				else _removedCategoryList.Add(cat1);
				CheckDuplicates(cat1.Name);
			}
		}

		/// <summary>
		/// CanExecute stays false while no category is current.
		/// </summary>
		private void DeleteCategoryCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			switch (CurrentCategory)
			{
				case null:
					break;
				default:
					if (CategorySource.Count() > 0)
					{
						e.CanExecute = true;
					}
					break;
			}
		}

		/// <summary>
		/// Bottom-most entries move first, so a selected entry never swaps with a selected
		/// neighbour that has not moved yet. With positions 1 and 2 selected, 2 goes to 3, then 1
		/// goes to 2, keeping their order.
		/// </summary>
		private void MoveCategoryDownExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			List<Category> selectedCats = new List<Category>();
			foreach (var o in listbox_Category.SelectedItems)
			{
				selectedCats.Add(o as Category);
			}

			foreach (var cat in selectedCats.OrderByDescending(c => c.Position))
			{
				MoveCatDown(cat);
			}
			DialogEdited = true;
		}

		/// <summary>
		/// Enabled only when every selected entry sits above the last position.
		/// </summary>
		private void MoveCategoryDownCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (CategorySource.Count() > 1 && listbox_Category != null)
			{
				List<Category> selectedCats = new List<Category>();
				foreach (var o in listbox_Category.SelectedItems)
				{
					selectedCats.Add(o as Category);
				}
				e.CanExecute = selectedCats.Count() > 0 && selectedCats.All( c => c.Position < CategorySource.Count() - 1);
			}
		}

		/// <summary>
		/// Top-most entries move first, mirroring the move-down order.
		/// </summary>
		private void MoveCategoryUpExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			List<Category> selectedCats = new List<Category>();
			foreach (var o in listbox_Category.SelectedItems)
			{
				selectedCats.Add(o as Category);
			}

			foreach (var cat in selectedCats.OrderBy(c => c.Position))
			{
				MoveCatUp(cat);
			}
			DialogEdited = true;
		}

		private void MoveCategoryUpCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (CategorySource.Count() > 1 && listbox_Category != null)
			{
				List<Category> selectedCats = new List<Category>();
				foreach (var o in listbox_Category.SelectedItems)
				{
					selectedCats.Add(o as Category);
				}
				e.CanExecute = selectedCats.Count() > 0 && selectedCats.All(c => c.Position > 0);
			}
		}

		/// <summary>
		/// Rechecks all names when editing leaves a box, so the flags match what was typed.
		/// </summary>
		private void txtboxCategoryName_LostFocus(object sender, RoutedEventArgs e)
		{
			CheckDuplicates();
		}

		/// <summary>
		/// Only text changed while the box has keyboard focus counts as an edit.
		/// </summary>
		private void txtboxCategoryName_TextChanged(object sender, TextChangedEventArgs e)
		{
			if ((sender as TextBox).IsKeyboardFocusWithin) DialogEdited = true;
		}
		#endregion
	}
}
