// Stand-in for the Facebook SDK (Facebook.Unity): Init calls back at once, and a share prints what it
// would have shared instead of reaching Facebook.
using System;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult { }
	public interface IShareResult : IResult { }

	public enum ShareDialogMode { NATIVE, FEED }

	public static class FB
	{
		public static void Init(InitDelegate onInitComplete) { onInitComplete?.Invoke(); }

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			Host.Log("share (" + Mobile.ShareDialogMode + "): " + contentTitle + " | " + contentDescription + " | " + contentURL + " | " + photoURL);
		}

		public static class Mobile
		{
			public static ShareDialogMode ShareDialogMode { get; set; }
		}
	}
}
