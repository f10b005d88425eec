/*
 * Describes one craft recipe, loaded from JSON as a list of features. unSerialize builds the
 * features through FeatureFabric. From the feature named craft it takes the cost list, and the
 * variables of that feature's changeVariables action become the recipe's product. completeCraft
 * checks every feature first, then spends and runs each one in order and fires CraftCompleteEvent.
 * serialize writes nothing.
 */
using System.Collections.Generic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.game.logic.craft
{
    public class CraftRecipe : ISerializable
    {
        static readonly Str str_craft = Str.create("craft");
        static readonly Str str_changeVariables = Str.create("changeVariables");

        Str myName;
        Str myType;
        int myMinLevel;
        bool myIsOpenByUser;

        List<FeatureBase> myFeatures = new List<FeatureBase>();
        List<CalcVarBase> myCost = new List<CalcVarBase>();
        List<CalcVarBase> myTargetResources = new List<CalcVarBase>();

        public CraftRecipe() { }

        public Str getName()
        {
            return myName;
        }

        public Str getType()
        {
            return myType;
        }

        public int getMinLevel()
        {
            return myMinLevel;
        }

        public bool isAvailable(int accessLevel)
        {
            // Example: with minLevel 5, access level 3 is refused unless the user has opened the
            // recipe, and level 5 or higher is accepted.
            return isOpenByUser() || getMinLevel() <= accessLevel;
        }

        public bool isOpenByUser()
        {
            return myIsOpenByUser;
        }

        public void setIsOpenByUser(bool isOpen)
        {
            myIsOpenByUser = isOpen;
        }

        public void unSerialize(JsonSerializer jsonCraft)
        {
            myName = jsonCraft.getStr("recipe");
            myType = jsonCraft.getStr("type");
            myMinLevel = jsonCraft.getInt("minLevel");

            JsonSerializer.Array features = jsonCraft.getArray("features");

            // If several features are named craft, the last one sets the cost and the product.
            for (int i = 0; i < features.size(); i++)
            {
                JsonSerializer item = features.getItem(i);

                FeatureBase f = FeatureFabric.loadFromJson(item);
                myFeatures.Add(f);

                if (f.getName() == str_craft)
                {
                   // getCraftCost and getCraftProduct later return these exact list references.
                   myCost = f.getCost();

                   ChangeVariablesAction action = f.getActionByType(str_changeVariables) as ChangeVariablesAction;
                   myTargetResources = action.myVariables;
                }
            }
        }

        public void serialize(JsonSerializer serializer) { }

        public bool completeCraft()
        {
            if (canBeCompletedCraft())
            {
                for (int i = 0; i < myFeatures.Count; i++)
                {
                    FeatureBase f = myFeatures[i];
                    // The bool from canDoActionsAndSpend is not checked here, because every
                    // feature passed canDoActions just before. doActions receives no entity.
                    f.canDoActionsAndSpend();
                    f.doActions(null);
                }

                Core.eventRouter.fireEvent(new CraftCompleteEvent(this));

                return true;
            }

            return false;
        }

        public bool canBeCompletedCraft()
        {
            for (int i = 0; i < myFeatures.Count; i++)
            {
                FeatureBase f = myFeatures[i];

                // One failing feature rejects the whole recipe, and an empty feature list counts
                // as completable.
                if (!f.canDoActions())
                {
                    return false;
                }
            }

            return true;
        }

        public List<CalcVarBase> getCraftCost()
        {
            return myCost;
        }

        public List<CalcVarBase> getCraftProduct()
        {
            return myTargetResources;
        }
    }
}
