using System.Text.Json;
using System.Text.Json.Nodes;

namespace ni.utils.json
{
	/// <summary>
	/// One value of a JSON document, read as text: a string as it is, a number or a bool as written
	/// in the file, null for a JSON null.
	/// </summary>
	public class JSONNode
	{
		private readonly JsonNode myNode;

		public JSONNode(JsonNode node)
		{
			myNode = node;
		}

		public string Value
		{
			get { return textOf(myNode); }
		}

		/// <summary>Whether the value is written as a number.</summary>
		public bool IsNumber
		{
			get { return myNode != null && myNode.GetValueKind() == JsonValueKind.Number; }
		}

		/// <summary>The text of a node, as <see cref="Value"/> gives it.</summary>
		public static string textOf(JsonNode node)
		{
			if (node == null)
			{
				return null;
			}
			if (node.GetValueKind() == JsonValueKind.String)
			{
				return node.GetValue<string>();
			}
			return node.ToJsonString();
		}
	}
}
