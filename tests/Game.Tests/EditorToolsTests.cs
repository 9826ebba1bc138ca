/*
 * Checks three helpers as a player build meets them. Teleport markers destroy themselves.
 * EditorOnly strips either its whole object or only the listed scripts and itself.
 * PlatformSpecific destroys or deactivates entries whose targets exclude the running platform and
 * leaves matching ones alone. Objects are configured while inactive and then activated, so each
 * component wakes with its fields already set, and the loop is stepped before anything is
 * asserted.
 */
using TalneRex.Utility;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Editor-only objects and tools, as the player build meets them.
    public class EditorToolsTests : EngineTest
    {
        [Fact]
        public void TeleportMarkersRemoveThemselvesInThePlayerBuild()
        {
            var marker = Make<TeleportLocation>();
            EngineLoop.Run(2);
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // marker was destroyed, not that a reference was dropped.
            Assert.True(marker == null);
        }

        [Fact]
        public void EditorOnlyStripsItsObjectOrOnlyItsScripts()
        {
            var host = new GameObject("Debug Gizmo");
            // Inactive while the flag is set, so EditorOnly wakes on SetActive(true) with
            // applyGameObject already true.
            host.SetActive(false);
            host.AddComponent<EditorOnly>().applyGameObject = true;
            host.SetActive(true);

            var keeper = new GameObject("Prop");
            keeper.SetActive(false);
            var editorScript = keeper.AddComponent<FollowPosition>();
            keeper.AddComponent<EditorOnly>().applyScripts = new MonoBehaviour[] { editorScript };
            keeper.SetActive(true);
            EngineLoop.Step();

            Assert.True(host == null);
            Assert.True(keeper != null);
            Assert.True(editorScript == null);
            // The object survives, but EditorOnly removes the listed script and then itself.
            Assert.True(keeper.GetComponent<EditorOnly>() == null);
        }

        [Fact]
        public void PlatformSpecificContentOffThisPlatformIsDestroyedOrDisabled()
        {
            var consoleOnly = new GameObject("PS5 Prompt");
            var pcAndConsole = new GameObject("Options");
            var disabledOnly = new GameObject("Xbox Hint");
            var holder = new GameObject("Platform");
            holder.SetActive(false);
            // The first entry targets only a console and is marked destroy, so it is destroyed.
            // The second also includes Standalone, so it stays active. The third misses Standalone
            // and has no destroy flag, so it is only deactivated.
            holder.AddComponent<PlatformSpecific>().contents = new[]
            {
                new PlatformSpecific.Content { support = PlatformSpecific.BuildTarget.PS5, gameObject = consoleOnly, destroy = true },
                new PlatformSpecific.Content { support = PlatformSpecific.BuildTarget.Standalone | PlatformSpecific.BuildTarget.PS5, gameObject = pcAndConsole, destroy = true },
                new PlatformSpecific.Content { support = PlatformSpecific.BuildTarget.XboxOne, gameObject = disabledOnly },
            };
            holder.SetActive(true);
            EngineLoop.Step();

            Assert.True(consoleOnly == null);
            Assert.True(pcAndConsole != null && pcAndConsole.activeSelf);
            Assert.True(disabledOnly != null && !disabledOnly.activeSelf);
        }
    }
}
