/*
 * Three service states with implicit values: Unavailable 0, UnableToIdentifyUser 1, Available 2.
 */
namespace STCServLib
{
    public enum ServiceState_t
    {
        Unavailable,
        UnableToIdentifyUser,
        Available
    }
}
