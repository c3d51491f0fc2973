// Stand-ins for two asset-store helpers that the scripts use: the internet-reachability check and
// PlayerPrefsX's typed reads over PlayerPrefs.
using System.Net.NetworkInformation;
using UnityEngine;

public class SkeletonIRVExample
{
    internal static bool? reachable; // set only by a test's own call; otherwise the machine is asked

    // true when a network interface besides loopback is up
    public static bool HasInternet() => reachable ?? NetworkInterface.GetIsNetworkAvailable();
}

namespace GS
{
    public static class PlayerPrefsX
    {
        public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
    }
}
