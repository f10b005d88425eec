/*
 * Attaches a Spot reference to an entity under its own component index.
 */
using ni.game.based;


namespace ni.ee.components
{

public class SpotComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(SpotComponent)).getIndex();

    public Spot mySpot;
}

}
