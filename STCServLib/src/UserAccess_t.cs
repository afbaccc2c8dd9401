/*
 * Access values are zero or single bits, so they can be OR-combined, and Other is the empty set.
 */
namespace STCServLib
{
    public enum UserAccess_t
    {
        Other = 0,
        Known = 1,
        Friended = 2,
        Banned = 4
    }
}
