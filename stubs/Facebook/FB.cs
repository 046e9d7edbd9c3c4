// Stands in for the Facebook SDK's FB class: one local user signed in without a password, app events
// printed, and a local Graph API for "/me", "/me/scores" and "/{AppId}/scores".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string USER_ID = "10000";
        private static int? postedScore;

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
        /// Signs in the local user; the result holds "user_id".
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            IsLoggedIn = true;
            if (callback != null)
            {
                callback(new Result(new Dictionary<string, object> { { "user_id", USER_ID } }));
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
            if (!IsLoggedIn)
            {
                return Error("An active access token must be used to query " + path);
            }
            if (path == "/me" && method == HttpMethod.GET)
            {
                return new Result(User());
            }
            if (path == "/me/scores" && method == HttpMethod.POST && form.ContainsKey("score"))
            {
                postedScore = int.Parse(form["score"]);
                return new Result(new Dictionary<string, object> { { "success", true } });
            }
            if (path == "/" + AppId + "/scores" && method == HttpMethod.GET)
            {
                List<object> data = new List<object>();
                if (postedScore.HasValue)
                {
                    data.Add(new Dictionary<string, object> { { "user", User() }, { "score", postedScore.Value } });
                }
                return new Result(new Dictionary<string, object> { { "data", data } });
            }
            return Error("Unsupported " + method + " request " + path);
        }

        private static Dictionary<string, object> User()
        {
            return new Dictionary<string, object> { { "id", USER_ID }, { "name", Environment.UserName } };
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
