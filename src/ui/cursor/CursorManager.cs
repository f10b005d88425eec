using System.Collections.Generic;
using ni.resources;
using ni.utils.str;
using UnityEngine;

namespace ni.ui.cursor
{
	/// <summary>
	/// Holds the cursor textures (Textures/cursors/&lt;name&gt;) and sets the mouse cursor by
	/// index; the reset cursor is the system one.
	/// </summary>
	public class CursorManager
	{
		private const string CURSORS_FOLDER = "Textures/cursors/";

		private List<Texture2D> myCursors = new List<Texture2D>();

		public CursorManager()
		{
		}

		/// <summary>
		/// Replaces the cursors; index i is names[i]. A missing texture is logged and shows the
		/// system cursor.
		/// </summary>
		public void readCursorTextures(string[] names)
		{
			myCursors.Clear();
			foreach (string name in names)
			{
				Resource<Texture2D> resource = Core.resourceManager.getResource<Texture2D>(Str.create(CURSORS_FOLDER + name));
				Texture2D texture = resource == null ? null : resource.resObject;
				if (texture == null)
				{
					log.w("yellow", "CursorManager", "Cursor not found: " + name);
				}
				myCursors.Add(texture);
			}
		}

		/// <summary>
		/// An index with no cursor is logged and leaves the cursor as it is.
		/// </summary>
		public void setCursor(int index)
		{
			if (index < 0 || index >= myCursors.Count)
			{
				log.w("yellow", "CursorManager", "No cursor " + index);
				return;
			}

			Cursor.SetCursor(myCursors[index], Vector2.zero, CursorMode.Auto);
		}

		public void resetCursor()
		{
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		}
	}
}
