namespace ni.serialization
{
	/// <summary>
	/// An object that writes itself into a JsonSerializer and reads itself back from one.
	/// </summary>
	public interface ISerializable
	{
		void serialize(JsonSerializer serializer);

		void unSerialize(JsonSerializer serializer);
	}
}
