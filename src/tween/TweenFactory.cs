/*
 * Builds ready-made appearance animations from Tween and TweenChain. alphaZoomEffect returns a
 * chain that grows a display object from 0.9 of its scale while fading it in. standardPopupJump
 * poses a game object and registers its scale chain and rise tween with TweenEngine itself.
 */
using ni.game;
using ni.game.based;
using ni.@async;
using ni.utils.math;
using UnityEngine;
using ni.debug;

namespace ni.tween {
	public class TweenFactory {
		
		public static ITween alphaZoomEffect(ref DisplayObject displayObject) {
			DisplayObject go = displayObject;
			float scaleX0 = displayObject.transform.localScale.x;
			float scaleY0 = displayObject.transform.localScale.y;
			const float zoom0 = 0.9f;
			const float zoom1 = 1f;
			const float alpha0 = 0f;
			const float alpha1 = 1f;
			ITween tween1 = new Tween(1f, zoom0, zoom1, ease.EaseExponential.easeOut, delegate(object value) {
				if (go != null) {
					float val = (float) value;
					go.transform.localScale = new Vector3(scaleX0 * val, scaleY0 * val, 1);
					// Alpha is remapped from the zoom value: 0.9 gives 0, 0.95 gives 0.5 and 1
					// gives 1.
					float alpha = alpha0 + (alpha1 - alpha0) * (val - zoom0)/(zoom1 - zoom0);
					go.setAlpha(alpha);				}
			}, false);
			return new TweenChain(new ITween[] {tween1}, false);
		}

		public static void standardPopupJump(ref GameObject gameObject, Vector3 position = default(Vector3), VoidDelegate complete = null) {
			GameObject go = gameObject;
			// The starting pose matches the first values of the tweens below (scale 0.6, y offset
			// -0.3), so nothing jumps on the first frame.
			go.transform.localScale = new Vector3(.6f, .6f, .6f);
			go.transform.localPosition = new Vector3(position.x, position.y - .3f, position.z);
			ITween tween1 = new Tween(0.5f, 0.6f, 1.06f, ease.EaseExponential.easeOut, delegate(object value) {
				float val = (float) value;
				if (go != null) {
					go.transform.localScale = new Vector3(val, val, go.transform.localScale.z);
				}
			}, false);
			ITween tween2 = new Tween(0.1f, 1.06f, 1, ease.EaseLinear.easeNone, delegate(object value) {
				float val = (float) value;
				if (go != null) {
					go.transform.localScale = new Vector3(val, val, go.transform.localScale.z);
				}
			}, false);
			ITween tweenChain = TweenEngine.addTween(new TweenChain(new ITween[] {tween1, tween2}, false));
			ITween tween3 = TweenEngine.addTween(new Tween(0.5f, -.3f, 0, null, delegate(object value) {
				if (go != null) {
					float val = (float) value;
					go.transform.localPosition = new Vector3(position.x, position.y + val, position.z);
				}
			}, false));
			// When the scale chain completes, it ends itself and the rise tween and then runs the
			// caller's callback.
			tweenChain.setTweenCompletedDelegate(delegate () {
				tweenChain.destroy();
				tween3.destroy();
				if (complete != null) {
					complete();
				}
			});
		}

	}
}
