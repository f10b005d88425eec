using ni.serialization;
using ni.utils.calc;
using ni.utils.log;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// Adds a script value to a game calc variable. The variable named by "calcvar" holds the calc
	/// variable's id, which is looked up first in Core.logicManager and then in
	/// Core.globalLogicManager. The sum of its value and operand1 is written both to the result
	/// variable and to the calc variable; an unknown id logs an error and the command still
	/// completes.
	/// </summary>
	public class AddCalcVar : BinaryFunctionExpression
	{
		private string myCalcVar;
		
		public AddCalcVar() : base("addCalcVar")
		{
	
		}
		
		public override IManuscriptExpression create()
		{
			return new AddCalcVar();
		}
		
		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("calcvar", myCalcVar);
		}
		
		public override void unSerialize(JsonSerializer serializer)
		{
			myCalcVar = serializer.getString("calcvar", string.Empty);
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			// myCalcVar names a script variable, and that variable's value, not myCalcVar itself,
			// is the calc variable id.
			VarExpression calcVarExpression = script.getVar(myCalcVar);
			Str id = Str.create(calcVarExpression.getValue());
			CalcVarBase calcVar = Core.logicManager.tryGetVariable(id);
			if (calcVar == null)
			{
				calcVar = Core.globalLogicManager.tryGetVariable(id);
			}

			if (calcVar == null)
			{
				Debug.LogError("Cannot find CalcVar:"+calcVarExpression.getValue());
				return true;
			}
			VarExpression operand = script.getVar(myVar1);
			// Execution only reaches this line when a game variable has been found.
			float newVal = TypeConvert.asFloat(calcVar.getValue()) + operand.getValueAsFloat();
			VarExpression result = script.getVar(myResultVarName); 
			// Calc value 10 plus operand "2.5" gives 12.5, stored in the result variable and then
			// in the calc variable.
			result.setValue(newVal);
			calcVar.setValue(newVal);
			return true;
		}
	}
}
