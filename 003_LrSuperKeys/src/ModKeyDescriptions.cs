/*
 * Supplies the Unicode symbols used to label the Mac modifier keys and the action key, each
 * exposed through a read-only static property.
 */
namespace LrSuperKeys
{
    public static class ModKeyDescriptions
    {
        // Modifier keys defined as unicode characters
        static readonly string _SHIFT = "\u21e7";
        static readonly string _CONTROL = "\u2303";
        static readonly string _OPTION = "\u2325";
        static readonly string _CMD = "\u2318";
        static readonly string _ACTIONKEY = "\u2191";

        public static string SHIFT
        {
            get { return _SHIFT; }
        }

        public static string CONTROL
        {
            get { return _CONTROL; }
        }

        public static string OPTION
        {
            get { return _OPTION; }
        }

        public static string CMD
        {
            get { return _CMD; }
        }

        public static string ACTIONKEY
        {
            get { return _ACTIONKEY; }
        }
    }
}
