/*
 * A two-way choice: First is 0 and Second is 1.
 */
namespace Choices
{
    public enum Choice
    {
        First = 0,
        Second = 1
    }
}
