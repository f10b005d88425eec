using ni.serialization;

namespace ni.game.based
{
	/// <summary>
	/// A component that adds a feature (e.g. a camera effect) to the object on the same GameObject.
	/// It is saved in that object's "features" array by its class alone, and loading it only runs
	/// onCreated.
	/// </summary>
	public class FeatureObject : BaseObject
	{
		public override void serialize(JsonSerializer serializer)
		{
			serializer.add("class", GetType().ToString());
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			if (callOnCreate)
			{
				onCreated();
			}
		}
	}
}
