/*
 * A feature whose trigger opens a menu instead of running actions. It loads nested features
 * through FeatureFabric, so menu entries may themselves be menus, and its doActions fires
 * ShowFeaturesMenuEvent.
 */
using ni.@async;
using ni.algo.collection;
using ni.ee;
using ni.events;
using ni.serialization;

namespace ni.game.logic.features
{
	public class FeaturesMenuFeature : FeatureBase
	{
		private AutoArray<FeatureBase> myFeaturesInMenu = new AutoArray<FeatureBase>(8);

		public FeaturesMenuFeature()
		{
			
		}

		public AutoArray<FeatureBase> getFeaturesInMenu()
		{
			return myFeaturesInMenu;
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);

			// A missing featuresInMenu array leaves the menu empty.
			JsonSerializer.Array featuresInMenu = json.getArray("featuresInMenu");
			if (featuresInMenu != null) {
				for (int i = 0; i < featuresInMenu.size(); ++i) {
					JsonSerializer featureJson = featuresInMenu.getItem(i);
					myFeaturesInMenu.add(FeatureFabric.loadFromJson(featureJson));
				}
			}
		}

		public override void bind(Entity entity)
		{
			base.bind(entity);
		}

		public override void unbind(Entity entity)
		{
			base.unbind(entity);
		}

		/// <summary>
		/// Replaces the base behaviour entirely: the feature's own actions are not run and
		/// completed is not invoked here.
		/// </summary>
		public override void doActions(Entity entity, VoidDelegate completed)
		{
			Core.eventRouter.fireEvent(new ShowFeaturesMenuEvent(this, entity));
		}
	}
}
