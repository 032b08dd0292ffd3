using AppKit;

namespace LrSuperKeys
{
	/// <summary>
	/// Marks the shortcut rows between first and last as belonging to one package.
	/// </summary>
	public class PackageTextCollection
	{
		public PackageTextCollection(NSStackView stackView, int first, int last)
		{
		}
	}

	/// <summary>
	/// A place in the shortcut list where a new shortcut can go.
	/// </summary>
	public class InsertPointComponent : NSView
	{
		public int Position;

		public InsertPointComponent(int position)
		{
			Position = position;
		}
	}

	/// <summary>
	/// The shortcut store as the page loads it.
	/// </summary>
	public class StoreData
	{
		public static StoreData Instance = new StoreData();

		/// <summary>
		/// Reads the store from its file when the page loads; a file that can't be read leaves
		/// the store as it was (the page's buttons report the error).
		/// </summary>
		public void ReadStore()
		{
			AppActions.ReadActionsFile();
		}
	}
}
