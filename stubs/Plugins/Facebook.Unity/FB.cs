// Stand-in for the Facebook SDK (sign-in/social service): no Facebook here, so every share fails at once.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface IShareResult : IResult
    {
    }

    public static class FB
    {
        const string NotAvailable = "Sharing is not available here.";

        /// <summary>Calls back at once.</summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Fail(callback);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Fail(callback);
        }

        static void Fail(FacebookDelegate<IShareResult> callback)
        {
            if (callback != null)
            {
                callback(new ShareResult());
            }
        }

        /// <summary>
        /// Every share result carries the same fixed error text, and RawResult wraps it as a small
        /// JSON object, unlike the SDK, which reports the dialog's real outcome.
        /// </summary>
        class ShareResult : IShareResult
        {
            public string Error { get { return NotAvailable; } }
            public string RawResult { get { return "{\"error\":\"" + NotAvailable + "\"}"; } }
        }
    }
}
