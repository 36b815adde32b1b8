/*
 * Which of two buttons closed a window, as IWindowResponse receives it.
 */
namespace TeltaNix.Window
{
    public enum ResponseCode
    {
        YES,
        NO
    }
}
