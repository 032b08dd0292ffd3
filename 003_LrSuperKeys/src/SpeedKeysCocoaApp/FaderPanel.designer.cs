using Foundation;
using System.CodeDom.Compiler;

namespace SpeedKeysCocoaApp
{
	internal class FaderPanel
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
