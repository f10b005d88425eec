using System.Collections.Generic;
using ni.@async;
using ni.algo.collection;
using ni.game.based.text;
using ni.utils.str;

namespace ni.game.based.ui
{
	/// <summary>
	/// Drop-down list. The "DropdownButton" child opens and closes the list, and the "DropdownText"
	/// child shows the selected item. The rows are the NIButton children "ItemButton0",
	/// "ItemButton1"... found on creation; row i shows item i in its "Text" child, so the list shows
	/// at most as many items as it has rows. Clicking a row selects its item, closes the list and
	/// calls the select delegate; a selection made from code does not call it.
	/// </summary>
	public class NIDropDownList : DisplayObject
	{
		public delegate void OnSetupItemButtonDelegate(int index, NIButton btn);

		protected List<NIButton> myDropdownListButtons = new List<NIButton>();

		private List<Str> myItems = new List<Str>();
		private int mySelectedItemIndex = -1;
		private bool myIsOpened;
		private TextObject myDropdownText;
		private VoidDelegate myOnSelectItemDelegate;
		private OnSetupItemButtonDelegate myOnSetupItemButtonDelegate;

		public NIDropDownList()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			myDropdownText = getChildByName<TextObject>("DropdownText");
			NIButton dropdownButton = getChildByName<NIButton>("DropdownButton");
			if (dropdownButton != null)
			{
				dropdownButton.addListener((btn) =>
				{
					setOpened(!myIsOpened);
				});
			}

			myDropdownListButtons.Clear();
			for (int i = 0; ; i++)
			{
				NIButton itemButton = getChildByName<NIButton>("ItemButton" + i);
				if (itemButton == null)
				{
					break;
				}

				// Copied so each listener keeps its own row.
				int row = i;
				itemButton.addListener((btn) =>
				{
					onItemClicked(row);
				});
				myDropdownListButtons.Add(itemButton);
			}

			setOpened(false);
		}

		public void initialize(IEnumerable<string> items)
		{
			List<Str> list = new List<Str>();
			foreach (string item in items)
			{
				list.Add(Str.create(item));
			}
			setItems(list);
		}

		public void initialize(IEnumerable<Str> items)
		{
			setItems(new List<Str>(items));
		}

		public void initialize(AutoArray<Str> items)
		{
			List<Str> list = new List<Str>();
			for (int i = 0; i < items.size(); i++)
			{
				list.Add(items[i]);
			}
			setItems(list);
		}

		/// <summary>
		/// The first item becomes the selection, or none when the list is empty. Each row that shows
		/// an item is handed to the setup delegate.
		/// </summary>
		private void setItems(List<Str> items)
		{
			myItems = items;
			mySelectedItemIndex = -1;
			setDropdownText(string.Empty);
			setSelectedItemIndex(0);

			for (int i = 0; i < myDropdownListButtons.Count && i < myItems.Count; i++)
			{
				NIButton itemButton = myDropdownListButtons[i];
				TextObject text = itemButton.getChildByName<TextObject>("Text");
				if (text != null)
				{
					text.setTextAsIs(myItems[i].String);
				}
				if (myOnSetupItemButtonDelegate != null)
				{
					myOnSetupItemButtonDelegate(i, itemButton);
				}
			}

			setOpened(myIsOpened);
		}

		public int getSelectedItemIndex()
		{
			return mySelectedItemIndex;
		}

		/// <summary>
		/// Null when nothing is selected.
		/// </summary>
		public Str getSelectedItem()
		{
			return mySelectedItemIndex >= 0 ? myItems[mySelectedItemIndex] : null;
		}

		public Str getItem(int index)
		{
			return myItems[index];
		}

		/// <summary>
		/// An item that is not in the list leaves the selection unchanged.
		/// </summary>
		public void setSelectedItem(Str item)
		{
			setSelectedItemIndex(myItems.IndexOf(item));
		}

		/// <summary>
		/// An index outside the list leaves the selection unchanged.
		/// </summary>
		public void setSelectedItemIndex(int index)
		{
			if (index >= 0 && index < myItems.Count)
			{
				mySelectedItemIndex = index;
				setDropdownText(myItems[index].String);
			}
		}

		public void setDropdownText(string text)
		{
			if (myDropdownText != null)
			{
				myDropdownText.setTextAsIs(text);
			}
		}

		public void setOnSelectItemDelegate(VoidDelegate onSelectItemDelegate)
		{
			myOnSelectItemDelegate = onSelectItemDelegate;
		}

		public void setOnSetupItemButtonDelegate(OnSetupItemButtonDelegate onSetupItemButtonDelegate)
		{
			myOnSetupItemButtonDelegate = onSetupItemButtonDelegate;
		}

		private void onItemClicked(int row)
		{
			if (row >= myItems.Count)
			{
				return;
			}

			setSelectedItemIndex(row);
			setOpened(false);
			if (myOnSelectItemDelegate != null)
			{
				myOnSelectItemDelegate();
			}
		}

		/// <summary>
		/// An open list shows the rows that hold an item; a closed list shows none.
		/// </summary>
		private void setOpened(bool isOpened)
		{
			myIsOpened = isOpened;
			for (int i = 0; i < myDropdownListButtons.Count; i++)
			{
				myDropdownListButtons[i].setActive(isOpened && i < myItems.Count);
			}
		}
	}
}
