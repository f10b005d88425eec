namespace ni.utils.calc
{
	/// <summary>
	/// A change to a variable, applied by commit.
	/// </summary>
	public abstract class CalcVarOperation
	{
		public abstract void commit();

		/// <summary>
		/// Sets the target to the expression's value at commit time.
		/// </summary>
		public class Set : CalcVarOperation
		{
			private CalcVarBase myTarget;
			private ICalcVarExpression myExpression;

			public Set(CalcVarBase target, ICalcVarExpression expression)
			{
				myTarget = target;
				myExpression = expression;
			}

			public override void commit()
			{
				myTarget.setValue(myExpression.evaluate());
			}
		}
	}
}
