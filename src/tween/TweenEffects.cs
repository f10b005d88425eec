using UnityEngine;
using ni.utils.math;
#if NITWEEN_DEBUG
using ni.debug;
#endif


namespace ni.tween {
	
	public static class TweenEffects {
		
		public static ITween showPopupScaleTween(GameObject gameObject, bool useGameplayTime, float duration = 0.5f) {
			GameObject go = gameObject;
			float scaleX0 = gameObject.transform.localScale.x;
			float scaleY0 = gameObject.transform.localScale.y;
			ITween tween1 = new Tween(duration, 0.6f, 1.06f, ease.EaseExponential.easeOut, delegate(object value) {
				if (go != null) {
					float val = (float) value;
					go.transform.localScale = new Vector3(scaleX0 * val, scaleY0 * val, 1);
				}
			}, useGameplayTime);
			ITween tween2 = new Tween(0.1f, 1.06f, 1, ease.EaseLinear.easeNone, delegate(object value) {
				if (go != null) {
					float val = (float) value;
					go.transform.localScale = new Vector3(scaleX0 * val, scaleY0 * val, 1);
				}
			}, useGameplayTime);
			return new TweenChain(new ITween[] {tween1, tween2}, useGameplayTime);
		}
		
		public static ITween showPopupJumpTween(GameObject gameObject, bool useGameplayTime, float duration = 0.5f) {
			GameObject go = gameObject;
			float y0 = go.transform.localPosition.y;
			ITween tween = new Tween(duration, -.3f, 0, null, delegate(object value) {
				if (go != null) {
					float val = (float) value;
					go.transform.localPosition = new Vector3(go.transform.localPosition.x, NIMathUtils.roundXdigits(y0 + val, 2), go.transform.localPosition.z);
				}
			}, useGameplayTime);
			return new TweenChain(tween, useGameplayTime);
		}
		
		public static ITween resourceProducedEffect(GameObject gameObject, bool useGameplayTime) {
			GameObject go = gameObject;
			float scaleX0 = gameObject.transform.localScale.x;
			float scaleY0 = gameObject.transform.localScale.y;
			ITween tween1 = new Tween(0.5f, 0.6f, 1.2f, ease.EaseExponential.easeOut, delegate (object value) {
				if (go != null) {
					float val = (float)value;
					go.transform.localScale = new Vector3(scaleX0 * val, scaleY0 * val, 1);
				}
			}, useGameplayTime);
			ITween tween2 = new Tween(0.1f, 1.2f, 1, ease.EaseLinear.easeNone, delegate (object value) {
				if (go != null) {
					float val = (float)value;
					go.transform.localScale = new Vector3(scaleX0 * val, scaleY0 * val, 1);
				}
			}, useGameplayTime);
			return new TweenChain(new ITween[] { tween1, tween2 }, useGameplayTime);
		}
		
		public static ITween zoomEffect(GameObject gameObject, bool useGameplayTime) {
			GameObject go = gameObject;
			float scaleX0 = gameObject.transform.localScale.x;
			float scaleY0 = gameObject.transform.localScale.y;
			ITween tween1 = new Tween(0.5f, 0.01f, 1f, ease.EaseExponential.easeOut, delegate (object value) {
				if (go != null) {
					float val = (float)value;
					go.transform.localScale = new Vector3(scaleX0 * val, scaleY0 * val, 1);
				}
			}, useGameplayTime);
			return new TweenChain(new ITween[] { tween1 }, useGameplayTime);
		}
		
		public static Tween moveEffect(GameObject gameObject, Vector3 destination, bool useGameplayTime = false, float timeInSeconds = 0.5f) {
			GameObject go = gameObject;
			float x0 = gameObject.transform.position.x;
			float y0 = gameObject.transform.position.y;
			float z0 = gameObject.transform.position.z;
			
			return new Tween(timeInSeconds, 0, 1, ease.EaseExponential.easeOut, delegate(object value) {
				if (go != null) {
					float val = (float) value;
					go.transform.position = new Vector3(
						NIMathUtils.roundXdigits(x0 + (destination.x - x0) * val, 2),
						NIMathUtils.roundXdigits(y0 + (destination.y - y0) * val, 2),
						z0 + (destination.z - z0) * val);
				}
			}, useGameplayTime);
		}
		
