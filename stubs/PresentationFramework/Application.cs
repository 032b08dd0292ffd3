// Stand-in for System.Windows.Application from WPF's PresentationFramework: there is no WPF
// application in the host, so Current is null, as in any process that never started one.
namespace System.Windows {
    public class Application {
        public static Application Current {
            get { return null; }
        }
    }
}
