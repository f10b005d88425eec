/*
 * The "concat" command joins the raw string values of the two operand variables into the result
 * variable in one step; "ab" and "12" give "ab12".
 */
using UnityEngine;

namespace ni.manuscript.expressions
{
	public class ConcatExpression : BinaryFunctionExpression
	{
		public ConcatExpression() : base("concat")
		{
		
		}

		public override IManuscriptExpression create()
		{
			return new ConcatExpression();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression operand1 = script.getVar(myVar1); 
			VarExpression operand2 = script.getVar(myVar2); 
			VarExpression result = script.getVar(myResultVarName); 
			result.setValue(operand1.getValue() + operand2.getValue());

			return true;
		}
	}
}
