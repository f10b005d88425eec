using System;

namespace ni.game.based
{
	/// <summary>
	/// Makes the object for a window path registered with the window manager.
	/// </summary>
	public interface IBaseObjectFabric
	{
		/// <summary>
		/// Whether the window's file is loaded into the new instance.
		/// </summary>
		bool needLoadFromFile();

		BaseObject createInstance();

		void destroyInstance(BaseObject instance);

		/// <summary>
		/// The class of the instances.
		/// </summary>
		Type getType();
	}
}
