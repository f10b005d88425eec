/*
 * Runs a list of nested actions against an entity stored on the acting entity's blackboard,
 * optionally removing that entry first. loadFromJson builds the child actions through
 * ActionFabric. process runs them only when actionTarget is 'byVar' and the blackboard value is an
 * Entity; otherwise it just completes.
 */
using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class CheckBlackboardAction : ActionBase
    {
        private Str myVar;
        private Str myActionTarget;
        private bool myIsClear;

        /// <summary>
        /// Child actions, in json order.
        /// </summary>
        private readonly AutoArray<ActionBase> myActions = new AutoArray<ActionBase>(8);

        public CheckBlackboardAction()
            : base()
        { }

        #region ActionBase implementation
        private static readonly Str str_byVar = Str.create("byVar");

        public override ActionBase createInstance()
        {
            return new CheckBlackboardAction();
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);

            myVar = json.getStr("var");
            myIsClear = json.getBool("clear", false);
            myActionTarget = json.getStr("actionTarget");

            JsonSerializer.Array jsonActions = json.getArray("actions");
            if (jsonActions != null)
            {
                for (int n = 0; n < jsonActions.size(); ++n)
                {
                    JsonSerializer jsonAction = jsonActions.getItem(n);
                    myActions.add(ActionFabric.loadFromJson(jsonAction));
                }
            }
        }

        override public void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            // Any other actionTarget, a missing blackboard, or a value that is not an Entity falls
            // through to the immediate complete below.
            if (myActionTarget == str_byVar)
            {
                BlackboardComponent par = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                if (par != null)
                {
                    Entity eVar = par.myBlackboard[myVar] as Entity;

                    if (eVar != null)
                    {
                        // Clearing happens before the children run, so they no longer find the
                        // entity under myVar.
                        if (myIsClear)
                            par.myBlackboard.Remove(myVar);

                        // The caller's complete is handed to the children, so it fires after they
                        // finish rather than here.
                        ActionBase.processAllActions(feature, myActions, eVar, complete);

                        // Да, мы сказали, что нас на эксекут позовут. 
                        // Но мы вызвали процесс дочерних actions, для этого их нетрудно вызвать еще раз с нужным эксекутом
                        return;
                    }
                }
            }

            complete();
        }
        #endregion ActionBase implementation
    }
}
