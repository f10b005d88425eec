/*
 * UI window used as a tutorial fog screen. After each base update it pins its transform's z to 10,
 * so it keeps a fixed depth among other objects.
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

namespace ni.game.tutorial {
	public class FogScreen : UIWindowBaseObject {
		public FogScreen ( ) : base () {
		}
		protected override void onUpdateEvent() {
			base.onUpdateEvent();
			transform.SetZ(10);
		}
	}
}
