using System;

namespace ni.utils.calc
{
	/// <summary>
	/// A calculation over variables; evaluate gives its current value.
	/// </summary>
	public interface ICalcVarExpression
	{
		IComparable evaluate();
	}
}
