namespace ni.utils.calc
{
	/// <summary>
	/// The product left * right (see <see cref="BinaryExpression"/>).
	/// </summary>
	public class MulExpression : BinaryExpression
	{
		public MulExpression(CalcVarBase result, VariableExpression left, VariableExpression right) : base(result, left, right)
		{
		}

		protected override int apply(int left, int right)
		{
			return left * right;
		}

		protected override float apply(float left, float right)
		{
			return left * right;
		}
	}
}
