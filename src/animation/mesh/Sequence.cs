/*
 * Sequence only holds data: an index, a frame rate, its frames, camera sequences, three lists of
 * SequencePart, a shadow part and an end-of-animation delegate, with no behaviour of its own.
 */
using ni.algo.collection;
using ni.utils.str;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using ni.@async;

namespace ni.animation.mesh
{
	public class Sequence
	{
		public int myIndex;
		public int myFPS;
		public Frame[] myFrames;
		public AutoArray<Sequence> myCameras;
		public List<SequencePart> mySequenceParts;
		public List<SequencePart> myInSequenceParts;
		public List<SequencePart> myOutSequenceParts;
		public SequencePart myShadow;
        public BoolDelegate myEndOfAnimation;
    }
}
