// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): the selected object, and the
// select and pointer-click messages that input fields act on. EventSystem.current is made on first use
// when the scene holds none, as the scene's own EventSystem object would be there in Unity.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public interface ISelectHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public class EventSystem : UIBehaviour
	{
		private static EventSystem myCurrent;
		private GameObject mySelected;

		public static EventSystem current
		{
			get
			{
				if (myCurrent == null)
				{
					GameObject go = new GameObject("EventSystem");
					DontDestroyOnLoad(go);
					myCurrent = go.AddComponent<EventSystem>();
				}
				return myCurrent;
			}
		}

		/// <summary>Tells the old selection it is deselected and the new one it is selected.</summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selected == mySelected)
			{
				return;
			}
			if (mySelected != null)
			{
				foreach (IDeselectHandler handler in mySelected.GetComponents<IDeselectHandler>())
				{
					handler.OnDeselect(pointer);
				}
			}
			mySelected = selected;
			if (selected != null)
			{
				foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>())
				{
					handler.OnSelect(pointer);
				}
			}
		}
	}
}
