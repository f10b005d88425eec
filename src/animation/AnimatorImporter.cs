/*
 * Converts the animation sources found under each top-level folder of Assets/Resources (Lua
 * texture-info scripts, TexturePacker .tpsheet and JSON sheets, and .aml XML spline descriptions)
 * into JSON text files written next to each source. It then builds one index per folder listing
 * every generated atlas. The public importAnimation() walks the locale folders, and the private
 * overload picks a converter by file extension before scanning the resulting .txt files. The
 * spline import recurses through nested XML parts and shares the static myNodesStack so that a
 * child can read its parent's values. Pixel sizes become units at 100 pixels per unit, and texture
 * coordinates are normalized by the atlas size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using ni.algo.collection;
using ni.io;
using ni.io.file;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.animation {
	public static class AnimatorImporter {
		/// <summary>
		/// Builds a meshAnimator document holding one object named after the file. Each line
		/// starting with BEGIN_SEQUENCE opens a sequence that the sequence reader consumes; all
		/// other top-level lines are ignored.
		/// </summary>
		public static void importMeshAnimatorFromLua( string luaFile ) {
			string dir = Path.GetDirectoryName( luaFile );
			string name = Path.GetFileNameWithoutExtension( luaFile );
			// The output sits beside the source, so "dir/hero.lua" produces "dir/heroMA.txt".
			string outFile = dir + "/" + name + "MA.txt";

			// Any earlier output is removed before it is regenerated.
			if ( File.Exists( outFile ) )
				File.Delete( outFile );

			JsonSerializer serializer = new JsonSerializer();

			serializer.add( "atlas", name );
			serializer.add( "ver", "1.0" );
			serializer.add( "format", "meshAnimator" );

			JsonSerializer.Array objects = serializer.addArray( "objects" );

			JsonSerializer obj = objects.addItem();
			obj.add( "name", name );
			obj.add( "t", "object" );

			JsonSerializer.Array sequences = obj.addArray( "sequences" );

			TextFile file = new TextFile( luaFile );
			string fileContents = file.read();
			string[] lines = fileContents.Split( '\n' );

			if ( lines != null )
				for ( int i = 0; i < lines.Length; i++ ) {
					string line = lines[i].Trim();
					if ( line.StartsWith( BEGIN_SEQUENCE ) ) {
						// The sequence reader returns the index after the block it consumed, so one
						// is taken off to let the loop's i++ land on that line.
						i = importMeshAnimatorSequenceFromLua( sequences, lines, i ) - 1;
					}
				}

			TextFile outputFile = new TextFile( outFile );
			// Line breaks are stripped so the whole document is written as a single line.
			outputFile.write( serializer.serializeWithoutIndent().Replace( "\n", string.Empty ).Replace( "\r", string.Empty ) );
		}

		/// <summary>
		/// Reads the number after key up to the nearer of the next comma or space. If neither
		/// follows, the value runs to the end of the line. With scale 100, "dx=250," gives 2.5.
		/// </summary>
		private static float getValueFromLua( string line, string key, float scale = 1.0f ) {
			int start = line.IndexOf( key ) + key.Length;
			int end1 = line.IndexOf( ",", start );
			int end2 = line.IndexOf( " ", start );
			// Takes the nearer terminator; a missing one (-1) is never chosen over one that is
			// found.
			if ( end1 < 0 || ( end2 >= 0 && end2 < end1 ) )
				end1 = end2;
			if ( end1 < 0 )
				end1 = line.Length;

			return line.Substring( start, end1 - start ).ParseToFloat() / scale;
		}


		/// <summary>
		/// Reads a TexturePacker .tpsheet into one meshAnimator object, grouping sprites into
		/// sequences by the folder name in each sprite path.
		/// </summary>
		public static void importMeshAnimatorFromTPSheet( string tpsheetFile ) {
			string dir = Path.GetDirectoryName( tpsheetFile );
			string name = Path.GetFileNameWithoutExtension( tpsheetFile );
			string outFile = dir + "/" + name + "MA.txt";

			if ( File.Exists( outFile ) )
				File.Delete( outFile );

			JsonSerializer serializer = new JsonSerializer();

			serializer.add( "atlas", name );
			serializer.add( "ver", "1.0" );
			serializer.add( "format", "meshAnimator" );

			JsonSerializer.Array objects = serializer.addArray( "objects" );

			JsonSerializer obj = objects.addItem();
			obj.add( "name", name );
			obj.add( "t", "object" );

			JsonSerializer.Array sequences = obj.addArray( "sequences" );

			TextFile file = new TextFile( tpsheetFile, Encoding.ASCII );
			string fileContents = file.read();
			string[] lines = fileContents.Split( '\n' );
			Dictionary<string, JsonSerializer.Array> framesLib = new Dictionary<string, JsonSerializer.Array>();

			// Until a ":size=" line is read these stay 1, so the size line must come before the
			// sprite lines for u, v, cu and cv to be normalized.
			float originWidth = 1.0f;
			float originHeight = 1.0f;

			if ( lines != null )
				for ( int i = 0; i < lines.Length; i++ ) {
					string line = lines[i].Trim();

					// A sprite line is recognized only by containing "0;0;0;0". Its first
					// space-separated field holds the path and rectangle, and its second holds the
					// pivot as "x;y".
					if ( line.Contains( "0;0;0;0" ) ) {
						string[] parts = line.Split( ' ' );

						// The sequence name is the path segment just above the last '/'. For
						// example, "anim/walk/01;..." gives "walk".
						int idx0 = parts[0].LastIndexOf( '/' );
						int idx1 = parts[0].Substring( 0, idx0 ).LastIndexOf( '/' ) + 1;
						string sequenceName = parts[0].Substring( idx1, idx0 - idx1 );

						JsonSerializer.Array frames;
						// The first sprite of a name creates its sequence at 30 fps, and later
						// sprites of that name are appended to it even when they are not adjacent
						// in the file.
						if ( framesLib.ContainsKey( sequenceName ) ) {
							frames = framesLib[sequenceName];
						} else {
							JsonSerializer serializerSequence = sequences.addItem();
							serializerSequence.add( "name", sequenceName );
							serializerSequence.add( "fps", 30 );

							frames = serializerSequence.addArray( "frames" );
							framesLib[sequenceName] = frames;
						}

						string[] xy = parts[1].Split( ';' );
						string[] frameInfo = parts[0].Split( ';' );

						JsonSerializer serializerFrame = frames.addItem();
						serializerFrame.add( "px", xy[0].ParseToFloat() );
						serializerFrame.add( "py", xy[1].ParseToFloat() );
						// Fields 1 to 4 are x, y, w and h in pixels. With a 1024x512 atlas and
						// "10;20;30;40", w is 0.3, h is 0.4, u is 10/1024 and v is 20/512, with y
						// taken unflipped.
						serializerFrame.add( "w", frameInfo[3].ParseToFloat() / 100.0f );
						serializerFrame.add( "h", frameInfo[4].ParseToFloat() / 100.0f );
						serializerFrame.add( "u", frameInfo[1].ParseToFloat() / originWidth );
						serializerFrame.add( "v", frameInfo[2].ParseToFloat() / originHeight );
						serializerFrame.add( "cu", frameInfo[3].ParseToFloat() / originWidth );
						serializerFrame.add( "cv", frameInfo[4].ParseToFloat() / originHeight );
					} else if ( line.Contains( ":size=" ) ) {
						// ":size=1024x512" sets originWidth to 1024 and originHeight to 512.
						string strSize = line.Substring( ":size=".Length ).Trim();
						string[] wh = strSize.Split( 'x' );
						originWidth = wh[0].ParseToFloat();
						originHeight = wh[1].ParseToFloat();
					}
				}

			TextFile outputFile = new TextFile( outFile );
			outputFile.write( serializer.serializeWithoutIndent().Replace( "\n", string.Empty ).Replace( "\r", string.Empty ) );
		}


		/// <summary>
		/// Fills objects from a parsed TexturePacker JSON that has meta.size and a frames array.
		/// Each frame entry needs filename, frame, spriteSourceSize, sourceSize and pivot. The
		/// objects and sequences are keyed by the path segments in the filename.
		/// </summary>
		public static void importMeshAnimatorFromJSON_TexturePacker( string jsonFile, JsonSerializer json, JsonSerializer.Array objects ) {
			Dictionary<string, JsonSerializer> objectsMap = new Dictionary<string, JsonSerializer>();

			JsonSerializer meta = json.getObject( "meta" );
			JsonSerializer sizeSerializer = meta.getObject( "size" );
			float originWidth = sizeSerializer.getInt( "w" );
			float originHeight = sizeSerializer.getInt( "h" );

			JsonSerializer.Array frames = json.getArray( "frames" );
			if ( frames != null ) {
				Dictionary<string, JsonSerializer.Array> sequencesMap = new Dictionary<string, JsonSerializer.Array>();

				for ( int k = 0; k < frames.size(); k++ ) {
					JsonSerializer sFrame = frames.getItem( k );
					// After "frames/" is removed, the first segment becomes the object's type "t"
					// and the rest name the object, the sequence and the frame.
					string filename = sFrame.getString( "filename", string.Empty ).Replace( "frames/", string.Empty );

					string[] parts = filename.Split( '/' );
					string type = parts[0];
					string[] rest = new string[parts.Length - 1];
					for ( int p = 0; p < rest.Length; p++ )
						rest[p] = parts[p + 1];
					parts = rest;

					// With one segment left, the name is split on '_'. "hero_walk" becomes
					// ["hero","walk",""], and a bare "hero" becomes ["hero","idle0"] below.
					if ( parts.Length == 1 ) {
						parts = parts[0].Split( '_' );
						if ( parts.Length == 2 )
							parts = new string[] { parts[0], parts[1], string.Empty };
					}

					// A filename with no segment after the type gives an empty array, so an error
					// is logged and the frame is skipped.
					if ( parts.Length < 2 ) {
						if ( parts.Length == 1 )
							parts = new string[] { parts[0], "idle0" };
						else {
							Debug.LogError( "Error: " + filename );
							continue;
						}
					}

					string objectName = parts[0];

					JsonSerializer sObject;
					JsonSerializer.Array sequences;
					if ( objectsMap.ContainsKey( objectName ) ) {
						sObject = objectsMap[objectName];
						sequences = sObject.getArray( "sequences" );
					} else {
						sObject = objects.addItem();
						objectsMap.Add( objectName, sObject );
						sObject.add( "name", objectName );
						sObject.add( "t", type );
						sequences = sObject.addArray( "sequences" );
					}

					// The middle segments are joined and the last one, taken as the frame name, is
					// dropped. "hero/walk/left/01" gives the sequence "walk/left".
					string sequenceName = parts[1];
					if ( parts.Length > 2 )
						for ( int i = 2; i < parts.Length - 1; i++ )
							sequenceName += "/" + parts[i];

					JsonSerializer.Array frArr;
					// The key is the plain concatenation of the object name and the sequence name.
					if ( sequencesMap.ContainsKey( objectName + sequenceName ) ) {
						frArr = sequencesMap[objectName + sequenceName];
					} else {
						JsonSerializer serSequence = sequences.addItem();
						serSequence.add( "name", sequenceName );
						serSequence.add( "fps", 30 );
						frArr = serSequence.addArray( "frames" );
						sequencesMap[objectName + sequenceName] = frArr;
					}

					JsonSerializer pivot = sFrame.getObject( "pivot" );
					JsonSerializer frame = sFrame.getObject( "frame" );
					JsonSerializer sourceSize = sFrame.getObject( "spriteSourceSize" );

					float w = sourceSize.getFloat( "w" );
					float h = sourceSize.getFloat( "h" );

					JsonSerializer frSer = frArr.addItem();
					JsonSerializer ssSize = sFrame.getObject( "sourceSize" );
					// For frames packed rotated, w and h are swapped so that v, cu and cv below
					// use the extents the frame occupies in the atlas.
					if ( sFrame.getBool( "rotated" ) ) {
						frSer.add( "r", 1 );
						float tmp = w;
						w = h;
						h = tmp;
					}

					// The pivot is measured from the trimmed rectangle's left and bottom edges.
					// Take a source of 100x100, a trim at x=10, y=20 with w=60, h=50, and a pivot
					// of 0.5,0.5. Then px = 0.5 - 0.1 = 0.4 and py = 0.5 - (100-50-20)/100 = 0.2.
					float px = ssSize.getFloat( "w" ) / 100.0f * pivot.getFloat( "x" ) - sourceSize.getFloat( "x" ) / 100.0f;
					float py = ssSize.getFloat( "h" ) / 100.0f * pivot.getFloat( "y" ) - ( ssSize.getFloat( "h" ) - sourceSize.getFloat( "h" ) - sourceSize.getFloat( "y" ) ) / 100.0f;

					frSer.add( "px", px );
					frSer.add( "py", py );

					frSer.add( "w", frame.getFloat( "w" ) / 100.0f );
					frSer.add( "h", frame.getFloat( "h" ) / 100.0f );

					float u = frame.getFloat( "x" ) / originWidth;
					// TexturePacker y counts from the top, so v is flipped. In a 512-high atlas, a
					// frame at y=100 with h=50 gives v = (512-50-100)/512.
					float v = ( originHeight - h - frame.getFloat( "y" ) ) / originHeight;

					float cu = w / originWidth;
					float cv = h / originHeight;

					frSer.add( "u", u );
					frSer.add( "v", v );
					frSer.add( "cu", cu );
					frSer.add( "cv", cv );
				}
			}
		}

		/// <summary>
		/// Parses the JSON and converts it only when a "meta" object is present. Otherwise the
		/// output still gets its header with an empty objects array.
		/// </summary>
		public static void importMeshAnimatorFromJSONs( string jsonFile ) {
			string dir = Path.GetDirectoryName( jsonFile );
			string name = Path.GetFileNameWithoutExtension( jsonFile );
			string outFile = dir + "/" + name + "MA.txt";

			if ( File.Exists( outFile ) )
				File.Delete( outFile );

			TextFile file = new TextFile( jsonFile, Encoding.ASCII );
			string fileContents = file.read();
			JsonSerializer json = new JsonSerializer();
			json.unSerialize( fileContents );

			JsonSerializer serializer = new JsonSerializer();

			serializer.add( "atlas", name );
			serializer.add( "ver", "1.0" );
			serializer.add( "format", "meshAnimator" );

			JsonSerializer.Array objects = serializer.addArray( "objects" );

			if ( json.getObject( "meta" ) != null ) {
				importMeshAnimatorFromJSON_TexturePacker( jsonFile, json, objects );
			}

			TextFile outputFile = new TextFile( outFile );
			outputFile.write( serializer.serializeWithoutIndent().Replace( "\n", string.Empty ).Replace( "\r", string.Empty ) );
		}

		/// <summary>
		/// Adds one index entry: the .txt file's folder relative to localePath plus its atlas name.
		/// For localePath "Assets/Resources/en", "Assets/Resources/en/Animation/hero/heroMA.txt"
		/// with atlas "hero" gives "Animation/hero/hero".
		/// </summary>
		private static void processMeshAnimatorFile( string txtFile, string localePath, JsonSerializer serializer, JsonSerializer.Array atlasesArray ) {
			TextFile outTypes = new TextFile( txtFile );
			string animationContentsOut = outTypes.read();
			JsonSerializer animation = new JsonSerializer();
			animation.unSerialize( animationContentsOut );

			// Files whose header lookups come back null are left out of the index.
			if ( animation.getString( "atlas", string.Empty ) == null || animation.getString( "ver", string.Empty ) == null || animation.getString( "format", string.Empty ) == null )
				return;

			string path = Path.GetDirectoryName( txtFile ).Replace( "\\", "/" ).Replace( localePath + "/", string.Empty ) + "/" + animation.getString( "atlas", string.Empty );

			atlasesArray.addItem().add( "path", path );
		}


		/// <summary>
		/// Turns the "pos" children of a movingPart into timed points relative to the element on
		/// top of myNodesStack. A nested movingPart triggers another round of image import with
		/// this image pushed as the parent.
		/// </summary>
		private static void importSplineAnimatorFromXMLsMovingPart( JsonSerializer serializer, XmlNode movingPart, Texture2D tex ) {
			JsonSerializer.Array poses = serializer.addArray( "points" );
			XmlNodeList children = movingPart.ChildNodes;
			for ( int i = 0; i < children.Count; i++ ) {
				XmlNode node = children.Item( i );
				if ( node.Name == "pos" ) {
					// The stack top is the enclosing animation or image. Its pivot, height and
					// offset turn absolute XML positions into positions relative to that parent.
					JsonSerializer serPoint = myNodesStack.peek();
					float px = serPoint.getFloat( "px" );
					float h = serPoint.getFloat( "h" ) - serPoint.getFloat( "py" );
					float ox = serPoint.getFloat( "ox" );
					float oy = serPoint.getFloat( "oy" );
					JsonSerializer poseSerializer = poses.addItem();
					if ( node.Attributes["time"] != null && !string.IsNullOrEmpty( node.Attributes["time"].Value ) )
						poseSerializer.add( "t", node.Attributes["time"].Value.ParseToFloat() );
					if ( node.Attributes["x"] != null && !string.IsNullOrEmpty( node.Attributes["x"].Value ) )
						poseSerializer.add( "x", node.Attributes["x"].Value.ParseToFloat() / 100.0f - px - ox );
					else
						poseSerializer.add( "x", -px - ox );

					if ( node.Attributes["y"] != null && !string.IsNullOrEmpty( node.Attributes["y"].Value ) )
						poseSerializer.add( "y", -node.Attributes["y"].Value.ParseToFloat() / 100.0f + h + oy );
					else
						poseSerializer.add( "y", h + oy );

					if ( node.Attributes["angle"] != null && !string.IsNullOrEmpty( node.Attributes["angle"].Value ) )
						poseSerializer.add( "r", -node.Attributes["angle"].Value.ParseToFloat() * 57.29578f );

					if ( node.Attributes["scaleX"] != null && !string.IsNullOrEmpty( node.Attributes["scaleX"].Value ) )
						poseSerializer.add( "sX", node.Attributes["scaleX"].Value.ParseToFloat() );

					if ( node.Attributes["scaleY"] != null && !string.IsNullOrEmpty( node.Attributes["scaleY"].Value ) )
						poseSerializer.add( "sY", node.Attributes["scaleY"].Value.ParseToFloat() );

					if ( node.Attributes["alpha"] != null && !string.IsNullOrEmpty( node.Attributes["alpha"].Value ) )
						poseSerializer.add( "a", node.Attributes["alpha"].Value.ParseToFloat() );
				} else if ( node.Name == "movingPart" ) {
					// The push makes the nested points read this image's values, and the pop
					// restores the previous parent for the remaining siblings.
					myNodesStack.push( serializer );
					importSplineAnimatorFromXMLsAnimation( serializer, movingPart, tex );
					myNodesStack.pop();
				}
			}
		}

		/// <summary>
		/// Each movingPart child becomes an image with its atlas rectangle, pivot and UVs, followed
		/// by that part's points.
		/// </summary>
		private static void importSplineAnimatorFromXMLsAnimation( JsonSerializer jsonAnimation, XmlNode animation, Texture2D tex ) {
			JsonSerializer.Array images = jsonAnimation.addArray( "images" );
			XmlNodeList children = animation.ChildNodes;
			for ( int i = 0; i < children.Count; i++ ) {
				XmlNode node = children.Item( i );
				if ( node.Name == "movingPart" ) {
					JsonSerializer image = images.addItem();

					float textureX = 0, textureY = 0, textureW = 0, textureH = 0;
					float offsetX = 0, offsetY = 0;
					if ( node.Attributes["texture"] != null ) {
						// The texture attribute holds six colon-separated fields: x, y, w, h,
						// offsetX and offsetY. For example, "10:20:30:40:5:6".
						string[] strTex = node.Attributes["texture"].Value.Split( ':' );

						textureX = strTex[0].ParseToFloat();
						textureY = strTex[1].ParseToFloat();
						textureW = strTex[2].ParseToFloat();
						textureH = strTex[3].ParseToFloat();
						offsetX = strTex[4].ParseToFloat();
						offsetY = strTex[5].ParseToFloat();
					}

					image.add( "ox", offsetX / 100.0f );
					image.add( "oy", offsetY / 100.0f );

					if ( node.Attributes["name"] != null && !string.IsNullOrEmpty( node.Attributes["name"].Value ) )
						image.add( "name", node.Attributes["name"].Value );

					if ( node.Attributes["moving_type"] != null && !string.IsNullOrEmpty( node.Attributes["moving_type"].Value ) )
						image.add( "type", node.Attributes["moving_type"].Value );

					if ( node.Attributes["order"] != null && !string.IsNullOrEmpty( node.Attributes["order"].Value ) )
						image.add( "order", node.Attributes["order"].Value.ParseToInt() );

					if ( node.Attributes["centerX"] != null && !string.IsNullOrEmpty( node.Attributes["centerX"].Value ) )
						image.add( "px", node.Attributes["centerX"].Value.ParseToFloat() / 100.0f - offsetX / 100.0f );
					else
						image.add( "px", -offsetX / 100.0f );

					// The pivot y is measured up from the image bottom. With h=40, centerY=10 and
					// offsetY=6, py = 0.4 - 0.1 + 0.06 = 0.36.
					if ( node.Attributes["centerY"] != null && !string.IsNullOrEmpty( node.Attributes["centerY"].Value ) )
						image.add( "py", textureH / 100.0f - node.Attributes["centerY"].Value.ParseToFloat() / 100.0f + offsetY / 100.0f );
					else
						image.add( "py", textureH / 100.0f + offsetY / 100.0f );

					image.add( "w", textureW / 100.0f );
					image.add( "h", textureH / 100.0f );

					float u = textureX / tex.width;
					// The texture y counts from the top, so v is flipped in the same way as in the
					// TexturePacker import.
					float v = ( tex.height - textureH - textureY ) / tex.height;

					float cu = textureW / tex.width;
					float cv = textureH / tex.height;

					image.add( "u", u );
					image.add( "v", v );
					image.add( "cu", cu );
					image.add( "cv", cv );
					importSplineAnimatorFromXMLsMovingPart( image, node, tex );
				}
			}
		}

		/// <summary>
		/// Imports spline animations from an XML file and writes them next to it.
		/// </summary>
		/// <param name="localePath">The locale resources folder</param>
		/// <param name="xmlFile">The animation file</param>
		public static void importSplineAnimatorFromXMLs( string localePath, string xmlFile ) {
			string dir = Path.GetDirectoryName( xmlFile );
			string name = Path.GetFileNameWithoutExtension( xmlFile );
			string outFile = dir + "/" + name + "MA.txt";

			if ( File.Exists( outFile ) )
				File.Delete( outFile );

			string path = dir.Replace( "\\", "/" ).Replace( localePath + "/", string.Empty );
			// The texture must be a common resource with the same name as the .aml file, at the
			// same path relative to localePath. Its width and height normalize all UVs.
			Texture2D tex = Core.resourceManager.getCommonResource<Texture2D>( Str.create( path + "/" + name ) ).resObject;

			TextFile file = new TextFile( xmlFile, Encoding.ASCII );
			string fileContents = file.read();
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver set, external DTDs and entities referenced by the file are not
			// fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml( fileContents );
			XmlNodeList rootNodeList = xmlDoc.GetElementsByTagName( "root" );
			// Without a root element, nothing is written, and any earlier output has already been
			// deleted.
			if ( rootNodeList == null || rootNodeList.Count == 0 )
				return;

			JsonSerializer serializer = new JsonSerializer();

			serializer.add( "atlas", name );
			serializer.add( "ver", "1.0" );
			serializer.add( "format", "splineAnimator" );

			JsonSerializer.Array animations = serializer.addArray( "animations" );

			XmlNodeList rootChildren = rootNodeList.Item( 0 ).ChildNodes;
			for ( int i = 0; i < rootChildren.Count; i++ ) {
				XmlNode node = rootChildren.Item( i );
				// Each Animation element needs id and time attributes. The pivot attributes are
				// optional, and pivotY is negated.
				if ( node.Name == "Animation" ) {
					JsonSerializer serMovingPart = animations.addItem();
					serMovingPart.add( "name", node.Attributes["id"].Value );
					serMovingPart.add( "t", node.Attributes["time"].Value.ParseToFloat() );
					if ( node.Attributes["pivotX"] != null && !string.IsNullOrEmpty( node.Attributes["pivotX"].Value ) )
						serMovingPart.add( "px", node.Attributes["pivotX"].Value.ParseToFloat() / 100.0f );

					if ( node.Attributes["pivotY"] != null && !string.IsNullOrEmpty( node.Attributes["pivotY"].Value ) )
						serMovingPart.add( "py", -node.Attributes["pivotY"].Value.ParseToFloat() / 100.0f );

					// The animation becomes the parent read by its top-level parts' points.
					myNodesStack.push( serMovingPart );
					importSplineAnimatorFromXMLsAnimation( serMovingPart, node, tex );
					myNodesStack.pop();
				}
			}

			TextFile outputFile = new TextFile( outFile );
			outputFile.write( serializer.serialize() );
		}

		/// <summary>
		/// Holds the chain of enclosing serializers during one spline import. Every push in this
		/// class is paired with a pop.
		/// </summary>
		private static FiniteStack<JsonSerializer> myNodesStack = new FiniteStack<JsonSerializer>( uint.MaxValue );


		/// <summary>
		/// Converts every supported file under localePath/Animation, then writes meshAnimator.txt
		/// there listing each generated atlas.
		/// </summary>
		private static void importAnimation( string localePath ) {
			string folder = localePath + "/Animation";
			if ( !Directory.Exists( folder ) ) {
				Debug.LogWarning( "AnimatorImporter, folder does not exist: " + folder );
				return;
			}

			// The converters run first so that the .txt scan below picks up the files they have
			// just written.
			string[] files = Directory.GetFiles( folder, "*.*", SearchOption.AllDirectories );
			for ( int i = 0; i < files.Length; i++ ) {
				string file = files[i];
				if ( file.EndsWith( ".lua" ) ) {
					importMeshAnimatorFromLua( file );
				} else if ( file.EndsWith( ".tpsheet" ) ) {
					importMeshAnimatorFromTPSheet( file );
				} else if ( file.EndsWith( ".json" ) ) {
					importMeshAnimatorFromJSONs( file );
				} else if ( file.EndsWith( ".aml" ) ) {
					importSplineAnimatorFromXMLs( localePath, file );
				}
			}

			JsonSerializer serializer = new JsonSerializer();

			JsonSerializer.Array atlasesArray = serializer.addArray( "atlases" );

			string[] animationFiles = Directory.GetFiles( folder, "*.txt", SearchOption.AllDirectories );
			for ( int i = 0; i < animationFiles.Length; i++ ) {
				// The index itself is skipped; every other .txt in the folder is read as an
				// animation file.
				if ( animationFiles[i].Contains( "meshAnimator.txt" ) )
					continue;

				string path = animationFiles[i].Replace( "\\", "/" );
				processMeshAnimatorFile( path, localePath, serializer, atlasesArray );
			}

			string meshAnimatorFile = folder + "/meshAnimator.txt";
			TextFile textFile = new TextFile( meshAnimatorFile );
			textFile.write( serializer.serialize() );
		}



		/// <summary>
		/// These are line markers in the Lua source: the start of a sequence and the closing line
		/// that carries its fps.
		/// </summary>
		private const string BEGIN_SEQUENCE = "texinfo = createTextureInfoEx('";
		private const string BEGIN_SEQUENCE_INFO = "addTextureInfoExNodes(texinfo";

		private const string FRAMES = "frames, ";

		/// <summary>
		/// Adds one sequence starting at lines[index] and returns the index of the line after its
		/// closing info line. If no closing line is found, it returns index + 1 and the sequence
		/// has no fps.
		/// </summary>
		private static int importMeshAnimatorSequenceFromLua( JsonSerializer.Array sequences, string[] lines, int index ) {
			string line = lines[index].Trim();
			// Drops the prefix and takes the name up to the closing quote.
			string name = line.Substring( BEGIN_SEQUENCE.Length, line.IndexOf( '\'', BEGIN_SEQUENCE.Length ) - BEGIN_SEQUENCE.Length );
			JsonSerializer serializerSequence = sequences.addItem();
			serializerSequence.add( "name", name );

			JsonSerializer.Array frames = serializerSequence.addArray( "frames" );

			for ( int i = index + 1; i < lines.Length; i++ ) {
				line = lines[i].Trim();
				if ( line.StartsWith( BEGIN_SEQUENCE_INFO ) ) {
					// The fps is the text between "frames, " and the first ")". For example,
					// "addTextureInfoExNodes(texinfo, frames, 24)" gives 24.
					int start1 = line.IndexOf( FRAMES ) + FRAMES.Length;
					int end1 = line.IndexOf( ")" );
					string fpsStr = line.Substring( start1, end1 - start1 );
					int fps = fpsStr.ParseToInt();

					serializerSequence.add( "fps", fps );
					return i + 1;
				}

				// Each line containing "u=" is one frame. Its dx, dy, w and h are pixels turned
				// into units, while u, v, cu and cv are copied as they are.
				if ( line.Contains( "u=" ) ) {
					JsonSerializer serializerFrame = frames.addItem();
					serializerFrame.add( "px", getValueFromLua( line, "dx=", 100 ) );
					serializerFrame.add( "py", getValueFromLua( line, "dy=", 100 ) );
					serializerFrame.add( "w", getValueFromLua( line, "w=", 100 ) );
					serializerFrame.add( "h", getValueFromLua( line, "h=", 100 ) );
					serializerFrame.add( "u", getValueFromLua( line, "u=" ) );
					serializerFrame.add( "v", getValueFromLua( line, "v=" ) );
					serializerFrame.add( "cu", getValueFromLua( line, "cu=" ) );
					serializerFrame.add( "cv", getValueFromLua( line, "cv=" ) );
				}
			}
			return index + 1;
		}

		public static void importAnimation() {
			// Each top-level folder of Assets/Resources is treated as a locale path, with
			// backslashes normalized to '/'.
			string[] localesPath = Directory.GetDirectories( "Assets/Resources", "*.*", SearchOption.TopDirectoryOnly );
			for ( int i = 0; i < localesPath.Length; i++ ) {
				string localePath = localesPath[i].Replace( "\\", "/" );
				importAnimation( localePath );
			}
		}
	}
}
