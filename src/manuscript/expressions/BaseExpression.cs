/*
 * Root of the manuscript commands: keeps the command name set by the subclass constructor and an
 * optional label. serialize writes "cmd" and "label" when present, unSerialize reads only the
 * label because the command name comes from the constructor, and execute returns true to report
 * the command done.
 */
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class BaseExpression : ExpressionKeys, IManuscriptExpression, ISerializable
	{
		private string myCommand;
		private string myLabel;

		public BaseExpression(string command)
		{
			myCommand = command;
		}

		public string getCommand()
		{
			return myCommand;
		}
		
		public string getLabel()
		{
			return myLabel;
		}
		
		public virtual IManuscriptExpression create()
		{
			return new BaseExpression(myCommand);
		}

		public virtual void serialize(JsonSerializer serializer)
		{
			serializer.add("cmd", myCommand);
			if (!string.IsNullOrEmpty(myLabel))
			{
				serializer.add("label", myLabel);
			}
		}

		public virtual void unSerialize(JsonSerializer serializer)
		{
			myLabel = serializer.getString("label", null);
		}

		public virtual bool execute(Manuscript script, float deltaTime)
		{
			return true;
		}

		public virtual void clear()
		{

		}
	}
}
