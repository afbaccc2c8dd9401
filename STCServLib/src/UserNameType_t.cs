/*
 * Four name kinds with implicit values 0 to 3.
 */
namespace STCServLib
{
    public enum UserNameType_t
    {
        UserFullName,
        UserNickName,
        UserPriorName,
        UserMachineName
    }
}
