/*
 * Keeps a registry of named calculation variables, indexed by name and by the tag given when each
 * is first added, and builds CalcRule objects over them that all receive one CalcRulesManager.
 * Callers add int or float variables, read or set them by name, then create rules whose sources
 * and target are resolved from the registry. _tick runs the shared manager's calculate step, and
 * isIdle reports whether that manager is idle.
 */
using System;
using System.Collections.Generic;

using ni.utils.calc;
using ni.utils.str;
using ni.exceptions;

namespace ni.game.logic
{
    public class LogicManager
    {
        /// <summary>
        /// One instance is handed to every rule built by the addRule overloads, so _tick and isIdle
        /// both act on it.
        /// </summary>
        private CalcRulesManager myCalcManager = new CalcRulesManager();
        private Dictionary<Str, CalcVarBase> myVariables = new Dictionary<Str, CalcVarBase>();

        /// <summary>
        /// Outer key is the tag, inner key the variable name; a variable sits only in the bucket of
        /// the tag passed when it was first created.
        /// </summary>
        private Dictionary<Str, Dictionary<Str, CalcVarBase>> myVariablesByTags = new Dictionary<Str, Dictionary<Str, CalcVarBase>>();

        /// <summary>
        /// Returned by getVariables(tag) for every unknown tag, so all such callers get this same
        /// static list instance.
        /// </summary>
        private static List<CalcVarBase> emptyVariables = new List<CalcVarBase>();

        private static readonly Str stub = Str.create("stub");
        /// <summary>
        /// Target for rules built without a target name: an int variable with value 0 that is never
        /// stored in myVariables, so lookups by its name fail.
        /// </summary>
        private CalcVarBase myStubVar = new CalcVarInt(stub, 0, 0, string.Empty);

        public LogicManager()
        {
        }

        /// <summary>
        /// Creates the tag bucket on first use; the inner Add would throw on a repeated name, but
        /// callers only reach here for names new to myVariables.
        /// </summary>
        private void addVariableByTag(Str tag, CalcVarBase calcVar)
        {
            Dictionary<Str, CalcVarBase> tagDict;

            if (myVariablesByTags.ContainsKey(tag))
            {
                tagDict = myVariablesByTags[tag];
            }
            else
            {
                tagDict = new Dictionary<Str, CalcVarBase>();
                myVariablesByTags.Add(tag, tagDict);
            }
            tagDict.Add(calcVar.getName(), calcVar);
        }

        public CalcVarBase addVariableInt(Str name, Str tag, int value, string range = "")
        {
            log.i("blue", "LogicManager", "Add var: " + name);
            CalcVarBase calcVar;
            // On a miss TryGetValue leaves calcVar null, which marks a new name; an existing name
            // returns the stored variable unchanged, ignoring the given tag, value and range even
            // if it was created as a float.
            myVariables.TryGetValue(name, out calcVar);

            if (calcVar == null)
            {
                calcVar = new CalcVarInt(name, value, value, range);
                myVariables.Add(name, calcVar);
                addVariableByTag(tag, calcVar);
            }
            return calcVar;
        }

        public CalcVarBase addVariableFloat(Str name, Str tag, float value, string range = "")
        {
            log.i("blue", "LogicManager", "Add var: " + name);
            CalcVarBase calcVar;
            myVariables.TryGetValue(name, out calcVar);

            if (calcVar == null)
            {
                calcVar = new CalcVarFloat(name, value, value, range);
                myVariables.Add(name, calcVar);
                addVariableByTag(tag, calcVar);
            }
            return calcVar;
        }

        public void setVariableValue(Str name, int value)
        {
            // The dictionary indexer makes an unknown name throw KeyNotFoundException, not the
            // IllegalArgumentException that getVariable raises.
            myVariables[name].setValue(value);
        }
        public void setVariableValue(Str name, float value)
        {
            myVariables[name].setValue(value);
        }

        public IComparable getVariableDefaultValue(Str name)
        {
            return getVariable(name).getDefaultValue();
        }

        public IComparable getVariableValue(Str name)
        {
            return getVariable(name).getValue();
        }

        public CalcVarBase tryGetVariable(Str name)
        {
            CalcVarBase calcVar = null;
            myVariables.TryGetValue(name, out calcVar);
            return calcVar;
        }

        public CalcVarBase getVariable(Str name)
        {
            if (!myVariables.ContainsKey(name))
            {
                throw new IllegalArgumentException("Variable not found: " + name);
            }
            return myVariables[name];
        }

        public List<CalcVarBase> getVariables()
        {
            // Copies the values into a new list, so callers can change the result without touching
            // the registry.
            List<CalcVarBase> result = new List<CalcVarBase>(myVariables.Values);
            return result;
        }

        public List<CalcVarBase> getVariables(Str tag)
        {
            Dictionary<Str, CalcVarBase> tagDic = null;
            myVariablesByTags.TryGetValue(tag, out tagDic);
            if (tagDic != null)
            {
                List<CalcVarBase> result = new List<CalcVarBase>(tagDic.Values);
                return result;
            }
            return emptyVariables;
        }

        public CalcRule addRule(Str name, Str[] srcVars, Str targetVarName = null)
        {
            // A null target name makes the rule write to the stub variable; the target is resolved
            // before any source, so a missing target throws before a rule exists.
            CalcVarBase targetVar = myStubVar;
            if (targetVarName != null)
            {
                targetVar = getVariable(targetVarName);
            }
            CalcRule calcRule = new CalcRule(name, myCalcManager, targetVar);
            foreach (var sv in srcVars)
            {
                // Each source name goes through getVariable, so an unknown name throws partway,
                // after the rule has been constructed.
                calcRule.addSourceValue(getVariable(sv));
            }
            return calcRule;
        }
        
        public CalcRule addRule(Str name, CalcVarBase[] srcVars, Str targetVarName = null)
        {
            CalcVarBase targetVar = myStubVar;
            if (targetVarName != null)
            {
                targetVar = getVariable(targetVarName);
            }
            CalcRule calcRule = new CalcRule(name, myCalcManager, targetVar);
            foreach (var sv in srcVars)
            {
                calcRule.addSourceValue(sv);
            }
            return calcRule;
        }
        
        public CalcRule addRule(Str name, CalcVarBase[] srcVars, CalcVarBase targetVar)
        {
            CalcRule calcRule = new CalcRule(name, myCalcManager, targetVar);
            foreach (var sv in srcVars)
            {
                calcRule.addSourceValue(sv);
            }
            return calcRule;
        }
        
        /// <summary>
        /// Runs one calculate pass; Trigger.syncCheckTriggers waits until isIdle reports true.
        /// </summary>
        public void _tick()
        {
            myCalcManager.calculate();
        }

        public bool isIdle()
        {
            return myCalcManager.isIdle();
        }
    }
}
