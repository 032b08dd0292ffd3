/*
 * Stack orientation choices: Horizontal is 0 and Vertical is 1.
 */
namespace LrSuperKeys
{
    public enum StackViewFlowDirection
    {
        Horizontal = 0,
        Vertical = 1,
    }
}
