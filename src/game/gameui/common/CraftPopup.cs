using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic.craft;

namespace ni.game.gameui.common
{
	/// <summary>
	/// The HUD's craft offer. When the level finds a recipe worth making (CraftRecipeTimeToUseEvent)
	/// it shows the recipe's product ("CraftText", the locale key "%&lt;recipe&gt;%") and fires
	/// ShowCraftPopupEvent; its "CraftButton" completes the craft and hides it. One offer at a
	/// time; a level unload hides it.
	/// </summary>
	public class CraftPopup : DisplayObject
	{
		private CraftRecipe myRecipe;

		public CraftPopup()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			TextObjectTMP text = getChildByName<TextObjectTMP>("CraftText");
			getChildByName<NIButtonMesh>("CraftButton").addListener(delegate (NIButtonBaseMesh button)
			{
				if (myRecipe != null && myRecipe.completeCraft())
				{
					hide();
				}
			});

			listenEvents<CraftRecipeTimeToUseEvent>(delegate (CraftRecipeTimeToUseEvent evt)
			{
				if (myRecipe == null)
				{
					myRecipe = evt.RECIPE;
					text.setText("%" + myRecipe.getName().String + "%");
					setActive(true);
					Core.eventRouter.fireEvent(new ShowCraftPopupEvent());
				}
			});

			listenEvents<LevelUnLoadedEvent>(delegate
			{
				hide();
			});
		}

		private void hide()
		{
			myRecipe = null;
			setActive(false);
		}
	}
}
