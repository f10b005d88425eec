using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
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

		/// <summary>
		/// The serializer gives values by key only, so its object is read back from its own text
		/// to list the keys.
		/// </summary>
		public void unSerialize(JsonSerializer serializer)
		{
			myVariables.Clear();
			JsonObject jsonObject = JsonNode.Parse(serializer.serializeWithoutIndent()).AsObject();
			foreach (KeyValuePair<string, JsonNode> entry in jsonObject)
			{
				string text = serializer.getString(entry.Key);
				IComparable value = text;
				if (entry.Value != null && entry.Value.GetValueKind() == System.Text.Json.JsonValueKind.Number)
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
				myVariables.Add(new Variable(entry.Key, value));
			}
		}
	}
}
