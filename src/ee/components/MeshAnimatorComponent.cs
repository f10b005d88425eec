/*
 * Holds an entity's mesh animator; DotsComponent reads its flip state to mirror dot offsets.
 */
using ni.animation.mesh;


namespace ni.ee.components
{

public class MeshAnimatorComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(MeshAnimatorComponent)).getIndex();

    public MeshAnimator meshAnimator = null;

}

}
