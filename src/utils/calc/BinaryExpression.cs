using System;
using ni.utils.math;

namespace ni.utils.calc
{
	/// <summary>
	/// left (op) right: an int when both sides are ints, else a float. The value is also stored in
	/// the result variable.
	/// </summary>
	public abstract class BinaryExpression : ICalcVarExpression
	{
		private CalcVarBase myResult;
		private VariableExpression myLeft;
		private VariableExpression myRight;

		protected BinaryExpression(CalcVarBase result, VariableExpression left, VariableExpression right)
		{
			myResult = result;
			myLeft = left;
			myRight = right;
		}

		protected abstract int apply(int left, int right);

		protected abstract float apply(float left, float right);

		public IComparable evaluate()
		{
			IComparable left = myLeft.evaluate();
			IComparable right = myRight.evaluate();
			IComparable value;
			if (left is int && right is int)
			{
				value = apply((int)left, (int)right);
			}
			else
			{
				value = apply(TypeConvert.asFloat(left), TypeConvert.asFloat(right));
			}
			myResult.setValue(value);
			return value;
		}
	}
}
