/*
 * Single-entity form of the send logic. The entity passed to process follows the first entity with
 * the target role, gets a fresh brain rooted at the idle tree, plays the configured sequence or
 * run0, and can be given a fixed speed. If no target exists, an error is logged and complete runs
 * with the entity unchanged. Otherwise complete runs after all the changes.
 */
using ni.ai.b3;
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.game.units;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.actions
{
    public class SendCharacter : ActionBase
    {
        private Str myCharacterSequence;
        private Str myTargetRole;
        private bool isSpeedChanged;
        private float mySpeed;
        
        private static readonly Str str_run0 = Str.create("run0");
        private static readonly Str str_idle = Str.create("idle");

        public SendCharacter()
        {
        }

        public override ActionBase createInstance()
        {
            return new SendCharacter();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myCharacterSequence = json.getStr("characterSequence");
            myTargetRole = json.getStr("targetRole");
            isSpeedChanged = json.getFloat("speed", out mySpeed, 0);
        }

        public override void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            var targetEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myTargetRole);

            if (targetEntities == null || targetEntities.Count == 0)
            {
                Debug.LogError("SendCharacter cannot find target object with role: " + myTargetRole);
                complete();
                return;
            }

            // Any other entities with the target role are ignored.
            var target = targetEntities[0];
            
            UnitsManager.sendCharacterToFollowTarget(entity, target);
            BrainComponent brainComponent = entity.getComponent<BrainComponent>(BrainComponent.index);
            // Replacing the Blackboard discards any state the entity's previous brain held.
            brainComponent.myBrain = new Blackboard(entity);
            brainComponent.myBrain.setRootTask(AIEngine.getBTree(str_idle));
            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (Str.isNullOrEmpty(myCharacterSequence))
            {
                mac.meshAnimator.setSequence(str_run0);
            }
            else
            {
                mac.meshAnimator.setSequence(myCharacterSequence);
            }

            if (isSpeedChanged)
            {
                SpeedComponent sComponent = entity.getComponent<SpeedComponent>(SpeedComponent.index);
                // getValue is replaced by a closure that returns mySpeed, so the component stops
                // using whatever it computed before.
                sComponent.getValue = () => { return mySpeed; };
            }
            
            complete();
        }
    }
}
