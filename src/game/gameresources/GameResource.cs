/*
 * Loads a game resource from JSON and registers its value as a float or int variable in the logic
 * manager, depending on its type. It also registers a counter for the resource. For every resource
 * except 'workers', it listens to value changes and adds each increase to that counter.
 */
using ni.game.logic;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;

namespace ni.game.gameresources
{
    public class GameResource : ISerializable
    {
        private Str myName;
        private Str myIcon;
        private CalcVarBase myCalcVar;
        private CalcVarBase myCalcVarIncremented;

        #region ISerializable

        public void serialize(JsonSerializer serializer)
        {
        }

        public void unSerialize(JsonSerializer serializer)
        {
            myName = serializer.getStr("name");
            myIcon = serializer.getStr("icon");
            Str varType = serializer.getStr("type");
            
            string resourceRange = serializer.getString("range", string.Empty);

            LogicManager logicManager = Core.logicManager;
            Str tag = serializer.getStr("tag");
            
            // Any type other than 'float', including a missing one, gives an int variable.
            if (varType == Str.create("float"))
            {
                myCalcVar = logicManager.addVariableFloat(myName, tag, serializer.getFloat("default"), resourceRange);
            }
            else
            {
                myCalcVar = logicManager.addVariableInt(myName, tag, serializer.getInt("default"), resourceRange);
            }
            // The counter name is built from the variable name, for example
            // 'global.gold.incremented.counter' for 'gold', and the counter starts at 0.
            myCalcVarIncremented = Core.logicManager.addVariableInt(Str.create("global." + myCalcVar.getName().String + ".incremented.counter"), Str.create("clearAfterLevelLoading"), 0);
            if (myCalcVar.getName() != Str.create("workers"))
            {
                myCalcVar.addValueListener(setValueListener);
            }
        }

        /// <summary>
        /// Only rises are counted: going from 10 to 15 adds 5, while going from 15 to 12 adds
        /// nothing.
        /// </summary>
        public void setValueListener(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
        {
            float oldV = oldValue.asFloat();
            float newV = newValue.asFloat();
            float deltaV = newV - oldV;

            if (deltaV > 0)
            {
                myCalcVarIncremented.inc(deltaV);
            }
        }
        #endregion
        
        public Str getName()
        {
            return myName;
        }
        
        /// <summary>
        /// Falls back to the resource name when no valid icon was loaded.
        /// </summary>
        public Str getIcon()
        {
            if (myIcon.String.isValidString())
            {
                return myIcon;
            }
            return myName;
        }
        
        public CalcVarBase getValue()
        {
            return myCalcVar;
        }
    }
}
