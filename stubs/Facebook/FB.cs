// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in and the Graph API are answered
// here, as no Facebook server is reachable. Not the maker's code.
// One stand-in user logs in; the Graph API answers "/me/friends", the only query the game makes, with
// FriendIds (when "user_friends" was asked for); log-outs and app events are not sent.
// Answers come a frame later, as the SDK's come back from the Facebook app or the network.
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }

        // The answer's JSON text, and its dictionary parsed from that text as the SDK does.
        public Result(Dictionary<string, object> answer, string error = null)
        {
            Error = error;
            RawResult = Json.Serialize(answer);
            ResultDictionary = (IDictionary<string, object>)Json.Deserialize(RawResult);
        }

        public static Result Failed(string message)
        {
            return new Result(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message } } } }, message);
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
        public string UserId { get; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public static class FB
    {
        // The stand-in user that logs in, and the Facebook ids of their friends: settings of the
        // host or a test.
        public static string UserId = "100000000000001";
        public static List<string> FriendIds = new List<string>();

        const string TokenString = "StandInAccessToken1";
        static bool friendsGranted;

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Host.NextFrame(() => onInitComplete());
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            bool friends = permissions.Contains("user_friends");
            Host.NextFrame(() =>
            {
                friendsGranted = friends;
                AccessToken.CurrentAccessToken = new AccessToken(TokenString, UserId);
                callback(new Result(new Dictionary<string, object> { { "access_token", TokenString }, { "user_id", UserId } }));
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            Result result;
            if (!IsLoggedIn)
            {
                result = Result.Failed("An active access token must be used to query information about the current user.");
            }
            else
            {
                List<string> ids = friendsGranted ? FriendIds : new List<string>();
                result = new Result(new Dictionary<string, object> { { "data", ids.Select(id => new Dictionary<string, object> { { "id", id } }).ToList() } });
            }
            Host.NextFrame(() => callback(result));
        }

        public static void ActivateApp()
        {
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
        }
    }

    public static class Utilities
    {
        public static string ToJson(this IDictionary<string, object> dictionary)
        {
            return Json.Serialize(dictionary);
        }
    }
}
