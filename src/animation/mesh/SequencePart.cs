/*
 * Plain record tying a MeshAnimator part to its sequence names and two SequenceAlignment settings.
 */
using ni.utils.str;

namespace ni.animation.mesh
{
    public class SequencePart
    {
		public Str mySequenceName;
		public Str myOriginalSequenceName;
		public SequenceAlignment myAlignment;
		public MeshAnimator mySequencePart;
		public SequenceAlignment myTimeAlignment;
	}
}
