using ni.game.based;
using ni.serialization;

namespace ni.ui
{
	/// <summary>
	/// Sprite-based container, the twin of NIContainerMesh: it registers for updates on creation and
	/// keeps the size read from the window size keys.
	/// </summary>
	public class NIContainer : SpriteObject
	{
		public float myColliderWidth = 1;
		public float myColliderHeight = 1;

		public NIContainer()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			registerForUpdates();
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			base._unSerializeImpl(serializer, false);
			// The window size wins; the older collider keys are the fallback, then 1.
			myColliderWidth = serializer.getFloat("myWindowWidth", serializer.getFloat("myColliderWidth", 1));
			myColliderHeight = serializer.getFloat("myWindowHeight", serializer.getFloat("myColliderHeight", 1));
			if (callOnCreate)
			{
				onCreated();
			}
		}
	}
}
