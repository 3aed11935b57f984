/*
 * An on/off state where On is 1 and Off is 0.
 */
namespace Power
{
    public enum PowerState
    {
        On = 1,
        Off = 0
    }
}
