/*
 * Holds one room's fields as plain public values, with no behavior.
 */
namespace Game.Model
{
    public class RoomModel
    {
        public int pos;
        public string name;
        public int state;
        public int map;
        public int size;
        public int curSize;
    }
}
