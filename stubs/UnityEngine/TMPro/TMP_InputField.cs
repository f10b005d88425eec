// Stand-in for TextMeshPro's input field: it keeps its text and shows it in its text component; it takes
// the focus when selected or clicked while active and enabled (OnPointerClick, or the left mouse button going down inside its screen
// rectangle) and gives it up at a click outside, at Return or when disabled. Taking the focus selects the whole text, which
// the first typed character replaces (Unity's onFocusSelectAll). While focused, each frame's typed characters
// (Input.inputString, "\b" removing the last one) change the text, up to characterLimit (0: no limit).
// onValueChanged is raised at every change of the text, onEndEdit when the focus is given up.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable, ISelectHandler
	{
		private string myText = "";
		private bool myFocused;
		private bool mySelectedAll;

		public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
		public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
		public int characterLimit { get; set; }
		public TMP_Text textComponent { get; set; }
		public RectTransform textViewport { get; set; }
		public TMP_FontAsset fontAsset { get; set; }
		public float pointSize { get; set; }

		public string text
		{
			get { return myText; }
			set
			{
				string newText = value ?? "";
				if (characterLimit > 0 && newText.Length > characterLimit)
				{
					newText = newText.Substring(0, characterLimit);
				}
				if (newText == myText)
				{
					return;
				}
				myText = newText;
				if (textComponent != null)
				{
					textComponent.text = myText;
				}
				onValueChanged.Invoke(myText);
			}
		}

		public bool isFocused
		{
			get { return myFocused; }
		}

		/// <summary>Takes the focus; a field that is not active and enabled takes none, as Unity's.</summary>
		public void OnSelect(BaseEventData eventData)
		{
			focus();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			focus();
		}

		private void focus()
		{
			mySelectedAll = !myFocused && isActiveAndEnabled;
			myFocused = isActiveAndEnabled;
		}

		private void endEdit()
		{
			myFocused = false;
			onEndEdit.Invoke(myText);
		}

		/// <summary>A focused field that is disabled gives up the focus, as Unity's does.</summary>
		private void OnDisable()
		{
			if (myFocused)
			{
				endEdit();
			}
		}

		private void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				bool inside = screenRect().Contains(Input.mousePosition);
				if (inside)
				{
					focus();
				}
				else if (myFocused)
				{
					endEdit();
				}
			}
			if (!myFocused)
			{
				return;
			}
			foreach (char c in Input.inputString)
			{
				if (c == '\n' || c == '\r')
				{
					endEdit();
					return;
				}
				string kept = mySelectedAll ? "" : myText;
				mySelectedAll = false;
				text = c == '\b' ? (kept.Length > 0 ? kept.Substring(0, kept.Length - 1) : kept) : kept + c;
			}
		}

		/// <summary>Its rectangle in screen pixels, as laid out on an overlay canvas.</summary>
		private Rect screenRect()
		{
			RectTransform rect = (RectTransform)transform;
			Vector3 position = rect.position;
			return new Rect(position.x - rect.pivot.x * rect.sizeDelta.x, position.y - rect.pivot.y * rect.sizeDelta.y, rect.sizeDelta.x, rect.sizeDelta.y);
		}
	}
}
