/*
 * Values are single bits meant to be OR-combined. All is 32767, bits 0 to 14, so it also sets the
 * unnamed bit 128 but not UserDevice, which is 32768.
 */
namespace STCServLib
{
    public enum UpdateFilter_t
    {
        All = 32767,
        userGUID = 1,
        UserName = 2,
        UserFriendlyName = 4,
        UserDescription = 8,
        UserSmallAvatar = 16,
        UserFullAvatar = 32,
        UserGadgets = 64,
        SessionIncludeIdentityIssuer = 256,
        SessionIncludeSecurityCode = 512,
        SessionIncludeBanned = 1024,
        SessionExcludeFriend = 2048,
        ExtendedPropertyByName = 4096,
        SessionIncludeKnown = 8192,
        GadgetIncludeManifest = 16384,
        UserDevice = 32768
    }
}
