/*
 * Loads a window file into a UIWindowBaseObject and checks where the panel, title and icon sit in
 * the Unity transform tree, along with their window geometry. It then saves the window to JSON,
 * loads that into a second window, and compares both trees line by line through describe. A second
 * test changes the icon's animator name and calls applyMesh to swap the animator it shows.
 * Core.locale is set to en before each load, and each test destroys the windows it made.
 */
using System.Collections.Generic;
using System.IO;
using ni;
using ni.game.based;
using ni.game.based.text;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	[Collection("Core")]
	public class ObjectTreeTests
	{
		/// <summary>
		/// One line per object below root: depth, class, name and window geometry.
		/// </summary>
		private static void describe(Transform root, int depth, List<string> lines)
		{
			// The walk is depth-first in child order, so two trees describe alike only if their
			// order, nesting and geometry all match. A child without a BaseObject adds no line,
			// but its own children are still visited one level deeper.
			for (int i = 0; i < root.childCount; i++)
			{
				Transform child = root.GetChild(i);
				BaseObject baseObject = child.GetComponent<BaseObject>();
				if (baseObject != null)
				{
					lines.Add(depth + " " + baseObject.GetType().FullName + " " + child.name + " " + baseObject.getWindowX() + ","
						+ baseObject.getWindowY() + " " + baseObject.getWindowWidth() + "x" + baseObject.getWindowHeight());
				}
				describe(child, depth + 1, lines);
			}
		}

		[Fact]
		public void windowLoadsIntoTheObjectTreeAndSavesToJsonThatLoadsTheSameTree()
		{
			Core.locale.initialize(Str.create("en"));
			UIWindowBaseObject window = new GameObject("ObjectTreeTest").AddComponent<UIWindowBaseObject>();
			window.loadFromFile(Str.create("Data/Windows/objectTreeTest"));

			NIContainerMesh panel = window.getChildByName<NIContainerMesh>("Panel");
			Assert.NotNull(panel);
			// The panel sits under a node named foreground, not directly under the window.
			Assert.Equal("foreground", panel.transform.parent.name);
			Assert.Equal(1.5f, panel.getWindowX());
			Assert.Equal(2f, panel.getWindowY());
			Assert.Equal(4f, panel.getWindowWidth());
			Assert.Equal(3f, panel.getWindowHeight());
			TextObjectTMP title = window.getChildByName<TextObjectTMP>("Title");
			Assert.Same(panel.transform, title.transform.parent);
			Assert.Equal(0.25f, title.getWindowY());
			Assert.Same(panel.transform, window.getChildByName<MeshAnimatorObject>("Icon").transform.parent);

			// The icon's animator holder is rebuilt by the icon, and an object built by code is left
			// out of the file, so neither comes back twice.
			List<string> loaded = new List<string>();
			describe(window.transform, 0, loaded);
			// This object is added after the loaded tree was described, so the comparison passes
			// only if save leaves it out.
			panel.addChild(BaseObject.createObject<DisplayObject>("Runtime", true));

			string path = Path.Combine(Path.GetTempPath(), "objectTreeTest.json");
			window.save(path);
			UIWindowBaseObject reloaded = new GameObject("ObjectTreeTest2").AddComponent<UIWindowBaseObject>();
			// loadFromDirectFile takes a file system path, unlike loadFromFile's resources path.
			reloaded.loadFromDirectFile(Str.create(path));
			File.Delete(path);

			List<string> again = new List<string>();
			describe(reloaded.transform, 0, again);
			Assert.Equal(loaded, again);
			window.destroy();
			reloaded.destroy();
		}

		[Fact]
		public void applyMeshShowsTheAnimatorNamedInTheList()
		{
			Core.locale.initialize(Str.create("en"));
			UIWindowBaseObject window = new GameObject("ApplyMeshTest").AddComponent<UIWindowBaseObject>();
			window.loadFromFile(Str.create("Data/Windows/objectTreeTest"));
			MeshAnimatorObject icon = window.getChildByName<MeshAnimatorObject>("Icon");
			// Setting the field alone does not change the animator; applyMesh reads the name and
			// replaces myMeshAnimator.
			icon.myAnimationObjectName.value = "lamp";
			icon.applyMesh();
			Assert.Equal("lamp", icon.myMeshAnimator.getName().String);
			window.destroy();
		}
	}
}
