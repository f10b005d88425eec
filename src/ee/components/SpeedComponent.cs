/*
 * Exposes an entity's speed through a replaceable delegate; the default delegate and the one set
 * on reset both return zero.
 */
using ni.async;


namespace ni.ee.components
{

public class SpeedComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(SpeedComponent)).getIndex();

    public FloatDelegate getValue = delegate
    {
        return 0;
    };

    public override void _sys_reset()
    {
        getValue = delegate
        {
            return 0;
        };
    }
}

}
