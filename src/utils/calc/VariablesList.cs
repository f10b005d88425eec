using System;
using System.Collections.Generic;
using System.Globalization;
using ni.serialization;

namespace ni.utils.calc
{
	/// <summary>
	/// Named values kept in the order added, written as one JSON object of name to value
	/// ({"3stars.level.time": 60000, "booster.wood.amulet": 1}). A whole number reads back as an
	/// int, another number as a float, anything else as its text.
	/// </summary>
	public class VariablesList : ISerializable
	{
		public delegate void VariableDelegate(Variable variable);

		private List<Variable> myVariables = new List<Variable>();

		public VariablesList()
		{
		}

		/// <summary>
		/// Replaces a variable of the same name in its place.
		/// </summary>
		public void addVariable(Variable variable)
		{
			int index = myVariables.FindIndex(v => v.getName() == variable.getName());
			if (index >= 0)
			{
				myVariables[index] = variable;
			}
			else
			{
				myVariables.Add(variable);
			}
		}

		/// <summary>
		/// Null when there is no variable of that name.
		/// </summary>
		public IComparable getVariableValue(string name)
		{
			Variable variable = myVariables.Find(v => v.getName() == name);
			return variable == null ? null : variable.getValue();
		}

		public List<Variable> getVariablesList()
		{
			return myVariables;
		}

		public void forEach(VariableDelegate action)
		{
			for (int i = 0; i < myVariables.Count; i++)
			{
				action(myVariables[i]);
			}
		}

		public void serialize(JsonSerializer serializer)
		{
			for (int i = 0; i < myVariables.Count; i++)
			{
				string name = myVariables[i].getName();
				IComparable value = myVariables[i].getValue();
				if (value is int)
				{
					serializer.add(name, (int)value);
				}
				else if (value is float)
				{
					serializer.add(name, (float)value);
				}
				else
				{
					serializer.add(name, value.ToString());
				}
			}
		}

		public void unSerialize(JsonSerializer serializer)
		{
			myVariables.Clear();
			foreach (string key in serializer.getKeys())
			{
				string text = serializer.getString(key);
				IComparable value = text;
				if (serializer.getJSONNode(key).IsNumber)
				{
					int intValue;
					if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
					{
						value = intValue;
					}
					else
					{
						value = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
					}
				}
				myVariables.Add(new Variable(key, value));
			}
		}
	}
}
