/*
 * Reads, appends to and overwrites one text file at a path fixed at construction. It uses UTF-16
 * (Encoding.Unicode) unless another encoding is given. Each call opens and closes its own stream,
 * so no handle stays open between calls.
 */
using System.IO;
using System.Text;

namespace ni.io.file
{

	public class TextFile
	{
		public TextFile( string path )
		{
			myPath = path;
			myEncoding = Encoding.Unicode;
		}

		///////////////////////////////////////

		public TextFile( string path, Encoding encoding )
		{
			myPath = path;
			myEncoding = encoding;
		}

		///////////////////////////////////////

		public bool exists()
		{
			return File.Exists( myPath );
		}

		///////////////////////////////////////

		public string read()
		{
			StreamReader stream = null;

			try
			{
				stream = new StreamReader( myPath, myEncoding );
				string text = stream.ReadToEnd();
				return text;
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

		public string read( Encoding encoding )
		{
			StreamReader stream = null;

			try
			{
				// The given encoding applies to this call only. The stored encoding stays as the
				// constructor set it.
				stream = new StreamReader( myPath, encoding );
				string text = stream.ReadToEnd();
				return text;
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

		public void append( string text )
		{
			StreamWriter stream = null;

			try
			{
				// true appends, and the file is created if it does not exist. WriteLine adds a
				// line break after each text.
				stream = new StreamWriter( myPath, true, myEncoding );
				stream.WriteLine( text );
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

		public void write( string text )
		{
			StreamWriter stream = null;

			try
			{
				// GetDirectoryName returns an empty string for a bare file name such as "log.txt",
				// and CreateDirectory rejects an empty path, so the check is needed.
				string folder = Path.GetDirectoryName( myPath );
				if ( !string.IsNullOrEmpty( folder ) )
				{
					Directory.CreateDirectory( folder );
				}

				stream = new StreamWriter( myPath, false, myEncoding );
				// Because of the trailing line break, read() gives back the text plus a newline.
				stream.WriteLine( text );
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
		private Encoding myEncoding;
	};

}
