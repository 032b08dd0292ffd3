using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
	/// <summary>
	/// One row of the speed-keys panel: a label for a key setting, or a checkbox.
	/// </summary>
	public class SpeedKeysUIRow
	{
		readonly string identifier;
		readonly string title;
		public string Setting;

		public NSControl View { get; private set; }

		public SpeedKeysUIRow(string identifier, string title, string setting)
		{
			this.identifier = identifier;
			this.title = title;
			Setting = setting;
			View = new NSTextField { StringValue = title, Identifier = identifier, Editable = false, Bezeled = false, DrawsBackground = false };
		}

		/// <summary>
		/// Makes the row a checkbox of the given size, ticked or not.
		/// </summary>
		public void BuildCheckboxView(bool isChecked, int dimension)
		{
			var checkBox = new NSButton { Title = title, Identifier = identifier };
			checkBox.SetButtonType(NSButtonType.Switch);
			checkBox.State = isChecked ? NSCellStateValue.On : NSCellStateValue.Off;
			checkBox.SetFrameSize(new CGSize(dimension, dimension));
			View = checkBox;
		}

		/// <summary>
		/// Edit (to the values page) leaves the row disabled.
		/// </summary>
		public void CheckBoxEnableSpeedKeyRow()
		{
			View.Enabled = false;
		}
	}
}
