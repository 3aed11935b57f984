/*
 * Anything that exposes a display name.
 */
namespace Naming
{
    public interface INamed
    {
        string DisplayName { get; }
    }
}
