/*
 * Defines five named states: first, interval, closing, closed and opening.
 */
namespace live2d.framework
{
    internal enum EYE_STATE
    {
        STATE_FIRST,
        STATE_INTERVAL,
        STATE_CLOSING,
        STATE_CLOSED,
        STATE_OPENING
    }
}
