/*
 * Loads levels through the DraculaLevel level object, checks their entity layers, spots and spot
 * graph, and saves them to a temporary file that is loaded again and compared with the first load.
 * Each test first boots the game with Game.run, because a level's triggers and objects need the
 * game data the boot loads. Each test deletes its temporary file in a finally block, so a failed
 * assertion leaves no file behind. The load helper builds every level here, and z and describe
 * reduce entities to plain values that can be compared across two loads.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using dracula;
using ni;
using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	[Collection("Core")]
	public class LevelTests
	{
		[Fact]
		public void levelFileLoadsItsEntityLayersAndSpotsAndSavesToAFileThatLoadsAgain()
		{
			// The level's triggers and objects need the game data that the boot loads.
			Game.run();

			EELevelObject level = load("Data/Levels/level001");
			// These are the engine's entities that have a NameComponent. Every entity of the ten
			// layers must be among them, so loading a level registers its entities with
			// Core.entityEngine.
			AutoArray<Entity> inEngine = Core.entityEngine.getEntitiesFor(Group.all(typeof(NameComponent)).get());
			for (int layer = 0; layer < 10; layer++)
			{
				Assert.NotEmpty(level.getEntities(layer));
				foreach (Entity entity in level.getEntities(layer))
				{
					Assert.Contains(entity, inEngine.getData());
				}
			}
			// Later layers are nearer the camera.
			Assert.True(z(level.getEntities(1)[0]) < z(level.getEntities(0)[0]));

			// The two probe points each resolve to their nearest spot. They must be different
			// spots, and the right one's graph node must appear among the left node's links.
			Assert.Equal(8, level.getSpots().size());
			Spot left = level.findNearestSpot(new Vector3(-1.2f, -1.4f, 0f));
			Spot right = level.findNearestSpot(new Vector3(0.3f, -1.5f, 0f));
			Assert.NotSame(left, right);
			Assert.Contains(level.getSpotGraph().getNode(right.mySpotData), level.getSpotGraph().getNode(left.mySpotData).getLinks());

			// The file is written under Assets/Resources/Common, but load takes the path without
			// that folder and without .txt, so Data/Levels/tempLevel names the same file.
			string path = "Assets/Resources/Common/Data/Levels/tempLevel.txt";
			try
			{
				level.save(path);
				EELevelObject again = load("Data/Levels/tempLevel");
				for (int layer = 0; layer < 10; layer++)
				{
					// Layers are compared by type name and x,y in order, because the reloaded
					// entities are new objects.
					Assert.Equal(describe(level.getEntities(layer)), describe(again.getEntities(layer)));
				}
				Assert.Equal(8, again.getSpots().size());
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void levelTriggerParameterIsSavedWithTheLevel()
		{
			Game.run();
			string path = "Assets/Resources/Common/Data/Levels/tempLevelTrigger.txt";
			try
			{
				load("Data/Levels/level002").save(path);
				// The craft.open trigger names its recipe in the parameter.
				Assert.Equal("plank", load("Data/Levels/tempLevelTrigger").getTriggers()[0].getParameter());
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void aLevelWithOnlyComicsSavesThemToAFileThatLoadsThemAgain()
		{
			Game.run();
			string path = "Assets/Resources/Common/Data/Levels/tempLevel.txt";
			// The scenarios are removed back to front, so each RemoveAt leaves the indexes still
			// to be visited unchanged. Only the scenario named afterwordComics is kept.
			JsonNode json = JsonNode.Parse(File.ReadAllText("Assets/Resources/Common/Data/Levels/level002.txt"));
			JsonArray scenarios = json["scenarios"].AsArray();
			for (int i = scenarios.Count - 1; i >= 0; i--)
			{
				if ((string)scenarios[i]["name"] != "afterwordComics")
				{
					scenarios.RemoveAt(i);
				}
			}
			try
			{
				File.WriteAllText(path, json.ToJsonString());
				// The hand-edited file is loaded and saved over itself, then loaded once more, so
				// the frame count checks what save wrote rather than the edited JSON.
				load("Data/Levels/tempLevel").save(path);
				Assert.Equal(2, load("Data/Levels/tempLevel").getAfterwordComics().getFramesCount());
			}
			finally
			{
				File.Delete(path);
			}
		}

		private static EELevelObject load(string path)
		{
			// The returned level object is cast to EELevelObject, which the tests need for their
			// layer, spot, trigger and save calls.
			EELevelObject level = (EELevelObject)LevelObject.createLevelObject(typeof(DraculaLevel));
			level.loadFromFile(Str.create(path));
			return level;
		}

		private static float z(Entity entity)
		{
			// This is the transform's z; the layer check expects it to fall as the layer number
			// rises.
			return entity.getComponent<TransformDataComponent>(TransformDataComponent.index).z;
		}

		private static List<string> describe(List<Entity> entities)
		{
			List<string> result = new List<string>();
			foreach (Entity entity in entities)
			{
				TransformDataComponent tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
				result.Add(entity.getComponent<NameComponent>(NameComponent.index).GameObjectType.String + "@" + tdc.x + "," + tdc.y);
			}
			return result;
		}
	}
}
