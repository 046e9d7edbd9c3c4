// Stands in for the Facebook SDK's callback types (delegates, HttpMethod, the result interfaces).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Only GET and POST; the SDK's HttpMethod also has DELETE.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST
    }

    /// <summary>
    /// Has no Cancelled property, unlike the SDK's IResult.
    /// </summary>
    public interface IResult
    {
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
        /// <summary>
        /// Null on success.
        /// </summary>
        string Error { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    internal class Result : IGraphResult, ILoginResult
    {
        public Result(Dictionary<string, object> values, string error = null)
        {
            ResultDictionary = values;
            RawResult = JsonConvert.SerializeObject(values);
            Error = error;
        }

        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string Error { get; private set; }
    }
}
