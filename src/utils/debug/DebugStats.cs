/*
 * Shows a column of IMGUI debug labels: frame rate, error count, engine counters, level time,
 * scene geometry, video memory, mesh and material counts, then the name of each pending job. OnGUI
 * reads most values live. The vertex and triangle totals and the job list are snapshots refreshed
 * only by onFutureIntervalUpdated, so they stay zero and empty until it is first called.
 */
using ni.core;
using ni.manuscript;
using ni.tween;
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.@async;
using ni.utils.mesh;
using ni.utils.material;
using ni.utils.str;
using ni.utils.math;

namespace ni.utils.debug
{
	/// Debug script that we add to camera for showing various debug info
	public class DebugStats : MonoBehaviour
	{
		/// <summary>
		/// Shared by every instance. Field initializers run in source order, each taking 20 pixels
		/// more, so the FPS label sits at 100 and the total-materials label at 360. Because y is
		/// never reset, a second instance's labels start below the first's.
		/// </summary>
		private static int y = 80;

		static int getY()
		{
			y += 20;
			return y;
		}

		static readonly Str strLevelTime = Str.create("levelTime");

		Rect myFPSRect = new Rect(0, getY(), 200, 200);

		Rect myErrorsRect = new Rect(0, getY(), 200, 200);

		Rect TweensRect = new Rect(0, getY(), 200, 200);

		Rect ScriptRect = new Rect(0, getY(), 200, 200);

		Rect UpdatersRect = new Rect(0, getY(), 200, 200);

		Rect FixedUpdatersRect = new Rect(0, getY(), 200, 200);

		Rect LevelTimeRect = new Rect(0, getY(), 200, 200);

		Rect VertexRect = new Rect(0, getY(), 200, 200);

		Rect TrianglesRect = new Rect(0, getY(), 200, 200);

		Rect VideoMemoryRect = new Rect(0, getY(), 200, 200);

		Rect MeshCountRect = new Rect(0, getY(), 200, 200);

		Rect ComplexTintMaterialCountRect = new Rect(0, getY(), 200, 200);

		Rect HSLAMaterialCountRect = new Rect(0, getY(), 200, 200);

		Rect TotalMaterialCountRect = new Rect(0, getY(), 200, 200);

		/// <summary>
		/// The extra 20 leaves a blank row: getY returns 380 here, so the jobs header sits at 400.
		/// </summary>
		Rect JobsRect = new Rect(0, getY()+20, 200, 200);

		int totalVertexes = 0;

		int totalTriangles = 0;

		List<FunctionJob> myJobs = new List<FunctionJob>();

		/// Called for display debug data
		void OnGUI()
		{
			Color oldColor = GUI.color;

			// Below 30 FPS the label is red, from 30 to under 60 yellow, otherwise white; the
			// error label then turns red only when exceptions exist.
			if (BaseBootManager.Fps < 30f)
			{
				GUI.color = Color.red;
			}
			else
			if (BaseBootManager.Fps < 60f)
			{
				GUI.color = Color.yellow;
			}
			else
			{
				GUI.color = Color.white;
			}

			GUI.Label(myFPSRect, "FPS: " + BaseBootManager.Fps.ToString("f2"));

			Color curColor = GUI.color;

			int exc = Core.errorManager.getAllExceptions().Count;
			if (exc > 0)
			{
				GUI.color = Color.red;
			}
			else
			{
				GUI.color = curColor;
			}

			GUI.Label(myErrorsRect, "Errors: "+ exc);

			GUI.color = curColor;

			GUI.Label(TweensRect, "Tweens: " + TweenEngine.getCount());

			GUI.Label(ScriptRect, "Scripts: " + ManuscriptEngine.getCount());

			GUI.Label(UpdatersRect, "Update: " + Core.jobProcessor.getObjectsInUpdaterCount());

			GUI.Label(FixedUpdatersRect, "Fixed: " + Core.jobProcessor.getObjectsInFixedUpdaterCount());

			GUI.Label(JobsRect, "Jobs: " + Core.jobProcessor.jobsCount());

			GUI.Label(LevelTimeRect, "LevelTime: " + StringUtils.millisecondsToTimeString( TypeConvert.asInt(Core.logicManager.getVariable(strLevelTime).getValue())));

			GUI.Label(VertexRect, "Vertexes: " + totalVertexes);

			GUI.Label(TrianglesRect, "Triangles: " + totalTriangles);

			GUI.Label(VideoMemoryRect, "Video Mem: " + SystemInfo.graphicsMemorySize);

			GUI.Label(MeshCountRect, "Meshes: " + MeshUtils.getMeshCount());

			GUI.Label(ComplexTintMaterialCountRect, "tint Materials: " + MaterialUtils.getComplexTintMaterialCount());

			GUI.Label(HSLAMaterialCountRect, "HSLA Materials: " + MaterialUtils.getHSLAMaterialCount() );

			GUI.Label(TotalMaterialCountRect, "total Materials: " + MaterialUtils.getTotalMaterialCount() );

			Rect curRect = JobsRect;

			// Each job gets its own row 20 pixels below the previous one, starting at 420.
			for (int i = 0; i < myJobs.Count; i++)
			{
				curRect.y += 20;

				string jobName = myJobs[i].myJobName;
				if (!StringUtils.isValidString(jobName))
				{
					jobName = "<noname>";
				}

				GUI.Label(curRect, "job: " + jobName );
			}

			// Restores the colour that was active before OnGUI, so later GUI code is unaffected.
			GUI.color = oldColor;
		}

		/// A more complex method that uses all mesh filters to
		/// find the total amount of vertexes / triangles in the scene
		///
		/// Doesn't take static batching into account
		void updateGeometryInfo()
		{
			totalVertexes = 0;
			totalTriangles = 0;

			foreach (MeshFilter curFilter in UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter)))
			{
				totalVertexes += curFilter.sharedMesh.vertexCount;
				totalTriangles += curFilter.sharedMesh.triangles.Length;
			}

			// The triangles array holds three indices per triangle, so the sum is divided once at
			// the end: two meshes of 36 indices give 72 / 3 = 24.
			totalTriangles /= 3;
		}

		public void onFutureIntervalUpdated()
		{
			myJobs = Core.jobProcessor.__getJobsAsList__for_diagnostic_only();

			updateGeometryInfo();
		}
	}
}
