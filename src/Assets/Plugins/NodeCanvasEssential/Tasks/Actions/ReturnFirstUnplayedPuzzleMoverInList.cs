/*
 * Scans puzzleMovers in list order and stores the first one whose done flag is false in
 * returnPuzzleMover, ending with success. If every mover is done or the list is empty, it ends
 * with failure and returnPuzzleMover is left unchanged.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using TalneRex.Puzzle;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {
    [Category( "zPuzzle" )]
    public class ReturnFirstUnplayedPuzzleMoverInList : ActionTask {
        [RequiredField]
        public BBParameter<List<PuzzleMover>> puzzleMovers; // The movers of this pendulum. You need to manually drag this into array puzzle.
        public BBParameter<PuzzleMover> returnPuzzleMover;

        public override string info {
            get { return $"Set {returnPuzzleMover} to first unplayed mover in {puzzleMovers}"; }
        }

        public override void OnExecute() {
            foreach ( PuzzleMover t_puzzleMover in puzzleMovers.value ) {
                if ( !t_puzzleMover.done ) {
                    returnPuzzleMover.value = t_puzzleMover;
                    EndAction();

                    return;
                }
            }
            EndAction( false );
        }
    }

}
