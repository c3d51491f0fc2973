// Stand-in for the Facebook SDK (Facebook.Unity). There is no sign-in service here, so nobody is logged in;
// a Graph API request is written to the log and nobody answers it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST }

    public static class FB
    {
        public static bool IsLoggedIn => false;

        public static void API(string query, HttpMethod method, IDictionary<string, string> formData) =>
            Debug.Log("FB.API " + method + " " + query + " " + string.Join("&", formData.Select(p => p.Key + "=" + p.Value)));
    }
}
