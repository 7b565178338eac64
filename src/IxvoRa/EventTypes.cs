/*
 * Groups enums used as event flags; each enum type gets its own broadcaster in GameEvents.
 */
namespace IxvoRa
{
    public class EventTypes
    {
       	public enum eApplicationEvents
        {
            Loading = 1,
        }
        public enum MaterialEvents
        {
            Created,
            Destroyed
        }
        public enum TileEvents{
            Pressed,
            OnDown,
            OnUp,
        }
    }
}
