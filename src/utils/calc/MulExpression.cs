using System;
using ni.utils.math;

namespace ni.utils.calc
{
	/// <summary>
	/// The product left * right: an int when both sides are ints, else a float. The value is also
	/// stored in the result variable.
	/// </summary>
	public class MulExpression : ICalcVarExpression
	{
		private CalcVarBase myResult;
		private VariableExpression myLeft;
		private VariableExpression myRight;

		public MulExpression(CalcVarBase result, VariableExpression left, VariableExpression right)
		{
			myResult = result;
			myLeft = left;
			myRight = right;
		}

		public IComparable evaluate()
		{
			IComparable left = myLeft.evaluate();
			IComparable right = myRight.evaluate();
			IComparable value;
			if (left is int && right is int)
			{
				value = (int)left * (int)right;
			}
			else
			{
				value = TypeConvert.asFloat(left) * TypeConvert.asFloat(right);
			}
			myResult.setValue(value);
			return value;
		}
	}
}
