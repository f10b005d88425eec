// Stand-in for the Unity engine's Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> childrenList = new List<Transform>();
		private Transform myParent;
		private Vector3 myLocalPosition = Vector3.zero;
		private Quaternion myLocalRotation = Quaternion.identity;
		private Vector3 myLocalScale = Vector3.one;

		public Transform parent
		{
			get { return myParent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return myParent == null ? this : myParent.root; }
		}

		public int childCount
		{
			get { return childrenList.Count; }
		}

		/// <summary>
		/// An index outside 0..childCount-1 throws the list's ArgumentOutOfRangeException in this
		/// stub, where Unity throws a UnityException ("Transform child out of bounds").
		/// </summary>
		public Transform GetChild(int index)
		{
			return childrenList[index];
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == myParent)
			{
				return;
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			List<MonoBehaviour> before = gameObject.behavioursActiveInHierarchy();
			setParentRaw(p);
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
				myLocalScale = new Vector3(div(worldScale.x, parentScale.x), div(worldScale.y, parentScale.y), div(worldScale.z, parentScale.z));
			}
			List<MonoBehaviour> after = gameObject.behavioursActiveInHierarchy();
			foreach (MonoBehaviour b in before)
			{
				if (!after.Contains(b))
				{
					b.deactivate();
				}
			}
			foreach (MonoBehaviour b in after)
			{
				if (!before.Contains(b))
				{
					b.activate();
				}
			}
		}

		/// <summary>Puts a RectTransform with this transform's place, parent and children in its stead.</summary>
		internal RectTransform toRect()
		{
			if (this is RectTransform self)
			{
				return self;
			}
			RectTransform rect = new RectTransform();
			rect.attach(gameObject);
			rect.myParent = myParent;
			rect.myLocalPosition = myLocalPosition;
			rect.myLocalRotation = myLocalRotation;
			rect.myLocalScale = myLocalScale;
			rect.childrenList.AddRange(childrenList);
			foreach (Transform child in childrenList)
			{
				child.myParent = rect;
			}
			if (myParent != null)
			{
				myParent.childrenList[myParent.childrenList.IndexOf(this)] = rect;
			}
			gameObject.componentsList[0] = rect;
			myIsDestroyed = true;
			return rect;
		}

		private static float div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		internal void setParentRaw(Transform p)
		{
			if (myParent != null)
			{
				gameObject.myScene = root.gameObject.myScene;
				myParent.childrenList.Remove(this);
			}
			myParent = p;
			if (p != null)
			{
				p.childrenList.Add(this);
			}
		}

		public Vector3 localPosition
		{
			get { return myLocalPosition; }
			set { myLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return myLocalRotation; }
			set { myLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return myLocalScale; }
			set { myLocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return myLocalRotation.eulerAngles; }
			set { myLocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return myParent == null ? myLocalPosition : myParent.localToWorldMatrix.MultiplyPoint3x4(myLocalPosition); }
			set { myLocalPosition = myParent == null ? value : myParent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return myParent == null ? myLocalRotation : myParent.rotation * myLocalRotation; }
			set { myLocalRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return myParent == null ? myLocalScale : Vector3.Scale(myParent.lossyScale, myLocalScale); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(myLocalPosition, myLocalRotation, myLocalScale);
				return myParent == null ? local : myParent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return worldToLocalMatrix.MultiplyPoint3x4(p);
		}
	}
}
