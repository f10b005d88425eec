using System.Collections.Generic;
using ni.algo.collection;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.briefings;
using ni.manuscript.expressions.functions;
using ni.utils.str;
using UnityEngine;

namespace ni.game.tutorial
{
	/// <summary>
	/// State of the tutorial steps that scripts drive: the objects a step points at, its arrows,
	/// its speech balloon and the darkening of the level around them.
	/// </summary>
	public static class TutorialManager
	{
		/// <summary>
		/// Logic variable, above 0 while a tutorial runs.
		/// </summary>
		public static readonly Str strIsTutorialActive = Str.create("isTutorialActive");
		/// <summary>
		/// Blackboard key of an entity's HSLA from before it was darkened.
		/// </summary>
		public static readonly Str str_tutorial_originObjectColor = Str.create("tutorial_originObjectColor");
		/// <summary>
		/// Key of the destroy handler that undoes a darkening.
		/// </summary>
		public static readonly Str str_tutorialDarken = Str.create("tutorialDarken");

		private static readonly List<GameObject> myObjects = new List<GameObject>();
		private static readonly List<GameObject> myArrows = new List<GameObject>();

		/// <summary>
		/// The objects the current step points at, in the order added; destroyed ones read as null.
		/// </summary>
		public static List<GameObject> getObjects()
		{
			return myObjects;
		}

		/// <summary>
		/// Adds the GameObject of the entity's mesh animator; an entity without one is ignored.
		/// </summary>
		public static void addObject(Entity entity)
		{
			MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if (meshAnimatorComponent != null && meshAnimatorComponent.meshAnimator != null)
			{
				addObject(meshAnimatorComponent.meshAnimator.getBaseObject().gameObject);
			}
		}

		public static void addObject(GameObject gameObject)
		{
			myObjects.Add(gameObject);
		}

		/// <summary>
		/// Keeps the arrow until the step's balloon is removed.
		/// </summary>
		public static void addArrow(GameObject arrow)
		{
			myArrows.Add(arrow);
		}

		/// <summary>
		/// Ends the current step: destroys the speech balloons and arrows and forgets the pointed
		/// objects.
		/// </summary>
		public static void removeBalloon()
		{
			foreach (DialogBox balloon in Object.FindObjectsOfType<DialogBox>())
			{
				balloon.destroy();
			}

			for (int i = 0; i < myArrows.Count; i++)
			{
				if (myArrows[i] != null)
				{
					based.BaseObject.destroy(myArrows[i]);
				}
			}

			myArrows.Clear();
			myObjects.Clear();
		}

		/// <summary>
		/// Gives every darkened entity its colour back, restores the texts, and removes the fog
		/// window.
		/// </summary>
		public static void closeFogScreen()
		{
			AutoArray<Entity> entities = Core.entityEngine.getEntitiesFor(
				Group.all(typeof(MeshAnimatorComponent), typeof(BlackboardComponent)).get());
			for (int i = 0; i < entities.size(); i++)
			{
				EntityUtils.removeDarken(entities[i]);
			}

			Core.eventRouter.fireEvent(new DarkenEvent(false));
			Core.windowManager.removeFogScreen();
		}

		/// <summary>
		/// Darkens the animator with the configured HSLA (keeping its alpha) and returns the HSLA it
		/// had. Destroying the animator's object before the darkening is undone restores that HSLA.
		/// </summary>
		public static Vector4 setDarkenHSLA(MeshAnimator meshAnimator)
		{
			Vector4 original = meshAnimator.getHSLA();
			meshAnimator.setHSLA(new Vector4(SystemConstants.DarkenHSLAHue, SystemConstants.DarkenHSLASaturation,
				SystemConstants.DarkenHSLALightness, original.w));
			meshAnimator.getBaseObject().addDestroyHandler(() => meshAnimator.setHSLA(original), str_tutorialDarken);
			return original;
		}
	}
}
