/*
 * Fixes platform information at build time: a platform name string, the matching PlatformType
 * value, and GetAppStoreURL, which returns the same hard-coded store address on every call.
 */
using UnityEngine;


public static class PlatformVerifier
{
    public enum PlatformType
    {
        Unknown,
        iOS,
        GooglePlay,
        Amazon,
        WindowsStore,
        Steam,
        MacAppStore
    }


    public static string GetAppStoreURL()
    {
        string storeAppStoreURL = string.Empty;
        storeAppStoreURL = "https://steamcommunity.com/sharedfiles/filedetails/?id=796870875";
        return storeAppStoreURL;
    }

    public const string Platform = "Steam";

    public const PlatformVerifier.PlatformType CurrentPlatformType = PlatformVerifier.PlatformType.Steam;
}
