/*
 * Two actions with implicit values: ChildAdded 0, ChildRemoved 1.
 */
namespace STCServLib
{
    public enum ServiceAction_t
    {
        ChildAdded,
        ChildRemoved
    }
}
