// Stand-in for the macOS bindings (CoreWlan, ApplicationServices): plain; the sources only name these namespaces, so each holds nothing usable.
namespace CoreWlan { internal static class Namespace { } }
namespace ApplicationServices { internal static class Namespace { } }
