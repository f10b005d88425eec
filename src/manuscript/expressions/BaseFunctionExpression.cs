/*
 * Adds the result variable name, written under "result" before the base fields when not empty and
 * read back as an empty string when absent.
 */
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class BaseFunctionExpression : BaseExpression
	{
		protected string myResultVarName;

		public BaseFunctionExpression(string command) : base(command)
		{
	
		}
		
		public override IManuscriptExpression create()
		{
			return new BaseFunctionExpression(getCommand());
		}

		public override void serialize(JsonSerializer serializer)
		{
			if (!string.IsNullOrEmpty(myResultVarName))
			{
				serializer.add("result", myResultVarName);
			}
			base.serialize(serializer);
		}
		
		public override void unSerialize(JsonSerializer serializer)
		{
			myResultVarName = serializer.getString("result", string.Empty);
			base.unSerialize(serializer);
		}
	}
}
