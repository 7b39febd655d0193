// Stand-in for the Facebook SDK: initialising succeeds at once and app activations are only logged.
using System;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			onInitComplete();
		}

		public static void ActivateApp() => UnityEngine.Debug.Log("FB: app activated");
	}
}
