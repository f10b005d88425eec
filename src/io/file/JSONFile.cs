/*
 * Stores one object of type T as pretty-printed JSON through Unity's JsonUtility. Each call reads
 * or writes the whole file at the fixed path in one pass, in UTF-16 (Encoding.Unicode).
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace ni.io.file
{
	///////////////////////////////////////////////////////////////////////////////////////////////////

	public class JSONFile<T>
	{
		public JSONFile( string path )
		{
			myPath = path;
		}

		///////////////////////////////////////

		public bool exists()
		{
			return File.Exists( myPath );
		}

		///////////////////////////////////////

		public T read()
		{
			StreamReader stream = null;

			try
			{
				// Throws if the file is missing, so check exists() first. The finally block closes
				// the reader even when parsing throws.
				stream = new StreamReader( myPath, Encoding.Unicode );
				string text = stream.ReadToEnd();
				return JsonUtility.FromJson<T>( text );
			}
			finally
			{
				if ( stream != null )
				{
					stream.Close();
				}
			}
		}

		///////////////////////////////////////

		public void write( T dataObject )
		{
			StreamWriter stream = null;

			try
			{
				// false overwrites any existing file. Unlike TextFile.write, this does not create
				// the parent folder.
				stream = new StreamWriter( myPath, false, Encoding.Unicode );
				stream.WriteLine( JsonUtility.ToJson( dataObject, true ) );
			}
			finally
			{
				if ( stream != null )
				{
					stream.Close();
				}
			}
		}

		///////////////////////////////////////

		private string myPath;
	};

}
