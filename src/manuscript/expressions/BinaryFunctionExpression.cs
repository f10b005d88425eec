/*
 * Adds two operand variable names under "operand1" and "operand2", written only when not empty and
 * read back as empty strings when absent; subclasses resolve them with script.getVar in execute.
 */
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class BinaryFunctionExpression : BaseFunctionExpression
	{
		protected string myVar1;
		protected string myVar2;

		public BinaryFunctionExpression(string command) : base(command)
		{
	
		}
		
		public override IManuscriptExpression create()
		{
			return new BinaryFunctionExpression(getCommand());
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			if (!string.IsNullOrEmpty(myVar1))
			{
				serializer.add("operand1", myVar1);
			}
			if (!string.IsNullOrEmpty(myVar2))
			{
				serializer.add("operand2", myVar2);
			}
		}
		
		public override void unSerialize(JsonSerializer serializer)
		{
			myVar1 = serializer.getString("operand1", string.Empty);
			myVar2 = serializer.getString("operand2", string.Empty);
			
			base.unSerialize(serializer);
		}
	}
}
