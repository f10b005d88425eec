/*
 * Holds the entity's serializer, which DotsComponent asks for dots by name.
 */
using ni.serialization;


namespace ni.ee.components
{

public class SerializerComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(SerializerComponent)).getIndex();

    public CommonSerializer mySerializer;
}

}
