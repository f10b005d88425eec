/*
 * The "allCompletedExpression" command runs all nested commands each step like "allCompleted", but
 * writes whether all of them finished in this step as a bool into the result variable and always
 * returns true, so the script never waits on it. Nested commands are not cleared when they finish,
 * only when clear is called.
 */
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class AllCompletedExpression : BaseExpression
	{
		private IManuscriptExpression[] myCommands = new IManuscriptExpression[0];
		/// <summary>
		/// Read from "result" as an empty string when absent; written only when not empty.
		/// </summary>
		protected string myResultVarName;
		
		public AllCompletedExpression() : base("allCompletedExpression")
		{
	
		}

		public override IManuscriptExpression create()
		{
			return new AllCompletedExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			
			if (!string.IsNullOrEmpty(myResultVarName))
			{
				serializer.add("result", myResultVarName);
			}
			if (myCommands.Length > 0)
			{
				JsonSerializer.Array arr = serializer.addArray("commands");
				for (int i = 0; i < myCommands.Length; i++) 
				{
					IManuscriptExpression command = myCommands[i];
					command.serialize(arr.addItem());
				}
			}
		}
		
		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
			myResultVarName = serializer.getString("result", string.Empty);
			JsonSerializer.Array arr = serializer.getArray("commands");
			
			if (arr != null)
			{
				myCommands = new IManuscriptExpression[arr.size()];
				for (int i = 0; i < arr.size(); i++) 
				{
					JsonSerializer serializer1 = arr.getItem(i);
					
					myCommands[i] = Manuscript.createExpression(serializer1);
					myCommands[i].unSerialize(serializer1);
				}
			}
		}
		
		override public bool execute(Manuscript script, float deltaTime)
		{
			// The result variable is looked up before any nested command runs.
			VarExpression result = script.getVar(myResultVarName); 
			bool allDone = true;
			for (int i = 0; i < myCommands.Length; i++) 
			{
				IManuscriptExpression command = myCommands[i];
				if (!command.execute(script, deltaTime))
				{
					// A command still running does not stop the later commands from running
					// in this step.
					allDone = false;
				}
			}
			// With two delays where only one finished this step, false is stored and the script
			// moves on regardless.
			result.setValue(allDone);
			return true;
		}

		public override void clear()
		{
			base.clear();
			for (int i = 0; i < myCommands.Length; i++) 
			{
				myCommands[i].clear();
			}
		}
	}
}
