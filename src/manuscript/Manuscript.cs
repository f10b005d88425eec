using System.Collections.Generic;
using ni.manuscript.expressions;
using ni.manuscript.expressions.functions;
using ni.serialization;
using UnityEngine;

namespace ni.manuscript
{
	/// <summary>
	/// A script: {"name", "commands": [{"cmd", "label"?, ...}]}, run in order. Each step runs the current
	/// command and goes on through every command that finishes at once; a command that still waits ends
	/// the step and runs again on the next one. A jump to a label also ends the step, and the labelled
	/// command runs on the next one.
	/// </summary>
	public class Manuscript : ISerializable
	{
		private static readonly Dictionary<string, IManuscriptExpression> myPrototypes = createPrototypes();

		private string myName = string.Empty;
		private IManuscriptExpression[] myCommands = new IManuscriptExpression[0];
		private Dictionary<string, VarExpression> myVars = new Dictionary<string, VarExpression>();
		private int myCurrent;
		private bool myJumped;

		private static Dictionary<string, IManuscriptExpression> createPrototypes()
		{
			IManuscriptExpression[] prototypes =
			{
				new VarExpression(),
				new AdditionExpression(),
				new ConcatExpression(),
				new CompareExpression(),
				new DelayExpression(),
				new AllCompletedExecution(),
				new AllCompletedExpression(),
				new AddCalcVar(),
				new AddBackgroundMusicExpression(),
				new AddTutorialArrow(),
				new AddTutorialObject(),
				new ChangeSequenceExpression(),
				new CheckObjectDeleted(),
				new CheckPathToEntity(),
				new CheckSequence(),
				new CloseFogScreen(),
				new CloseTutorialBox(),
				new CreateMeshAnimatorExpression(),
				new DarkenAllObjects(),
				new DestroyExpression(),
				new DestroyExpressionMA(),
				new FindByLabelComponentExpression(),
				new FindByNameComponentExpression(),
			};

			Dictionary<string, IManuscriptExpression> result = new Dictionary<string, IManuscriptExpression>();
			for (int i = 0; i < prototypes.Length; i++)
			{
				result.Add(prototypes[i].getCommand(), prototypes[i]);
			}
			return result;
		}

		/// <summary>
		/// A fresh command of the kind named by "cmd", not yet read. An unknown name is logged and gives a
		/// command that does nothing.
		/// </summary>
		public static IManuscriptExpression createExpression(JsonSerializer serializer)
		{
			string command = serializer.getString("cmd", string.Empty);
			IManuscriptExpression prototype;
			if (myPrototypes.TryGetValue(command, out prototype))
			{
				return prototype.create();
			}
			Debug.LogError("Manuscript: unknown command \"" + command + "\"");
			return new BaseExpression(command);
		}

		public void serialize(JsonSerializer serializer)
		{
			if (!string.IsNullOrEmpty(myName))
			{
				serializer.add("name", myName);
			}
			JsonSerializer.Array arr = serializer.addArray("commands");
			for (int i = 0; i < myCommands.Length; i++)
			{
				myCommands[i].serialize(arr.addItem());
			}
		}

		/// <summary>
		/// Variables declared by top-level "var" commands are known from the start.
		/// </summary>
		public void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			JsonSerializer.Array arr = serializer.getArray("commands");
			myCommands = new IManuscriptExpression[arr != null ? arr.size() : 0];
			myVars.Clear();
			for (int i = 0; i < myCommands.Length; i++)
			{
				JsonSerializer item = arr.getItem(i);
				myCommands[i] = createExpression(item);
				myCommands[i].unSerialize(item);

				VarExpression variable = myCommands[i] as VarExpression;
				if (variable != null)
				{
					myVars[variable.getName()] = variable;
				}
			}
			myCurrent = 0;
		}

		/// <summary>
		/// The variable of that name. A name never declared stands for itself, so "3" reads as 3 and a goto
		/// target as its label; it is kept, so that a result written to it can be read back.
		/// </summary>
		public VarExpression getVar(string name)
		{
			VarExpression variable;
			if (!myVars.TryGetValue(name, out variable))
			{
				variable = new VarExpression(name, name);
				myVars.Add(name, variable);
			}
			return variable;
		}

		/// <summary>
		/// Makes the command with that label the current one. False, with an error logged, when no
		/// command has it.
		/// </summary>
		public bool gotoLabel(string label)
		{
			for (int i = 0; i < myCommands.Length; i++)
			{
				if (myCommands[i].getLabel() == label)
				{
					myCurrent = i;
					myJumped = true;
					return true;
				}
			}
			Debug.LogError("Manuscript \"" + myName + "\": no label \"" + label + "\"");
			return false;
		}

		/// <summary>
		/// Runs one step; true once the last command has finished.
		/// </summary>
		public bool execute(float deltaTime)
		{
			while (myCurrent < myCommands.Length)
			{
				myJumped = false;
				bool done = myCommands[myCurrent].execute(this, deltaTime);
				if (myJumped)
				{
					return false;
				}
				if (!done)
				{
					return false;
				}
				myCurrent++;
			}
			return true;
		}
	}
}
