using System;

namespace ni.utils.calc
{
	/// <summary>
	/// Called after a variable's value changed, with the value before and after.
	/// </summary>
	public delegate void CalcVarListener(CalcVarBase calcVar, IComparable oldValue, IComparable newValue);
}
