/*
 * Advances each entity's mesh animator on every tick, first pointing it at a camera index derived
 * from the entity's eight-way orientation when it has one.
 */
using ni.ee.components;
using ni.time;

namespace ni.ee.systems
{
    public class MeshAnimationSystem : IteratingSystem
    {
        public MeshAnimationSystem() : base(Group.all(typeof(MeshAnimatorComponent)).get()) {}

        protected override void processEntity(Entity entity, float deltaTime)
        {
            MeshAnimatorComponent animComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            var anim = animComponent.meshAnimator;

            Orientation8PositionsComponent orientComponent = entity.getComponent<Orientation8PositionsComponent>(Orientation8PositionsComponent.index);
            // Orientation is optional: without the component the animator keeps its current camera
            // index.
            if (orientComponent != null)
            {
                int cameraIndex = orientComponent.convertOrientation();
                anim.setCameraIndex(cameraIndex);
            }

            // The deltaTime argument is ignored; the animator gets both the general and the
            // gameplay delta from TimeManager.
            anim.update(TimeManager.deltaTime, TimeManager.deltaTimeForGameplay);
        }
	}
}
