/*
 * Keeps one shared static list of running tweens. Callers register tweens with addTween, and each
 * update call drops the completed ones and advances the rest by the delta time of the clock each
 * tween asks for.
 */
using System.Collections.Generic;
using ni.time;
using ni.debug;

namespace ni.tween {

	public static class TweenEngine {

		private static List<ITween> myTweens = new List<ITween>();


		public static ITween addTween(ITween tween) {
			myTweens.Add(tween);
			return tween;
		}

		public static void removeTween(ITween tween) {
			myTweens.Remove(tween);
		}

		public static int getCount() {
			return myTweens.Count;
		}

		public static void destroyGameplayTweens() {
			for (int i = myTweens.Count - 1; i >= 0; --i) {
				ITween tween = myTweens[i];
				if (tween.isUseGameplayTime()) {
					myTweens.RemoveAt(i);
				}
			}
		}

		public static void update() {
			// Walks backwards so that RemoveAt does not shift entries not yet visited.
			for (int i = myTweens.Count - 1; i >= 0; --i) {
				ITween tween = myTweens[i];
				if (tween.isCompleted()) {
					myTweens.RemoveAt(i);
					continue;
				}
				tween.update(TimeManager.getDeltaTime(tween.isUseGameplayTime()));
			}
		}
		
	}
}
