/*
 * Pools Unity Mesh objects and builds plane and circle meshes from the pool. getMesh pops a free
 * mesh or creates one and records it in a busy set; freeMesh takes it out of that set, clears it,
 * renames it "free" and pushes it back onto the free stack. report logs busy meshes grouped by
 * name in ascending order of count, and getMeshCount adds up both pools.
 */
using ni.algo.collection;
using ni.events;
using ni.game.based;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ni.utils.mesh {
	public static class MeshUtils {

		#region meshes
		
		private static FiniteStack < Mesh > myFreeMeshes = new FiniteStack < Mesh > ( uint.MaxValue );

		public static Mesh getMesh ( ) {
			Mesh freeMesh = myFreeMeshes.pop ( );
			// A null pop is treated as an empty pool.
			if ( freeMesh == null ) {
				freeMesh = new Mesh ( );
			}

			myBusyMeshes.Add ( freeMesh );
			return freeMesh;
		}

		public static void freeMesh ( Mesh mesh ) {
			if ( mesh != null ) {
				myBusyMeshes.Remove ( mesh );
				mesh.Clear ( );
				mesh.name = "free";
				myFreeMeshes.push ( mesh );
			}
		}

		private static HashSet < Mesh > myBusyMeshes = new HashSet < Mesh > ( );


		public static void report ( ) {
			Debug.LogError ( "report" );
			HashMap < string, int > hs = new HashMap < string, int > ( );

			foreach ( var item in myBusyMeshes ) {
				hs [ item.name ] ++;
			}
			
			List < HashMap < string, int >.Entry > list = new List < HashMap < string, int >.Entry > ( );
			var hsEnumerator = hs.GetEnumerator ( );

			while ( hsEnumerator.MoveNext ( ) ) {
				var v = hsEnumerator.Current as HashMap < string, int >.Entry;
				list.Add ( v );
			}

			list.Sort ( new CMP ( ) );

			for ( int i = 0; i < list.Count; i ++ ) {
				var v = list [ i ];
				Debug.LogError ( v.Key + " = " + v.Value );
			}
		}

		public class CMP : Comparer < HashMap < string, int >.Entry > {

			public override int Compare ( HashMap < string, int >.Entry x, HashMap < string, int >.Entry y ) {
				// Counts are non-negative, so subtracting them sorts ascending without overflow.
				return x.Value - y.Value;
			}
		}

		public static int getMeshCount ( ) {
			return myFreeMeshes.Count + myBusyMeshes.Count;
		}
		
		public static void createPlaneMesh ( BaseObject targetObject, float sizeX, float sizeY ) {
			
			targetObject.addComponent < MeshRenderer > ( );
			MeshFilter meshFilter = targetObject.addComponent < MeshFilter > ( );
			MeshCollider meshCollider = targetObject.addComponent < MeshCollider > ( );

			Mesh mesh = getMesh ( );
			mesh.name = "Scripted_Plane_New_Mesh";

			// Vertices span ±size, so the plane measures 2·sizeX by 2·sizeY and sits at z = 0.01.
			Vector3 [ ] vertices = { 
				new Vector3 ( -sizeX, -sizeY, 0.01f ), //(0,0)
				new Vector3 ( sizeX, -sizeY, 0.01f ), //(1,0)
				new Vector3 ( sizeX, sizeY, 0.01f ), //(1,1)
				new Vector3 ( -sizeX, sizeY, 0.01f ) //(0,1)
			};
			mesh.vertices = vertices;
			
			Vector2 [ ] uvs = { 
				new Vector2 ( 0, 0 ), 
				new Vector2 ( 1, 0 ), 
				new Vector2 ( 1, 1 ), 
				new Vector2 ( 0, 1 ) 
			};
			mesh.uv = uvs;
			
			int [ ] triangles = { 
				0, 2, 1, 
				0, 3, 2 
			};
			mesh.triangles = triangles;
			
			mesh.RecalculateNormals ( );
			meshFilter.mesh = mesh;
			meshCollider.sharedMesh = mesh;

			// Returns the mesh to the pool when the object is destroyed.
			targetObject.addDestroyHandler ( new HookHandler ( ( ) => {
				freeMesh ( mesh );
			} ) );
		}

		/// <summary>
		/// Rotates the previous rim point by 360/numOfPoints around z each step. With 4 points the
		/// vertices are the origin, (0,r), (-r,0) and three more, the last landing back on (0,r) as
		/// a separate vertex, which gives 6 vertices and 4 triangles. The caller must return the
		/// mesh with freeMesh, because nothing here registers that.
		/// </summary>
		public static Mesh createCircleMesh ( int numOfPoints, float radius ) {
			float angle = 360f / numOfPoints;
			Quaternion quaternion = Quaternion.Euler ( 0, 0, angle );

			List < Vector3 > points = new List < Vector3 > ( );
			List < int > triangles = new List < int > ( );

			points.Add ( new Vector3 ( 0, 0 ));//оригин
			points.Add ( new Vector3 ( 0, radius ));

			//угол
			points.Add ( quaternion * points [ 1 ] );

			triangles.Add ( 0 );
			triangles.Add ( 2 );
			triangles.Add ( 1 );
			
			//добавлять 0 - ту точку, что последняя в points
			for ( int i = 0; i < numOfPoints - 1; i ++ ) {
				triangles.Add ( 0 );
				// This index refers to the point added at the end of this iteration.
				triangles.Add ( points.Count );
				triangles.Add ( points.Count - 1 );
			
				points.Add ( quaternion * points [ points.Count  - 1 ] );
			}
			
			Mesh mesh = MeshUtils.getMesh ( );
			mesh.name = "circle.mesh";
			mesh.vertices = points.ToArray ( );
			mesh.triangles = triangles.ToArray ( );

			return mesh;
		}
		#endregion
	}
}
