/*
 * Attaches splines stored in blackboard variables to scene transforms found through SceneRef, and
 * can hand a single spline to a SplineFollower. PerformSplineAssignment does all the work and has
 * to be called explicitly, because Awake does nothing. It runs two passes: single assignments
 * (each read either as a Transform or as a CurvySpline), then list assignments whose blackboard
 * value is an array of spline tuples. Any entry that cannot be resolved is logged and skipped, and
 * the loop moves on.
 */
using System.Runtime.CompilerServices;
using FluffyUnderware.Curvy;
using NodeCanvas.Framework;
using ParadoxNotion;
using UnityEngine;
using UnityEngine.Serialization;

public class AssignSplines : MonoBehaviour
{
	public SplineAssignment[]	splineAssignments;
	public SplineListAssignment[] splineListAssignments;
	
	#region Init

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
	}

	/// <summary>
	/// Reads each blackboard variable by the name given in the entry. Single entries with a null
	/// blackboard fall through both branches and are skipped without logging.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PerformSplineAssignment()
	{
		if (splineAssignments != null && splineAssignments.Length > 0)
		{
			for ( int i = 0; i < splineAssignments.Length; ++i )
			{
				SplineAssignment spAssignment = splineAssignments[i];

				// In Transform mode the blackboard value is expected to be a Transform, and the
				// spline comes from its CurvySpline component.
				if (spAssignment.assignAsTransform && spAssignment.blackboard != null)
				{
					Transform t = spAssignment.blackboard.GetVariableValue(spAssignment.bvCurvySpline) as Transform;

					if (t == null)
					{
						Debug.LogFormat("Spline Assignment {0} was not assigned. Maybe it was a transform?", spAssignment.sceneReference);
						continue;
					}

					// Passing false keeps the local position, rotation and scale, so the transform
					// is placed relative to its new scene parent.
					t.SetParent(SceneRef.Get<Transform>(spAssignment.sceneReference), false);

					if (spAssignment.splineFollower != null)
					{
						spAssignment.splineFollower.spline = t.GetComponent<CurvySpline>();
					}
				}
				else if (spAssignment.blackboard != null)
				{
					// In CurvySpline mode the value itself must be a CurvySpline. If the cast
					// fails, the entry is logged and skipped.
					CurvySpline sp = spAssignment.blackboard.GetVariableValue(spAssignment.bvCurvySpline) as CurvySpline;
					if (sp == null)
					{
						Debug.LogFormat("Spline Assignment {0} was not assigned. Maybe it was a transform?", spAssignment.sceneReference);
						continue;
					}
					// Only splines without a parent are moved, so a spline that is already
					// parented stays where it is. The default SetParent call keeps its world pose.
					if(sp.transform.parent == null)
						sp.transform.SetParent(SceneRef.Get<Transform>(spAssignment.sceneReference));
						
					if(spAssignment.splineFollower != null)
					{
						spAssignment.splineFollower.spline = sp;
					}
				}
			}
		}
		if (splineListAssignments != null && splineListAssignments.Length > 0)
		{
			for ( int i = 0; i < splineListAssignments.Length; ++i )
			{
				var spAssignment = splineListAssignments[i];
				// The list variable must hold an array of (spline, position, follower, movement
				// data) tuples. Any other type casts to null and the entry is skipped.
				var curvyList = spAssignment.blackboard.GetVariableValue(spAssignment.bvCurvySplineList) as (CurvySpline s, float pos, SplineFollower sf, MovementPositionData mpd)[];
				if (curvyList == null)
				{
					Debug.Log("No splinelist on blackboard " + spAssignment.blackboard);
					continue;
				}
				// Entry j in splines pairs with element j of the blackboard array, so the array
				// needs at least as many elements as splines. Only the spline (Item1) of each
				// tuple gets reparented, again keeping its local pose.
				for (int j = 0; j < spAssignment.splines.Length; j++)
				{
					var spline = spAssignment.splines[j];
					var parent = SceneRef.Get<Transform>(spline.sceneReference);
					if (parent == null)
					{
						Debug.LogFormat("Spline Assignment List {0} was not assigned no parent found.", spline.sceneReference);
						continue;
					}
					curvyList[j].Item1.transform.SetParent(parent, false);
				}
			}
		}
	}
	#endregion

	[System.Serializable]
	public class SplineAssignment
	{
		[Tooltip("The name of the scene reference used by the spline you want to find")]
		public string sceneReference;

		[Tooltip("If you need to assign values to a blackboard assign it here")]
		public Blackboard blackboard;
		[Tooltip("The target Behavior Tree CurvySpline Variable we want to set")]
		[FormerlySerializedAs("blackboardParameter")]
		public string bvCurvySpline;

		[Tooltip("Reference a SplineFollower to set this spline as the reference in the spline follower.")]
		public SplineFollower splineFollower;
		
		[Tooltip("Use this when you're assigning a transform i.e. a point in the spline")]
		public bool assignAsTransform;
	}
	
	[System.Serializable]
	public class SplineList
	{
		[Tooltip("The name of the scene reference used by the spline you want to find")]
		public string sceneReference;
	}
	
	[System.Serializable]
	public class SplineListAssignment
	{
		public SplineList[] splines;
		[Tooltip("If you need to assign values to a blackboard assign it here")]
		public Blackboard blackboard;
		[Tooltip("The target Behavior Tree CurvySpline List Variable we want to set")]
		[FormerlySerializedAs("blackboardParameter")]
		public string bvCurvySplineList;
	}
}
