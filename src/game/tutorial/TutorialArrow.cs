/*
 * Tutorial arrow that shows the tutorialarrow mesh at 60% scale once created. After setup it bobs
 * along its own right direction in a repeating tween chain, which ends when the arrow is
 * destroyed.
 */
using ni.ui;
using ni.ui.ui2d;
using UnityEngine;
using ni.utils;
using ni.preloader;
using ni.ui.base_object;
using ni.algo.collection;
using ni.algo.data;
using ni.animation.mesh;
using ni.Windows;
using ni.algo;
using ni.ui.strings;
using ni.ui.pagination;
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.camera;
using ni.algo.graph;
using ni.utils.str;
using ni.game.based;
using ni.tween;
using ni.tween.ease;
using ni.events;
using ni.game.tutorial.movetutor;

namespace ni.game.tutorial {
	public class TutorialArrow : MeshAnimatorObject {
		private static readonly Str str_tutorialarrow = Str.create("tutorialarrow");
		public TutorialArrow ( ) : base() {
		}
		protected override void onCreated() {
			base.onCreated();
			setMesh(str_tutorialarrow);
			transform.localScale = new Vector3(0.6f, 0.6f, 1);
		}
		/// <summary>
		/// Captures the current local position as the rest point. Each cycle moves out to distance
		/// over 0.5 and back over 0.9, both with exponential ease-out.
		/// </summary>
		public void setup(float distance) {
			Vector3 pos = transform.localPosition;
			TweenChain _tweenChain = new TweenChain(new ITween[] {
				new Tween(0.5f, 0f, distance, EaseExponential.easeOut, value => {
					float x = (float)value;
					transform.localPosition = pos + transform.right * x;
				}),
				new Tween(0.9f, distance, 0, EaseExponential.easeOut, value => {
					float x = (float)value;
					transform.localPosition = pos + transform.right * x;
				}) }, false);
			ITween tween1 = TweenEngine.addTween(_tweenChain.repeatable(true));
			// Destroying the tween here stops the repeating chain from running after the arrow is
			// gone.
			addDestroyHandler(( ) => {
				tween1.destroy();
			});
		}
	}
}
