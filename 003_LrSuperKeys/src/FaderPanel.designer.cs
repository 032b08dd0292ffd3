using Foundation;
using System.CodeDom.Compiler;

namespace LrSuperKeys
{
	partial class FaderPanel
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
