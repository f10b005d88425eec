/*
 * Credits window. On creation it counts how many numbered keys %CREDITS_1%, %CREDITS_2%, and so on
 * the locale resolves, fills a one-column slide area with one line per key, and registers a
 * repeating linear tween that scrolls the content until the window is destroyed.
 */
using ni.leveleditor;
using ni.core;
using ni.game;
using ni.utils.math;
using UnityEngine;
using ni.game.based;
using ni.game.based.ui;
using ni.app.tutorial;
using ni.ee;
using ni.ee.components;
using ni.ee.systems;
using ni.debug;
using ni.game.modules.visualizer;
using ni.communications.server;
using ni.utils.str;
using ni.tween;
using ni.events;



namespace ni.ui {
	public class AuthorsWindow : UIWindowBase {

		private NISlideArea mySlider;
		private uint myItemsCount;


		protected override void onCreated() {
			base.onCreated();
			
			mySlider = getChildByName<NISlideArea>("NISlideArea");
			myItemsCount = getItemsCount();
			setup();
		}

		public void setBackButtonAction(string action) {
			getChildByName<NIButtonMesh>("BackButton").BUTTON_ACTION = action;
		}

		private uint getItemsCount() {
			uint index = 0;
			while (true) {
				// A key counts as missing when the locale hands it back unchanged. If only
				// CREDITS_1 to CREDITS_3 resolve, the loop stops at index 3 and returns 3; if
				// CREDITS_1 is missing, it returns 0.
				if (Core.locale.get(Str.create("%CREDITS_" + (index + 1) + "%")) == "%CREDITS_" + (index + 1) + "%") {
					break;
				}
				index++;
			}
			return index;
		}

		private void setup() {
			IGridLayout layout = mySlider.getContentContainer();
			layout.setGridItemTemplate("Data/Windows/AuthorsBoxLine");
			layout.setParameters(1, 0, .1f, .1f);
			layout.setup(myItemsCount, delegate (int id, IWindowControl item) {
				item.getBaseObject().setText("lineText", "%CREDITS_" + (id + 1) + "%", string.Empty);
			});
			// Scroll time grows with the line count at 1.2 s per line, so 10 lines scroll over 12
			// s before repeating.
			ITween tween1 = TweenEngine.addTween(new TweenChain(new Tween(myItemsCount * 1.2f, 0, 1, tween.ease.EaseLinear.easeNone, delegate (object value) {
				if (mySlider != null && mySlider.isAlive()) {
					mySlider.setContentPosition((float)value);
				}
			}, false), false).repeatable(true));
			addDestroyHandler(new HookHandler(delegate {
				tween1.destroy();
			}));
		}
	}
}
