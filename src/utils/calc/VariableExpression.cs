using System;

namespace ni.utils.calc
{
	/// <summary>
	/// The current value of one variable, read each time it is evaluated.
	/// </summary>
	public class VariableExpression : ICalcVarExpression
	{
		private CalcVarBase myVariable;

		public VariableExpression(CalcVarBase variable)
		{
			myVariable = variable;
		}

		public IComparable evaluate()
		{
			return myVariable.getValue();
		}
	}
}
