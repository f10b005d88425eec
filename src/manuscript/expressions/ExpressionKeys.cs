/*
 * Interned Str constants for the script commands, created once when this class is first used and
 * visible only to the class and its subclasses, since they are protected static members of an
 * abstract class. Keeping each spelling in one place means the reading and writing of a command
 * agree on it. The values are case-sensitive text, so changing one changes what scripts must
 * contain.
 */
using ni.utils.str;

namespace ni.manuscript.expressions
{
	/// <summary>
	/// Command names and JSON keys of the script commands, which the commands name unqualified; each
	/// value is the name without its "str_" prefix.
	/// </summary>
	public abstract class ExpressionKeys
	{
		/// <summary>
		/// Manuscript builds its prototype table with Dictionary.Add keyed by each command's
		/// getCommand text, so that text must differ between commands or building the table throws.
		/// </summary>
		protected static readonly Str str_closeTutorialBox = Str.create("closeTutorialBox");
		protected static readonly Str str_closeFogScreen = Str.create("closeFogScreen");
		protected static readonly Str str_addTutorialObject = Str.create("addTutorialObject");
		protected static readonly Str str_addAll = Str.create("addAll");
		protected static readonly Str str_addTutorialArrow = Str.create("addTutorialArrow");
		protected static readonly Str str_pointObject = Str.create("pointObject");
		protected static readonly Str str_distance = Str.create("distance");
		protected static readonly Str str_createMeshAnimator = Str.create("createMeshAnimator");
		/// <summary>
		/// Manuscript and VarExpression read and write "name" as a plain string, so this value must
		/// keep that same spelling.
		/// </summary>
		protected static readonly Str str_name = Str.create("name");
		protected static readonly Str str_sequence = Str.create("sequence");
		protected static readonly Str str_objName = Str.create("objName");
		protected static readonly Str str_camera = Str.create("camera");
		/// <summary>
		/// x, y and z are single lowercase letters, and keys are matched exactly, so "X" in a
		/// script would not be found and the getter's default would be used.
		/// </summary>
		protected static readonly Str str_x = Str.create("x");
		protected static readonly Str str_y = Str.create("y");
		protected static readonly Str str_z = Str.create("z");
		protected static readonly Str str_scaleX = Str.create("scaleX");
		protected static readonly Str str_scaleY = Str.create("scaleY");
		protected static readonly Str str_angle = Str.create("angle");
		protected static readonly Str str_bind = Str.create("bind");
		protected static readonly Str str_hue = Str.create("hue");
		protected static readonly Str str_saturation = Str.create("saturation");
		protected static readonly Str str_lightness = Str.create("lightness");
		protected static readonly Str str_alpha = Str.create("alpha");
		protected static readonly Str str_useAsTint = Str.create("useAsTint");
		protected static readonly Str str_useTiling = Str.create("useTiling");
		protected static readonly Str str_tilingWidthPixels = Str.create("tilingWidthPixels");
		protected static readonly Str str_tilingHeightPixels = Str.create("tilingHeightPixels");
		protected static readonly Str str_tilingScaleX = Str.create("tilingScaleX");
		protected static readonly Str str_tilingScaleY = Str.create("tilingScaleY");
		protected static readonly Str str_changeSequence = Str.create("changeSequence");
		protected static readonly Str str_checkSequence = Str.create("checkSequence");
		protected static readonly Str str_goto = Str.create("goto");
		protected static readonly Str str_timeout = Str.create("timeout");
		protected static readonly Str str_findByObjName = Str.create("findByObjName");
		protected static readonly Str str_findAll = Str.create("findAll");
		protected static readonly Str str_findByLabel = Str.create("findByLabel");
		protected static readonly Str str_checkPathToEntity = Str.create("checkPathToEntity");
		protected static readonly Str str_destroy = Str.create("destroy");
		protected static readonly Str str_destroyMA = Str.create("destroyMA");
		protected static readonly Str str_darkenAllObjects = Str.create("darkenAllObjects");
		protected static readonly Str str_checkObjectDeleted = Str.create("checkObjectDeleted");
	}
}
