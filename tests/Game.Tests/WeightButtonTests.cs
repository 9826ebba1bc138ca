using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Puzzle pieces that need no player: a weight button pressed by a body on it.
    public class WeightButtonTests : EngineTest
    {
        static Rigidbody Crate(Vector3 position, float mass)
        {
            var go = new GameObject("crate");
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            var rb = go.AddComponent<Rigidbody>();
            rb.mass = mass;
            rb.useGravity = false;
            return rb;
        }

        [Fact]
        public void AWeightButtonMovesItsObjectsWhileWeighedDown()
        {
            var gate = new GameObject("gate").transform;
            var button = new GameObject("button");
            button.AddComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
            var weight = button.AddComponent<WeightButton>();
            weight.affectedObjects = new[] { new WeightButton.ReactiveObjects { transform = gate, offPosition = Vector3.zero, onPosition = new Vector3(0f, 3f, 0f), speed = 3f } };

            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(Vector3.zero, gate.position);

            var crate = Crate(new Vector3(0f, 0.5f, 0f), 10f);
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(new Vector3(0f, 3f, 0f), gate.position);
        }
    }
}
