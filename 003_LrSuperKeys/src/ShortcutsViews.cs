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
	/// Keeps the shortcut store saved.
	/// </summary>
	public class StoreData
	{
		public static StoreData Instance = new StoreData();

		public void SetTimer()
		{
		}
	}
}
