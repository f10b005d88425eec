/*
 * Gives fixed project folder and file paths under Assets/Resources as static read-only properties,
 * so other code can refer to them by name. The values are relative, so they resolve against the
 * process's current directory. They have no trailing slash, so a file name needs a '/' before it,
 * as IconsCEPath does.
 */
using ni.io.file;
using ni.utils.str;

namespace ni.io.file
{
	public abstract class STDPath
	{
		public static string LoggerConfigPath
		{
			get
			{
				return "Assets/Resources/Common/Config/loggerConfig.txt";
			}
		}

		///////////////////////////////////////////////////////////////////

		public static string Config
		{
			get
			{
				return "Assets/Resources/Common/Config";
			}
		}

		///////////////////////////////////////////////////////////////////

		public static string DataPath
		{
			get
			{
				return "Assets/Resources/Common/Data";
			}
		}

		///////////////////////////////////////////////////////////////////

		public static string LevelsPath
		{
			get
			{
				return "Assets/Resources/Common/Data/Levels";
			}
		}

		///////////////////////////////////////////////////////////////////

		public static string ExtraContentPath
		{
			get
			{
				return "Assets/Resources/Common/Extra";
			}
		}

		///////////////////////////////////////////////////////////////////

		public static string AssetsResourcesCommonTexturesPath
		{
			get
			{
				return "Assets/Resources/Common/Textures";
			}
		}

		///////////////////////////////////////////////////////////////////

		public static string AssetsResourcesPath
		{
			get
			{
				return "Assets/Resources";
			}
		}

		///////////////////////////////////////////////////////////////////

		public static string IconsPath
		{
			get
			{
				return "Assets/Resources/Common/Icons";
			}
		}

		///////////////////////////////////////////////////////////////////

		public static string IconsCEPath
		{
			get
			{
				// Built from ExtraContentPath, giving "Assets/Resources/Common/Extra/IconsCE". It
				// follows any change to that property, unlike the other paths, which are literals.
				return ExtraContentPath + "/IconsCE";
			}
		}

		///////////////////////////////////////////////////////////////////

		public static string IconsSEPath
		{
			get
			{
				// Sits directly under Common, not under Extra like IconsCEPath.
				return "Assets/Resources/Common/IconsSE";
			}
		}
	}
}
