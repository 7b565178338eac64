/*
 * Three action kinds, send, ask for and turn, as uppercase values.
 */
namespace Facebook.Unity
{
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}
