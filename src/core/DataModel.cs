using System.Collections.Generic;
using ni.game.gameresources;
using ni.game.logic;
using ni.serialization;
using ni.utils.str;

namespace ni.core
{
	/// <summary>
	/// The game's data, read from Config/gameData: "resources" (each a GameResource, which becomes
	/// a logic variable), "descriptors" (each {"file": path of a descriptor file}) and
	/// "craftRecipes" (each a recipe). Resources load first, because descriptors and recipes
	/// build rules on their variables while they load.
	/// </summary>
	public class DataModel
	{
		private static readonly Str strConfigGameData = Str.create("Config/gameData");

		private Dictionary<Str, GameResource> myResources = new Dictionary<Str, GameResource>();
		private Dictionary<GameObjectDescriptor, string> myDescriptorFiles = new Dictionary<GameObjectDescriptor, string>();

		public DataModel()
		{
		}

		public virtual void load()
		{
			JsonSerializer gameData = JsonSerializer.createFromTextFile(strConfigGameData, true);

			JsonSerializer.Array resources = gameData.getArray("resources");
			for (int i = 0; resources != null && i < resources.size(); i++)
			{
				GameResource resource = new GameResource();
				resource.unSerialize(resources.getItem(i));
				myResources[resource.getName()] = resource;
			}

			JsonSerializer.Array descriptors = gameData.getArray("descriptors");
			for (int i = 0; descriptors != null && i < descriptors.size(); i++)
			{
				string file = descriptors.getItem(i).getString("file");
				GameObjectDescriptor descriptor = new GameObjectDescriptor();
				descriptor.unSerialize(JsonSerializer.createFromTextFile(Str.create(file), true));
				Core.gameObjectDescriptorManager.registerDescriptor(descriptor);
				myDescriptorFiles[descriptor] = file;
			}

			JsonSerializer.Array craftRecipes = gameData.getArray("craftRecipes");
			for (int i = 0; craftRecipes != null && i < craftRecipes.size(); i++)
			{
				Core.gameObjectDescriptorManager.registerCraftDescriptor(craftRecipes.getItem(i));
			}
		}

		/// <summary>
		/// Null for a name that is no game resource.
		/// </summary>
		public GameResource getResource(Str name)
		{
			GameResource resource;
			myResources.TryGetValue(name, out resource);
			return resource;
		}

		/// <summary>
		/// The descriptor's file relative to Application.dataPath, without ".txt"
		/// ("Resources/Common/Data/Descriptors/x"); null for a descriptor not loaded here.
		/// </summary>
		public string getGameObjectDescriptorFileName(GameObjectDescriptor descriptor)
		{
			string file;
			if (!myDescriptorFiles.TryGetValue(descriptor, out file))
			{
				return null;
			}
			return "Resources/Common/" + file;
		}
	}
}
