/*
 * The "allCompleted" command holds nested commands read from a "commands" array and runs every one
 * of them on each step. It reports done only in a step where all of them report done, and then
 * clears itself and every nested command.
 */
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class AllCompletedExecution : BaseExpression
	{
		/// <summary>
		/// Empty by default, so with no "commands" array execute finishes on its first step.
		/// </summary>
		private IManuscriptExpression[] myCommands = new IManuscriptExpression[0];

		public AllCompletedExecution() : base("allCompleted")
		{
	
		}

		public override IManuscriptExpression create()
		{
			return new AllCompletedExecution();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);  
			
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
			JsonSerializer.Array arr = serializer.getArray("commands");
			
			if (arr != null)
			{
				myCommands = new IManuscriptExpression[arr.size()];
				for (int i = 0; i < arr.size(); i++) 
				{
					JsonSerializer serializer1 = arr.getItem(i);
					
					// Each item is built by Manuscript.createExpression and then filled from the
					// same item's JSON.
					myCommands[i] = Manuscript.createExpression(serializer1);
					myCommands[i].unSerialize(serializer1);
				}
			}
		}
		
		override public bool execute(Manuscript script, float deltaTime)
		{
			bool allDone = true;
			for (int i = 0; i < myCommands.Length; i++) 
			{
				IManuscriptExpression command = myCommands[i];
				if (!command.execute(script, deltaTime))
				{
					// A command still running does not stop the later commands from running
					// in this step; all commands run again on the next step.
					allDone = false;
				}
			}
			if (!allDone)
			{
				return false;
			}
			// The nested commands are reset before done is reported.
			clear();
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
