using System;

namespace ni.utils.calc
{
	/// <summary>
	/// The value of the right side, also stored in the result variable.
	/// </summary>
	public class AssignmentExpression : ICalcVarExpression
	{
		private CalcVarBase myResult;
		private VariableExpression myRight;

		public AssignmentExpression(CalcVarBase result, VariableExpression right)
		{
			myResult = result;
			myRight = right;
		}

		public IComparable evaluate()
		{
			IComparable value = myRight.evaluate();
			myResult.setValue(value);
			return value;
		}
	}
}
