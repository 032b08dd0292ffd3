/*
 * Text alignment choices, numbered Left 0, Center 1, Right 2, which is not the order they are
 * declared in.
 */
namespace LrSuperKeys
{
    public enum Alignement
    {
        Left = 0,
        Right = 2,
        Center = 1,
    }
}
