/*
 * Provides a comparer that orders entities by descending y, and a base class for the editor's side
 * window. The base window wires optional header buttons. Three of them switch the main editor
 * window to the properties, globals or layers view and rebuild it. A fourth copies the window's
 * title text to the system clipboard. Dragging moves the window horizontally only, clamped to the
 * camera's visible width, and stores its x position in the editor config. Subclasses fill in
 * setupComponents and clearProperties and use myCurrentComponentY as a vertical layout cursor.
 */
using ni.control.data;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using UnityEngine;
using ni.camera;
using ni.ee;
using ni.ee.components;
using ni.events;
using System.Collections.Generic;

namespace ni.leveleditor
{
	public class YOrderComparer<T>: IComparer<T> where T: Entity
	{
        public int Compare(T x, T y)
        {
			TransformDataComponent xComp = x.getComponent<TransformDataComponent>(TransformDataComponent.index);
			TransformDataComponent yComp = y.getComponent<TransformDataComponent>(TransformDataComponent.index);

			// Sorts by descending y: an entity at y 5 compared with one at y 2 returns -1, so it
			// comes first. Both entities must carry a TransformDataComponent, because its y is
			// read without a null check.
			return xComp.y < yComp.y ? 1 : xComp.y == yComp.y ? 0 : -1;
        }
    }

	public class LevelEditorAdditionalWindow : UIWindowBase
	{
		/// <summary>
		/// Vertical position where the next panel is placed; subclasses reset it and move it down
		/// as they add panels.
		/// </summary>
		protected float myCurrentComponentY;

		protected override void onCreated()
		{
			base.onCreated();

			NIButton myOpenPropertiesButton = getChildByName<NIButton>("PropertiesButton");
			// Each button is optional, so a layout without it simply gets no handler.
			if (myOpenPropertiesButton != null)
			{
				myOpenPropertiesButton.addListener((NIButtonBase btn) =>
				{
					CheatManager.getEditor().levelEditorMainWindow.setAdditionalWindowType(AdditionalWindowType.PROPERTIES);
					CheatManager.getEditor().levelEditorMainWindow.setupAdditionalWindow();
				});
			}

			NIButton myOpenGlobalsButton = getChildByName<NIButton>("GlobalsButton");
			if (myOpenGlobalsButton != null)
			{
				myOpenGlobalsButton.addListener((NIButtonBase btn) =>
				{
					CheatManager.getEditor().levelEditorMainWindow.setAdditionalWindowType(AdditionalWindowType.GLOBALS);
					CheatManager.getEditor().levelEditorMainWindow.setupAdditionalWindow();
				});
			}

			NIButton myOpenLayersButton = getChildByName<NIButton>("LayersButton");
			if (myOpenLayersButton != null)
			{
				myOpenLayersButton.addListener((NIButtonBase btn) =>
				{
					CheatManager.getEditor().levelEditorMainWindow.setAdditionalWindowType(AdditionalWindowType.LAYERS);
					CheatManager.getEditor().levelEditorMainWindow.setupAdditionalWindow();
				});
			}

			NIButton myCopyToClipboardButton = getChildByName<NIButton>("CopyToClipboardButton");
			if (myCopyToClipboardButton != null)
			{
				myCopyToClipboardButton.addListener((NIButtonBase btn) =>
				{
					TextObjectTMP name = getChildByName<TextObjectTMP>("TitleText");
					if (name != null)
					{
						GUIUtility.systemCopyBuffer = name.getText();
					}
				});
			}
		}

		protected override void onDrag(Vector3 delta, Vector3 mouse)
		{
			// Only the world-space x of the mouse is used, so the window slides sideways and keeps
			// its y and z.
			float currentX = Core.mainCamera.ScreenToWorldPoint(mouse).x;

			// Clamps to the camera's top-right and top-left x; e.g. a mouse x of 12 with a right
			// edge at 9 places the window at 9.
			if (currentX > CameraUtils.getRightTopPoint().x)
			{
				currentX = CameraUtils.getRightTopPoint().x;
			}
			else if (currentX < CameraUtils.getLeftTopPoint().x)
			{
				currentX = CameraUtils.getLeftTopPoint().x;
			}

			transform.position = transform.position.SetX(currentX);
			// setFloat autosaves by default, so every drag event rewrites the config file.
			LevelEditorConfig.setFloat("AdditionalWindowPositionX", currentX);
		}

		/// <summary>
		/// Hooks for subclasses; they do nothing here.
		/// </summary>
		public virtual void setupComponents()
		{
		}

        public virtual void clearProperties()
        {
        }
    }
}
