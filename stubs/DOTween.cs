// Stand-in for the DOTween tweening library (outside code): DOMove only, run by the engine
// stand-in's frames in game time.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// Moves the transform from where it is to endValue over duration seconds.
		/// </summary>
		public static void DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = target.position;
			float elapsed = 0;
			Engine.tickers.Add(() =>
			{
				if (!target) return false;
				elapsed += Time.deltaTime;
				target.position = duration <= 0 ? endValue : Vector3.Lerp(start, endValue, elapsed / duration);
				return elapsed < duration;
			});
		}
	}
}
