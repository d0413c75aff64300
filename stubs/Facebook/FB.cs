// Stands in for the Facebook SDK: initialisation succeeds, sign-in is never granted.
using System.Collections.Generic;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod { GET, POST, DELETE }

    public class FBResult
    {
        public FBResult(string text, string error) { Text = text; Error = error; }
        public string Text { get; private set; }
        public string Error { get; private set; }
    }

    public static class FB
    {
        const string NotGranted = "Facebook sign-in is not available";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return false; } }
        public static string AccessToken { get { return string.Empty; } }

        public static void Init(InitDelegate onInitComplete, string appId, bool cookie, bool logging, bool status,
            bool xfbml, bool frictionlessRequests, HideUnityDelegate onHideUnity, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// Calls back at once with the not-granted error. The SDK's login, by contrast, asks the
        /// user and can succeed.
        /// </summary>
        public static void Login(string scope, FacebookDelegate callback)
        {
            if (callback != null) callback(new FBResult(string.Empty, NotGranted));
        }

        public static void Logout() { }

        /// <summary>
        /// Sends nothing and answers with that error, where the SDK calls the Graph API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
        {
            if (callback != null) callback(new FBResult(string.Empty, NotGranted));
        }

        public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
            string picture, string mediaSource, string actionName, string actionLink, string reference,
            FacebookDelegate callback = null)
        {
            if (callback != null) callback(new FBResult(string.Empty, NotGranted));
        }
    }
}
