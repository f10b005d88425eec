namespace ni.game.based {

    /// <summary>
    /// A BaseObject added to another object's GameObject to give it one feature, such as a camera
    /// effect; it has the BaseObject life cycle and nothing more.
    /// </summary>
    public class FeatureObject : BaseObject {
    }
}
