/*
 * An on/off state stored as a short: On is 1 and Off is 0.
 */
namespace Toggles
{
    public enum ToggleState : short
    {
        On = 1,
        Off = 0
    }
}
