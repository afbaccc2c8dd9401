/*
 * Four operations with implicit values 0 to 3, in declared order.
 */
namespace STCServLib
{
    public enum SupportUpdateOperation_t
    {
        AddSupportHighestPreference,
        AddSupportLowestPreference,
        RemoveSupport,
        ClearAllSupport
    }
}
