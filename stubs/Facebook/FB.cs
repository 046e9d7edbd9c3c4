// Stands in for the Facebook SDK's FB class: one local user signed in without a password, app events
// printed, and a local Graph API for "/me", "/me/friends", "/me/scores" and "/{AppId}/scores" answered
// from facebook.json under persistentDataPath (the local user and the friends listed there, with their
// scores); every user's picture is a blank PNG in that folder. With no network, log-in and calls fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string USER_ID = "10000";

        private class User
        {
            public string id;
            public string name;
            public int? score;
        }

        private class Users
        {
            public User me;
            public List<User> friends = new List<User>();
        }

        public static string AppId
        {
            get { return "100000000000000"; }
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB event " + logEvent + " (" + valueToSum + ") " + Describe(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB purchase " + logPurchase + " " + currency + " " + Describe(parameters));
        }

        /// <summary>
        /// Signs in the local user; the result holds "user_id". With no network it is an error.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Result result = Error("The Internet connection appears to be offline.");
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                IsLoggedIn = true;
                result = new Result(new Dictionary<string, object> { { "user_id", Load().me.id } });
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
        }

        /// <summary>
        /// Answers right away; a "?fields=..." part of the query is ignored.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string path = "/" + query.Split('?')[0].Trim('/');
            Result result = Answer(path, method, formData ?? new Dictionary<string, string>());
            if (callback != null)
            {
                callback(result);
            }
        }

        private static Result Answer(string path, HttpMethod method, IDictionary<string, string> form)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return Error("The Internet connection appears to be offline.");
            }
            if (!IsLoggedIn)
            {
                return Error("An active access token must be used to query " + path);
            }
            Users users = Load();
            if (path == "/me" && method == HttpMethod.GET)
            {
                return new Result(Entry(users.me));
            }
            if (path == "/me/friends" && method == HttpMethod.GET)
            {
                return new Result(new Dictionary<string, object> { { "data", users.friends.Select(Entry).ToList<object>() } });
            }
            if (path == "/me/scores" && method == HttpMethod.POST && form.ContainsKey("score"))
            {
                users.me.score = int.Parse(form["score"]);
                File.WriteAllText(UsersFile, JsonConvert.SerializeObject(users, Formatting.Indented));
                return new Result(new Dictionary<string, object> { { "success", true } });
            }
            if (path == "/" + AppId + "/scores" && method == HttpMethod.GET)
            {
                IEnumerable<User> scored = users.friends.Prepend(users.me).Where(user => user.score.HasValue);
                return new Result(new Dictionary<string, object> { { "data", scored.Select(user => new Dictionary<string, object> { { "user", Entry(user) }, { "score", user.score.Value } }).ToList<object>() } });
            }
            return Error("Unsupported " + method + " request " + path);
        }

        private static string UsersFile
        {
            get { return Path.Combine(Application.persistentDataPath, "facebook.json"); }
        }

        /// <summary>
        /// The users in the file; a missing file, or a file with no local user, gets the local user.
        /// </summary>
        private static Users Load()
        {
            Users users = File.Exists(UsersFile) ? JsonConvert.DeserializeObject<Users>(File.ReadAllText(UsersFile)) : new Users();
            if (users.me == null)
            {
                users.me = new User { id = USER_ID, name = Environment.UserName };
                File.WriteAllText(UsersFile, JsonConvert.SerializeObject(users, Formatting.Indented));
            }
            return users;
        }

        /// <summary>
        /// A user as the Graph API gives one with fields=id,name,picture.
        /// </summary>
        private static Dictionary<string, object> Entry(User user)
        {
            string picture = Path.Combine(Application.persistentDataPath, "facebook-picture.png");
            if (!File.Exists(picture))
            {
                File.WriteAllBytes(picture, new Texture2D(50, 50).EncodeToPNG());
            }
            Dictionary<string, object> data = new Dictionary<string, object> { { "url", new Uri(picture).AbsoluteUri } };
            return new Dictionary<string, object> { { "id", user.id }, { "name", user.name }, { "picture", new Dictionary<string, object> { { "data", data } } } };
        }

        private static Result Error(string message)
        {
            return new Result(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message } } } }, message);
        }

        private static string Describe(Dictionary<string, object> parameters)
        {
            return parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        }
    }
}
