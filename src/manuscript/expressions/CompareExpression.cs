/*
 * The "==" command compares the two operand variables and stores the outcome as a bool in the
 * result variable, finishing in one step.
 */
using ni.manuscript.expressions;

namespace ni.manuscript.expressions
{
	public class CompareExpression : BinaryFunctionExpression
	{
		public CompareExpression() : base("==")
		{
		
		}

		public override IManuscriptExpression create()
		{
			return new CompareExpression();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression operand1 = script.getVar(myVar1); 
			VarExpression operand2 = script.getVar(myVar2); 
			VarExpression result = script.getVar(myResultVarName); 
			// Boolean comparison is used when either raw value is exactly "true" or "false",
			// case-sensitive; otherwise the values are compared as floats, so "2" and "2.0" count
			// as equal.
			if (operand1.getValue() == "true" || operand2.getValue() == "true" || operand1.getValue() == "false" || operand2.getValue() == "false")
			{
				result.setValue(operand1.getValueAsBool() == operand2.getValueAsBool());
				return true;
			}
			result.setValue(operand1.getValueAsFloat() == operand2.getValueAsFloat());

			return true;
		}
	}
}
