/*
 * Kinds of speed key. Numbering starts at 1, so a zero value matches no member.
 */
using System.Dynamic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
	public enum SpeedKeyTypes
	{
		ActionSpeedKey = 1,
		SpeedMenuKey,
		SpeedEditKey,
		HSLKeyH,
		HSLKeyS,
		HSLKeyL,
		HSLKeyBW
	}
}
