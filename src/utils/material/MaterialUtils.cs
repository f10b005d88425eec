/*
 * Pools Unity materials for two shaders so they are reused rather than created on every request.
 * Each shader has a free stack and a busy set. Allocation takes a material from the free stack, or
 * creates one, and adds it to the busy set. Freeing resets the material and moves it back to the
 * free stack. The report logs busy HSLA material names with their counts, smallest count first.
 */
using UnityEngine;
using ni.algo.collection;
using System;
using System.Collections.Generic;

namespace ni.utils.material
{
	public class MaterialUtils
	{

		public static readonly Shader shaderHSLAMultiple = Shader.Find("VellaLio/Other/HSLAMultiple");
		public static readonly Shader shaderHSLA = Shader.Find(SystemConstants.MeshAnimatorShader);
		public static readonly Shader shaderComplexTint = Shader.Find("VellaLio/Other/ComplexTint");
		/// <summary>
		/// Free materials waiting for reuse; the capacity of uint.MaxValue leaves the stack in
		/// effect unbounded.
		/// </summary>
		private static FiniteStack<Material> myFreeHSLAMaterials = new FiniteStack<Material>(uint.MaxValue);
		private static HashSet<Material> myBusyHSLAMaterials = new HashSet<Material>();

		private static FiniteStack<Material> myFreeComplexTintMaterials = new FiniteStack<Material>(uint.MaxValue);
		private static HashSet<Material> myBusyComplexTintMaterials = new HashSet<Material>();

		/// <summary>
		/// Counts every HSLA material this class has created: the idle ones plus those handed out.
		/// </summary>
		public static int getHSLAMaterialCount()
		{
			return myFreeHSLAMaterials.Count + myBusyHSLAMaterials.Count;
		}

		public static int getComplexTintMaterialCount()
		{
			return myFreeComplexTintMaterials.Count + myBusyComplexTintMaterials.Count;
		}

		public static int getTotalMaterialCount()
		{
			return getHSLAMaterialCount() + getComplexTintMaterialCount();
		}

		public static Material allocMaterialHSLA(string name)
		{
			// A null result from pop means no free material exists, so a new one is built from the
			// shader.
			Material ret = myFreeHSLAMaterials.pop();
			if (ret == null)
			{
				ret = new Material(shaderHSLA);
			}
			ret.name = name;

			myBusyHSLAMaterials.Add(ret);
			return ret;
		}

		public static void freeMaterialHSLA(Material material)
		{
			if (material != null)
			{
				// Resets the name, shader and _HSLAAdjust to neutral values (alpha 1), so the next
				// allocation does not inherit the previous user's settings.
				material.name = "free";
				material.shader = shaderHSLA;
				material.SetVector("_HSLAAdjust", new Vector4(0f, 0f, 0f, 1f));
				myFreeHSLAMaterials.push(material);
				myBusyHSLAMaterials.Remove(material);
			}
		}

		public static Material allocMaterialComplexTint(string name)
		{
			Material ret = myFreeComplexTintMaterials.pop();
			if (ret == null)
			{
				ret = new Material(shaderComplexTint);
			}
			ret.name = name;

			myBusyComplexTintMaterials.Add(ret);
			return ret;
		}

		public static void freeMaterialComplexTint(Material material)
		{
			if (material != null)
			{
				material.name = "free";
				material.color = Color.white;
				material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
				myFreeComplexTintMaterials.push(material);
				myBusyComplexTintMaterials.Remove(material);
			}
		}

		public static void report()
		{
			Debug.LogError("report");
			// Groups busy HSLA materials by name; for example, three busy materials named "tree"
			// give one entry, tree = 3.
			HashMap<string, int> map = new HashMap<string, int>();
			foreach (Material m in myBusyHSLAMaterials)
			{
				map[m.name]++;
			}
			List<HashMap<string, int>.Entry> sortedEntries = new List<HashMap<string, int>.Entry>();
			System.Collections.IEnumerator it = map.GetEnumerator();
			while (it.MoveNext())
			{
				HashMap<string, int>.Entry e = it.Current as HashMap<string, int>.Entry;
				sortedEntries.Add(e);
			}
			sortedEntries.Sort(new CMP());

			for (int i = 0; i < sortedEntries.Count; i++)
			{
				HashMap<string, int>.Entry e = sortedEntries[i];

				Debug.LogError(e.Key + " = " + e.Value);
			}
		}


		public class CMP : Comparer<HashMap<string, int>.Entry>
		{
			public override int Compare(HashMap<string, int>.Entry x, HashMap<string, int>.Entry y)
			{
				// Subtracting the counts sorts in ascending order, so a count of 2 comes before a
				// count of 5.
				return x.Value - y.Value;
			}
		}
	}
}
