/*
 * Releases the spot an entity is blocking. It acts only when the entity's descriptor reports a
 * spot blocker: the Spot stored under the BlockedSpot blackboard key has this entity removed from
 * its blockers. The key is then deleted, so a second run does nothing. complete runs in every
 * case.
 */
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.logic.features;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class UnblockSpotAction : ActionBase
    {
        private static readonly Str str_BlockedSpot = Str.create("BlockedSpot");

        public UnblockSpotAction() { }
        
        public override ActionBase createInstance()
        {
            return new UnblockSpotAction();
        }

        public override void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            GameObjectDescriptorComponent godComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            
            if (godComponent.myGameObjectDescriptor.isSpotBlocker())
            {
                BlackboardComponent bbc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);

                // With nothing stored under the key, the entity is left untouched.
                if (bbc.myBlackboard[str_BlockedSpot] != null)
                {
                    Spot spot = (Spot) bbc.myBlackboard[str_BlockedSpot];
                    spot.mySpotData.removeBlocker(entity);
                    bbc.myBlackboard.Remove(str_BlockedSpot);
                }
            }
            
            complete();
        }
    }
}
