/*
 * Three numbered modes, First to Third, valued 0 to 2.
 */
namespace Modes
{
    public enum Mode
    {
        First = 0,
        Second = 1,
        Third = 2
    }
}
