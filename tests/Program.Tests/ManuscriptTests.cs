/*
 * Builds Manuscript scripts from JSON text and steps them with execute, which takes elapsed
 * seconds and returns true once the script is done. The first test traces var, +, a jump, a 0.5 s
 * delay and == through four 0.25 s steps. It then checks that serializing, loading and serializing
 * again gives the same text. The script helper accepts single-quoted JSON and swaps the quotes, so
 * command lists stay readable inside C# strings.
 */
using ni.manuscript;
using ni.serialization;
using Xunit;

namespace Program.Tests
{
	public class ManuscriptTests
	{
		[Fact]
		public void scriptRunsInOrderJumpsToItsLabelWaitsOnDelayAndSavesAsWritten()
		{
			// checkObjectDeleted names the jump target end, which is the delay's label, so concat
			// lies between the jump and its target. The result of == goes into a new variable
			// named same.
			string text = "{\"name\": \"tutorial\", \"commands\": ["
				+ "{\"cmd\": \"var\", \"name\": \"a\", \"value\": \"2\"},"
				+ "{\"cmd\": \"+\", \"operand1\": \"a\", \"operand2\": \"3\", \"result\": \"a\"},"
				+ "{\"cmd\": \"checkObjectDeleted\", \"operand1\": \"nothing\", \"goto\": \"end\"},"
				+ "{\"cmd\": \"concat\", \"operand1\": \"a\", \"operand2\": \"x\", \"result\": \"a\"},"
				+ "{\"cmd\": \"delay\", \"time\": 500, \"label\": \"end\"},"
				+ "{\"cmd\": \"==\", \"operand1\": \"a\", \"operand2\": \"5\", \"result\": \"same\"}]}";
			JsonSerializer json = new JsonSerializer();
			json.unSerialize(text);
			Manuscript script = new Manuscript();
			script.unSerialize(json);

			// var and + finish at once; the check times out at once and its jump ends the step.
			Assert.False(script.execute(0.25f));
			Assert.Equal("5", script.getVar("a").getValue());
			// The delay of 0.5 s is done only once its remainder falls below zero.
			Assert.False(script.execute(0.25f));
			Assert.False(script.execute(0.25f));
			Assert.True(script.execute(0.25f));
			// concat was jumped over, and == compared 5 with 5.
			Assert.Equal("5", script.getVar("a").getValue());
			Assert.True(script.getVar("same").getValueAsBool());

			JsonSerializer saved = new JsonSerializer();
			script.serialize(saved);
			JsonSerializer loaded = new JsonSerializer();
			loaded.unSerialize(saved.serialize());
			Manuscript reloaded = new Manuscript();
			reloaded.unSerialize(loaded);
			JsonSerializer savedAgain = new JsonSerializer();
			reloaded.serialize(savedAgain);
			Assert.Equal(saved.serialize(), savedAgain.serialize());
			// The saved var command keeps its written value 2, not the 5 the run left in a, so a
			// reloaded script starts the variable over.
			Assert.Equal("2", reloaded.getVar("a").getValue());
		}

		private static Manuscript script(string commands)
		{
			JsonSerializer json = new JsonSerializer();
			json.unSerialize(("{'commands': [" + commands + "]}").Replace('\'', '"'));
			Manuscript script = new Manuscript();
			script.unSerialize(json);
			return script;
		}

		[Fact]
		public void addCalcVarOfAnUnknownGameVariableIsSkippedAndTheScriptGoesOn()
		{
			// The variable id names a game variable that does not exist. addCalcVar on it must not
			// stop the script, so one zero-time step reaches the last var and returns true.
			Manuscript s = script("{'cmd': 'var', 'name': 'id', 'value': 'manuscriptTest.none'},"
				+ "{'cmd': 'addCalcVar', 'calcvar': 'id', 'operand1': '3', 'result': 'r'},"
				+ "{'cmd': 'var', 'name': 'after', 'value': '1'}");
			Assert.True(s.execute(0f));
		}

		[Fact]
		public void allCompletedRunsItsCommandsSideBySide()
		{
			Manuscript s = script("{'cmd': 'allCompleted', 'commands': [{'cmd': 'delay', 'time': 500}, {'cmd': 'delay', 'time': 500}]}");
			Assert.False(s.execute(0.25f));
			Assert.False(s.execute(0.25f));
			// Both delays fall below zero on the third step.
			Assert.True(s.execute(0.25f));
		}
	}
}
