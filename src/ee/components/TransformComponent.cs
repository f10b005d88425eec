/*
 * Links an entity to a Unity Transform under its own component index.
 */
using UnityEngine;


namespace ni.ee.components
{

public class TransformComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(TransformComponent)).getIndex();

    public Transform myTransform;
}
}
