/*
 * Tests that drive components from the outside libraries through the engine loop and check what
 * they leave behind: a follower moving along a spline, an IK condition and an effector weight
 * curve, fog fading a renderer's alpha, and a grass data component taking its renderer's material.
 * Each test builds its objects with the EngineTest helpers, then either steps the loop or calls
 * the component directly, and asserts state between steps.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Conditions;
using RootMotion.FinalIK;
using TalneRex.FX;
using UltimateFracturing;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Game.Tests
{
    // The game's jobs that rest on the stand-ins of the smaller outside libraries (Curvy, Final IK, fracturing, image effects, vegetation).
    public class VendorJobsTests : EngineTest
    {
        /// <summary>
        /// Builds a spline whose control points are its child objects, one per point and in the
        /// given order. All children are created first and positioned in a second pass, so
        /// GetChild(i) must still match creation order. Positions are local, and SetParent with
        /// false keeps them local rather than converting from world space.
        /// </summary>
        static CurvySpline StraightSpline(params Vector3[] points)
        {
            var spline = Make<CurvySpline>("spline");
            foreach (var p in points) new GameObject("cp").transform.SetParent(spline.transform, false);
            for (int i = 0; i < points.Length; i++) spline.transform.GetChild(i).localPosition = points[i];
            return spline;
        }

        [Fact]
        public void SplineFollowerMovesAlongItsSplineAndStopsAtTheEnd()
        {
            // Three points 10 units apart along x at z = 5 make a straight 20-unit spline, and the
            // follower starts at x = 5, a quarter of its length.
            var spline = StraightSpline(new Vector3(0, 0, 5), new Vector3(10, 0, 5), new Vector3(20, 0, 5));
            var follower = Make<SplineFollower>("follower");
            follower.transform.position = new Vector3(5, 0, 5);
            follower.spline = spline;
            follower.speed = 0.1f;   // evenly spaced: 100 * speed world units a second
            follower.clamping = CurvyClamping.Clamp;

            // After 30 frames TF must be past 0.1 and moving forward, and another 30 frames must
            // increase it further. Three more seconds is more than enough to reach the end, where
            // Clamp is expected to hold TF at exactly 1 instead of wrapping round or reversing.
            EngineLoop.Run(30);
            float half = follower.TF;
            Assert.Equal(1, follower.Dir);
            Assert.InRange(half, 0.1f, 0.9f);
            EngineLoop.Run(30);
            Assert.True(follower.TF > half);
            EngineLoop.RunSeconds(3f);
            Assert.Equal(1f, follower.TF);
        }

        [Fact]
        public void ASplineFollowerMovingByWorldUnitsGoesItsSpeedInMetresASecond()
        {
            var spline = StraightSpline(new Vector3(0, 0, 5), new Vector3(10, 0, 5), new Vector3(20, 0, 5));
            var follower = Make<SplineFollower>("follower");
            follower.transform.position = new Vector3(5, 0, 5);
            follower.spline = spline;
            follower.speed = 2f;
            follower.moveByWorldUnits = true;
            follower.clamping = CurvyClamping.Clamp;

            EngineLoop.RunSeconds(1f);   // 2 m of the 20 m spline, its F a little more near the end point
            // With moveByWorldUnits, 2 m a second for 1 s covers 2 of the 20 m, about 0.1 in F
            // beyond the start. The wide range allows for that step and for where the start lands.
            Assert.InRange(follower.TF, 0.05f, 0.3f);
        }

        [Fact]
        public void AimIKConditionComparesTheSolverTarget()
        {
            var aim = Make<AimIK>();
            var target = new GameObject("target").transform;
            // The condition compares its blackboard transform with the AimIK solver's target. It
            // is false while the solver has no target and true once the target is that same
            // transform.
            var check = new CheckAimIKLerpTarget { value = new BBParameter<Transform>(target) };
            Assert.False(check.CheckCondition(aim, null));
            aim.solver.target = target;
            Assert.True(check.CheckCondition(aim, null));
        }

        [Fact]
        public void EffectorWeightCurveSetsTheEffectorWeightsAtItsTime()
        {
            var effector = new IKEffector();
            // The linear curve runs from 0 at time 0 to 1 at time 1, so Apply at time 0.25 writes
            // 0.25 into positionWeight.
            var curve = new EffectorCurve.WeightCurve { m_Type = EffectorCurve.WeightCurve.Type.PositionWeight, m_Curve = AnimationCurve.Linear(0, 0, 1, 1) };
            curve.Apply(new GameObject("owner").transform, effector, new GameObject("target").transform, 0.25f);
            Assert.Equal(0.25f, effector.positionWeight, 3);
            // The same time with inExcludeWeight set gives a weight of 0, and null owner and
            // target transforms are passed in that call.
            curve.Apply(null, effector, null, 0.25f, inExcludeWeight: true);
            Assert.Equal(0f, effector.positionWeight);
        }

        [Fact]
        public void GlobalFogHeightFadesTheLinkedRenderer()
        {
            // With height 10 and the camera at y = 5, the linked renderer's tint alpha is expected
            // to be 0.5. Raising the camera to y = 10, the fog height, brings it to 1.
            var fog = Make<GlobalFog>("camera");
            fog.heightFog = true;
            fog.height = 10f;
            fog.heightDensity = 0.1f;
            fog.transform.position = new Vector3(0, 5, 0);
            var renderer = Make<MeshRenderer>("cloud");
            renderer.sharedMaterial = new Material((Shader)null);
            renderer.sharedMaterial.SetColor("_TintColor", new Color(1, 1, 1, 0.5f));

            // The link's object is inactive while its fog and renderer fields are set, so its
            // start-up code only runs once both references are there.
            var go = new GameObject("link");
            go.SetActive(false);
            var link = go.AddComponent<LinkGlobalFogToAlpha>();
            link._globalFog = fog;
            link._targetRenderer = renderer;
            go.SetActive(true);
            EngineLoop.Step();
            // The result is read through renderer.material, the renderer's own material instance,
            // rather than the shared material that was set up.
            Assert.Equal(0.5f, renderer.material.GetColor("_TintColor").a, 3);
            fog.transform.position = new Vector3(0, 10, 0);
            EngineLoop.Step();
            Assert.Equal(1f, renderer.material.GetColor("_TintColor").a, 3);
        }

        [Fact]
        public void InstanceRendererMaterialTakesEachRenderersMaterial()
        {
            var root = Make<InstanceRendererMaterial>("grass");
            // The data component sits on a child of the grass root. After one step its Material
            // must be the very instance the renderer uses, not merely a material with the same
            // name.
            var data = Make<AwesomeTechnologies.GrassLines.InstanceRendererData>("lines", root.gameObject);
            data.Mesh = data.gameObject.AddComponent<MeshRenderer>();
            data.Mesh.sharedMaterial = new Material((Shader)null) { name = "grass" };
            EngineLoop.Step();
            Assert.Same(data.Mesh.material, data.Material);
        }
    }
}
