// Stand-in for the macOS bindings (CoreAnimation): plain, no renderer; a layer keeps what is set.
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public class CALayer : NSObject
	{
		public CALayer() { }
		public virtual CGColor BackgroundColor { get; set; }
		public virtual CGColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; }
		public virtual nfloat CornerRadius { get; set; }
		public virtual float Opacity { get; set; } = 1;
		public virtual bool MasksToBounds { get; set; }
		public virtual CGRect Frame { get; set; }
	}
}
