/*
 * The "+" command: reads the operand1 and operand2 variables as floats and stores their sum in the
 * result variable, finishing in one step; "2" and "3.5" give 5.5.
 */
namespace ni.manuscript.expressions
{
	public class AdditionExpression : BinaryFunctionExpression
	{
		public AdditionExpression() : base("+")
		{
		
		}

		public override IManuscriptExpression create()
		{
			return new AdditionExpression();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression operand1 = script.getVar(myVar1); 
			VarExpression operand2 = script.getVar(myVar2); 
			VarExpression result = script.getVar(myResultVarName); 
			result.setValue(operand1.getValueAsFloat() + operand2.getValueAsFloat());

			return true;
		}
	}
}