		public static ITween moveEffectXY(GameObject gameObject, Vector2 start, Vector2 destination, bool useGameplayTime = false, float timeInSeconds = .5f, TweenEaseFunc tweenFunc = null) {
			if (tweenFunc == null) {
				tweenFunc = ease.EaseLinear.easeNone;
			}
			GameObject go = gameObject;
			return new Tween(timeInSeconds, 0, 1, tweenFunc, delegate(object value) {
				if (go != null) {
					float val = (float) value;
					go.transform.position = new Vector3(
						NIMathUtils.roundXdigits(start.x + (destination.x - start.x) * val, 2),
						NIMathUtils.roundXdigits(start.y + (destination.y - start.y) * val, 2),
						gameObject.transform.position.z);
				}
			}, useGameplayTime);
		}
		
		public static ITween alphaEffect(ni.animation.mesh.MeshAnimator meshAnimator, bool useGameplayTime, float startAlpha, float finishAlpha, float duration = .5f, TweenEaseFunc tweenFunc = null) {
			if (tweenFunc == null) {
				tweenFunc = ease.EaseLinear.easeNone;
			}
			return new Tween(duration, startAlpha, finishAlpha, tweenFunc, delegate(object value) {
				float val = (float)value;
				if (meshAnimator != null) {
					Vector4 hsla = meshAnimator.getHSLA();
					meshAnimator.setHSLA(new Vector4(hsla.x, hsla.y, hsla.z, val));
				}
			}, useGameplayTime);
		}
		
		public static ITween lightnessEffect(ni.animation.mesh.MeshAnimator meshAnimator, bool useGameplayTime, float startLightness, float finishLightness, float duration = .5f, TweenEaseFunc tweenFunc = null) {
			if (tweenFunc == null) {
				tweenFunc = ease.EaseLinear.easeNone;
			}
			return new Tween(duration, startLightness, finishLightness, tweenFunc, delegate(object value) {
				float val = (float)value;
				if (meshAnimator != null) {
					Vector4 hsla = meshAnimator.getHSLA();
					meshAnimator.setHSLA(new Vector4(hsla.x, hsla.y, val, hsla.w));
				}
			}, useGameplayTime);
		}
		
		public static ITween hslaShiftEffect(ni.animation.mesh.MeshAnimator meshAnimator, bool useGameplayTime, Vector3 finishHSLA, float startValue, float finishValue,
		                                     float duration = .5f, TweenEaseFunc tweenFunc = null) {
			if (tweenFunc == null) {
				tweenFunc = ease.EaseLinear.easeNone;
			}
			Vector4 originalHSLA = meshAnimator.getHSLA();
			return new Tween(duration, startValue, finishValue, tweenFunc, delegate(object value) {
				float val = (float)value;
				if (meshAnimator != null) {
					meshAnimator.setHSLA(new Vector4(finishHSLA.x * val, finishHSLA.y * val,
				                       finishHSLA.z * val, originalHSLA.w));
				}
			}, useGameplayTime);
		}
		
		public static Tween rotateEffect(GameObject gameObject, float turnsCount = 1, float durationInSeconds = .8f) {
			GameObject go = gameObject;
			Vector3 rotation0 = go.transform.localRotation.eulerAngles;
			return new Tween(durationInSeconds, 0, turnsCount, ease.EaseLinear.easeNone, delegate (object value) {
				if (go != null) {
					float val = (float)value;
					go.transform.localRotation = Quaternion.Euler(rotation0.x, rotation0.y, rotation0.z + val * 360f);
				}
			}, false);
		}
		
		
		public static ITween removeEntityEffect(ni.ee.Entity entity, bool useGameplayTime) {
			ni.ee.components.TransformDataComponent transformComp = entity.getComponent<ni.ee.components.TransformDataComponent>(
				ni.ee.components.TransformDataComponent.index);
			ni.ee.components.MeshAnimatorComponent meshComp = entity.getComponent<ni.ee.components.MeshAnimatorComponent>(
				ni.ee.components.MeshAnimatorComponent.index);
			if (transformComp == null && meshComp == null) {
				return null;
			}
			float scaleX0 = transformComp != null ? transformComp.getScaleX() : 1f;
			float scaleY0 = transformComp != null ? transformComp.getScaleY() : 1f;
			bool tweenAlpha = (meshComp != null) && (meshComp.meshAnimator != null) && (!meshComp.meshAnimator.isHSLAMultipleUsed());
			ITween tween1 = new Tween(0.5f, 0.6f, 1.2f, ease.EaseExponential.easeOut, delegate(object value) {
				float val = (float) value;
				if (transformComp != null) {
					transformComp.setScaleX(scaleX0 * val);
					transformComp.setScaleY(scaleY0 * val);
				}
				if (tweenAlpha) {
					//alpha = 0.05..1
					float alpha = 1f - 0.95f * ((val - 0.6f) / 0.6f);
					Vector4 hsla = meshComp.meshAnimator.getHSLA();
					meshComp.meshAnimator.setHSLA(new Vector4(hsla.x, hsla.y, hsla.z, alpha));
				}
			}, useGameplayTime);
			return new TweenChain(new ITween[] {tween1}, useGameplayTime);
		}
		
