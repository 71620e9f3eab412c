using System.Collections.ObjectModel;

namespace ZenveRix.LightingModel
{
	// A group of the analytical model in the tree of the Properties pane: a group and its subgroups.
	// No WPF types here: the code that reads these items also runs where WPF does not.
	public class GroupTreeViewItem
	{
		/// <summary>
		/// The tree template binds Name, IsChecked and Children by name, so renaming them breaks
		/// the binding silently.
		/// </summary>
		public string Name { get; set; }

		public bool IsChecked { get; set; }

		public ObservableCollection<GroupTreeViewItem> Children { get; } = new ObservableCollection<GroupTreeViewItem>();
	}

	// A group of the analytical model in the list of the Properties pane.
	public class GroupListViewItem
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public bool IsChecked { get; set; }
	}
}
