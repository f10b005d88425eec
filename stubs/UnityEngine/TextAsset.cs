// Stand-in for the Unity engine's TextAsset: the text of a file under Assets/Resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] myBytes;

		internal TextAsset(byte[] bytes)
		{
			myBytes = bytes;
		}

		/// <summary>The file's text, decoded as Unity does: UTF-8 unless a byte-order mark says otherwise.</summary>
		public string text
		{
			get
			{
				using (System.IO.StreamReader reader = new System.IO.StreamReader(new System.IO.MemoryStream(myBytes), Encoding.UTF8, true))
				{
					return reader.ReadToEnd();
				}
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
