/*
 * Holds a single target position for an entity as a Vector3.
 */
using UnityEngine;


namespace ni.ee.components
{

public class TargetComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(TargetComponent)).getIndex();

    public Vector3 myTarget;
}

}
