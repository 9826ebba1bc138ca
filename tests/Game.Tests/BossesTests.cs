/*
 * Checks three pieces used around bosses: a LinkBool bound by field name to a private PairBool in
 * a small save record, the RandomWaitWithTimeScale action driven by repeated Execute calls between
 * engine steps, and SphereSensor.RemoveFromGrid switching off touch-react colliders under a body.
 * Each test builds its objects directly, steps the engine loop where time must pass, and asserts
 * on listener counts, statuses or enabled flags.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using TalneRex.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BossesTests : EngineTest
    {
        // A boss's save record: whether it is still alive, kept in a private pair as the save data keeps it.
        class BossRecord
        {
            /// <summary>
            /// Named alive so that the link's _fieldName "alive" reaches this private pair; it
            /// starts true, so the first change the test makes is a real change.
            /// </summary>
            PairBool alive = new PairBool { value = true };
            public PairBool Alive => alive;
        }

        [Fact]
        public void ALinkedBoolTellsItsListenersWhenTheSavedValueChanges()
        {
            var record = new BossRecord();
            var link = new LinkBool { _fieldName = "alive", _object = record };
            // Binding must succeed before any listener is added; the test stops here if the field
            // name does not resolve.
            Assert.True(link.Init(false));
            // Trace of heard: 1 after the record changes, 2 after the link writes true, still 2
            // when true is written again (no change, no call) and still 2 once the listener is
            // removed.
            int heard = 0;
            System.Action listener = () => heard++;
            link.AddListener(listener);

            record.Alive.Value = false;
            Assert.Equal(1, heard);
            Assert.False(link.Value);

            // Writing through the link reaches back into the record's own pair as well as calling
            // the listener.
            link.Value = true;
            Assert.Equal(2, heard);
            Assert.True(record.Alive.Value);

            link.Value = true;
            Assert.Equal(2, heard);

            link.RemoveListener(listener);
            record.Alive.Value = false;
            Assert.Equal(2, heard);
        }

        [Fact]
        public void ARandomWaitWithTimeScaleLastsLongerWhenTimeIsSlowed()
        {
            // The wait counts scaled time, so at half speed a 0.5 s wait is still running after 45
            // steps and has to finish within the next 30.
            Time.timeScale = 0.5f;
            // Equal min and max make the random pick 0.5 s every time.
            var wait = new RandomWaitWithTimeScale { waitTimeMin = 0.5f, waitTimeMax = 0.5f };
            Status status = wait.Execute(null, null);
            for (int i = 0; i < 45; i++) { EngineLoop.Step(); status = wait.Execute(null, null); }
            Assert.Equal(Status.Running, status);
            // The loop stops as soon as the status leaves Running, so status holds the first
            // finished result.
            for (int i = 0; i < 30 && status == Status.Running; i++) { EngineLoop.Step(); status = wait.Execute(null, null); }
            Assert.Equal(Status.Success, status);
        }

        [Fact]
        public void ARandomWaitWithTimeScaleWaitsAgainEachTimeItRuns()
        {
            var wait = new RandomWaitWithTimeScale { waitTimeMin = 0.5f, waitTimeMax = 0.5f };
            Status status = wait.Execute(null, null);
            for (int i = 0; i < 60 && status == Status.Running; i++) { EngineLoop.Step(); status = wait.Execute(null, null); }
            Assert.Equal(Status.Success, status);
            // One more step and a new Execute after Success must begin a fresh wait and report
            // Running, not Success again.
            EngineLoop.Step();
            Assert.Equal(Status.Running, wait.Execute(null, null));
        }

        [Fact]
        public void ABodyTakenOffTheGrassGridNoLongerBendsTheGrass()
        {
            var dragon = new GameObject("AirDragon");
            // Tail sits under Wing, which sits under the dragon, so removal has to reach colliders
            // two levels down; the deer is made apart and must stay enabled.
            var wing = Make<AwesomeTechnologies.TouchReact.TouchReactCollider>("Wing", dragon);
            var tail = Make<AwesomeTechnologies.TouchReact.TouchReactCollider>("Tail", wing.gameObject);
            var bystander = Make<AwesomeTechnologies.TouchReact.TouchReactCollider>("Deer");

            SphereSensor.RemoveFromGrid(dragon.transform);

            Assert.False(wing.enabled);
            Assert.False(tail.enabled);
            Assert.True(bystander.enabled);
        }
    }
}
