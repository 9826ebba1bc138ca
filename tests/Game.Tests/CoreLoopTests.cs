/*
 * Checks three small utilities across engine frames: DontDestroy keeping an object through a scene
 * load, FollowPosition copying only its enabled axes at the end of a frame, and ActiveParent
 * passing its own active state on to its listed children.
 */
using System.Collections.Generic;
using TalneRex.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class CoreLoopTests : EngineTest
    {
        [Fact]
        public void DontDestroyKeepsItsObjectThroughASceneLoad()
        {
            var kept = Make<DontDestroy>();
            var dropped = new GameObject("dropped");
            SceneManager.LoadScene("Next");
            // LoadScene takes effect on a later frame, so frames must be run before the result is
            // checked.
            EngineLoop.Run(2);
            // Unity's == treats destroyed objects as null, so these lines check which object
            // survived.
            Assert.True(kept != null);
            Assert.True(dropped == null);
        }

        [Fact]
        public void FollowPositionFollowsAtTheEndOfTheFrame()
        {
            var target = new GameObject("target").transform;
            var follower = Make<FollowPosition>();
            follower.target = target;
            follower.followX = follower.followZ = true;
            follower.waitForEndOfFrame = true;
            target.position = new Vector3(3, 5, 7);
            EngineLoop.Step();
            // Y stays 0 because followY is off, and waitForEndOfFrame means the copy happens
            // within this one step.
            Assert.Equal(new Vector3(3, 0, 7), follower.transform.position);
        }

        [Fact]
        public void ActiveParentSwitchesItsChildrenWithItself()
        {
            var child = new GameObject("child");
            var parent = Make<ActiveParent>();
            parent._children = new List<GameObject> { child };
            parent.gameObject.SetActive(false);
            Assert.False(child.activeSelf);
            parent.gameObject.SetActive(true);
            Assert.True(child.activeSelf);
        }
    }
}
