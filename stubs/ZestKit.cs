// Stand-in for the ZestKit tween library: only the cache flags that GameManager sets.
namespace Prime31.ZestKit
{
	public static class ZestKit
	{
		public static bool cacheColorTweens;
		public static bool cacheColor32Tweens;
		public static bool cacheFloatTweens;
	}
}
