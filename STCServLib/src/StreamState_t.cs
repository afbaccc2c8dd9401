/*
 * Stream states with implicit values 0, 1 and 2, in declared order.
 */
namespace STCServLib
{
    public enum StreamState_t
    {
        TransportResumed,
        TransportSuspended,
        CheckApplicationPresent
    }
}
