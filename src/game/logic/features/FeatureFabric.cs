/*
 * Maps feature names to factory delegates and creates features from JSON by their "name" field.
 * The static constructor registers six built-in types. registerFeatureFabric adds or overwrites an
 * entry, so a later registration under the same name replaces the earlier one.
 */
using ni.algo.collection;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.features
{
	public static class FeatureFabric
	{
		public delegate FeatureBase FeatureFabricDelegate();

		private static HashMap<Str, FeatureFabricDelegate> myFeaturesMap = null;

		static FeatureFabric()
		{
			myFeaturesMap = new HashMap<Str, FeatureFabricDelegate>();
			myFeaturesMap[Str.create("queueForWork")] = () => { return new QueueForWorkFeature(); };
			myFeaturesMap[Str.create("workerBase")] = () => { return new WorkerBaseFeature(); };
			myFeaturesMap[Str.create("idleAnimation")] = () => { return new IdleAnimationFeature(); };
			myFeaturesMap[Str.create("autoCheckCost")] = () => { return new AutoCheckCostFeature(); };
			myFeaturesMap[Str.create("checkDistance")] = () => { return new CheckDistanceFeature(); };
			myFeaturesMap[Str.create("featuresMenu")] = () => { return new FeaturesMenuFeature(); };
		}

		public static void registerFeatureFabric(Str name, FeatureFabricDelegate fabricMethod)
		{
			myFeaturesMap[name] = fabricMethod;
		}

		/// <summary>
		/// An unregistered name yields a plain FeatureBase. In either case the virtual loadFromJson
		/// then lets the subclass read its extra fields.
		/// </summary>
		public static FeatureBase loadFromJson(JsonSerializer featureJson)
		{
			FeatureBase feature;
			Str name = featureJson.getStr("name");
			FeatureFabricDelegate fabricMethod = myFeaturesMap[name];
			if (fabricMethod != null) {
				feature = fabricMethod();
			} else {
				feature = new FeatureBase();
			}
			feature.loadFromJson(featureJson);
			return feature;
		}
	}
}