		public static ITween createEntityTween(ni.ee.Entity entity, float startValue, float finishValue, bool useAlpha, bool useGameplayTime) {
			ni.ee.components.TransformDataComponent transformComp = entity.getComponent<ni.ee.components.TransformDataComponent>(
				ni.ee.components.TransformDataComponent.index);
			ni.ee.components.MeshAnimatorComponent meshComp = entity.getComponent<ni.ee.components.MeshAnimatorComponent>(
				ni.ee.components.MeshAnimatorComponent.index);
			if (transformComp == null && meshComp == null) {
				return null;
			}
			float scaleX0 = transformComp != null ? transformComp.getScaleX() : 1f;
			float scaleY0 = transformComp != null ? transformComp.getScaleY() : 1f;
			bool tweenAlpha = useAlpha && (meshComp != null) && (meshComp.meshAnimator != null) && (!meshComp.meshAnimator.isHSLAMultipleUsed());
			ITween tween1 = new Tween(0.5f, startValue, finishValue * 1.05f, ease.EaseExponential.easeOut, delegate(object value) {
				float val = (float) value;
				if (transformComp != null) {
					transformComp.setScaleX(scaleX0 * val);
					transformComp.setScaleY(scaleY0 * val);
				}
				if (tweenAlpha) {
					float alpha = 0.95f * ((val - 0.6f) / 0.6f);
					Vector4 hsla = meshComp.meshAnimator.getHSLA();
					meshComp.meshAnimator.setHSLA(new Vector4(hsla.x, hsla.y, hsla.z, alpha));
				}
			}, useGameplayTime);
			ITween tween2 = new Tween(0.1f, finishValue * 1.05f, finishValue, ease.EaseLinear.easeNone, delegate(object value) {
				float val = (float) value;
				if (transformComp != null) {
					transformComp.setScaleX(scaleX0 * val);
					transformComp.setScaleY(scaleY0 * val);
				}
				if (tweenAlpha) {
					float alpha = 0.95f * ((val - 0.6f) / 0.6f);
					Vector4 hsla = meshComp.meshAnimator.getHSLA();
					meshComp.meshAnimator.setHSLA(new Vector4(hsla.x, hsla.y, hsla.z, alpha));
				}
			}, useGameplayTime);
			return new TweenChain(new ITween[] {tween1, tween2}, useGameplayTime);
		}
		
		public static ITween createEntityTween2(ni.ee.Entity entity, bool useGameplayTime) {
			ni.ee.components.TransformDataComponent transformComp = entity.getComponent<ni.ee.components.TransformDataComponent>(
				ni.ee.components.TransformDataComponent.index);
			ni.ee.components.MeshAnimatorComponent meshComp = entity.getComponent<ni.ee.components.MeshAnimatorComponent>(
				ni.ee.components.MeshAnimatorComponent.index);
			if (transformComp == null && meshComp == null) {
				return null;
			}
			float scaleX0 = transformComp != null ? transformComp.getScaleX() : 1f;
			float scaleY0 = transformComp != null ? transformComp.getScaleY() : 1f;
			return new Tween(0.5f, 0.5f, 1f, ease.EaseBounce.easeInOut, delegate(object value) {
				float val = (float) value;
				if (transformComp != null) {
					transformComp.setScaleX(scaleX0 * val);
					transformComp.setScaleY(scaleY0 * val);
				}
			}, useGameplayTime);
		}
	}

}
