/*
 * Sends every entity with a configured role to follow the first entity found with a target role.
 * Each one's brain is reset to the idle tree, its animation sequence is chosen, and its speed can
 * be fixed. The target lookup comes first: if it finds nothing, an error is logged and complete
 * runs without touching any character. An empty character list also just completes. Otherwise
 * complete is called once, after the loop.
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
    public class SendAllCharacters : ActionBase
    {
        private Str myCharacterRole;
        private Str myCharacterSequence;
        private Str myTargetRole;
        private bool isSpeedChanged;
        private float mySpeed;
        
        private static readonly Str str_run0 = Str.create("run0");
        private static readonly Str str_idle = Str.create("idle");

        public SendAllCharacters()
        {
        }

        public override ActionBase createInstance()
        {
            return new SendAllCharacters();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myCharacterRole = json.getStr("characterRole");
            myCharacterSequence = json.getStr("characterSequence");
            myTargetRole = json.getStr("targetRole");
            // isSpeedChanged holds what getFloat returns, and mySpeed is applied to characters
            // only when that value is true.
            isSpeedChanged = json.getFloat("speed", out mySpeed, 0);
        }

        public override void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            var targetEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myTargetRole);

            if (targetEntities == null || targetEntities.Count == 0)
            {
                Debug.LogError("SendAllCharacters cannot find target object with role: " + myTargetRole);
                complete();
                return;
            }

            // Only the first target is used when several entities share the target role.
            var target = targetEntities[0];

            var entities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myCharacterRole);
            
            if (entities == null || entities.Count == 0)
            {
                complete();
                return;
            }
            
            for(int i=0; i<entities.Count; i++)
            {
                var character = entities[i];
                NameComponent characterName = character.getComponent<NameComponent>(NameComponent.index);

                // When myObjName is non-empty, characters with any other name are skipped.
                if (!Str.isNullOrEmpty(myObjName) && characterName.Name != myObjName)
                {
                    continue;
                }

                UnitsManager.sendCharacterToFollowTarget(character, target);
                BrainComponent brainComponent = character.getComponent<BrainComponent>(BrainComponent.index);
                // A new Blackboard replaces the old brain, so state kept on the previous one is
                // dropped before the idle tree becomes the root.
                brainComponent.myBrain = new Blackboard(character);
                brainComponent.myBrain.setRootTask(AIEngine.getBTree(str_idle));
                MeshAnimatorComponent mac = character.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                // With no sequence configured, run0 is played instead.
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
                    SpeedComponent sComponent = character.getComponent<SpeedComponent>(SpeedComponent.index);
                    // The lambda captures this action instance, so each call to getValue reads
                    // mySpeed from it.
                    sComponent.getValue = () => { return mySpeed; };
                }
            }
            
            complete();
        }
    }
}
