/*
 * Event fired by FeaturesMenuFeature.doActions, carrying the menu feature and the entity it was
 * triggered on.
 */
using ni.ee;
using ni.events;

namespace ni.game.logic.features
{
	public class ShowFeaturesMenuEvent : AbstractEvent
	{
		public FeaturesMenuFeature myFeaturesMenuFeature = null;
		public Entity myEntity = null;

		public ShowFeaturesMenuEvent(FeaturesMenuFeature featuresMenuFeature, Entity entity)
		{
			myFeaturesMenuFeature = featuresMenuFeature;
			myEntity = entity;
		}
	}
}
