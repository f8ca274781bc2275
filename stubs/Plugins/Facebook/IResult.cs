// Stand-in for the Facebook SDK for Unity: what a call answers.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }

        string RawResult { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    /// <summary>
    /// Unlike the Facebook SDK's ILoginResult, this one has no AccessToken.
    /// </summary>
    public interface ILoginResult : IResult
    {
    }
}
