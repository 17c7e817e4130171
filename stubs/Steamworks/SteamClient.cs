// Stand-in for the Steam client library (Steamworks.SteamClient, SteamFriends): not Steam; a plain local client that starts, names the user and stops.
using System;

namespace Steamworks
{
    public static class SteamClient
    {
        public static bool IsValid { get; private set; }

        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            IsValid = true;
        }

        public static string Name
        {
            get { return Environment.UserName; }
        }

        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
            IsValid = false;
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return SteamClient.Name;
        }
    }
}

namespace Facepunch.Steamworks
{
    // Only here so that `using Facepunch.Steamworks;` names an existing namespace.
    internal static class NamespaceMarker
    {
    }
}
