/*
 * Modifier kinds an action's shortcut can carry: None is 0, and the rest are numbered 1 to 5.
 */
namespace LrSuperKeys
{
    public enum ModifierKeyTypes
    {
        None = 0,
        ActionKey = 1,
        Option = 2,
        Control = 3,
        Command = 4,
        Shift = 5,
    }
}
