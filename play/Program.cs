// The start: does the host's part and no more. It builds what the game's first scene holds (FirstScene), then runs the
// stand-in player loop frame by frame until the game quits or the frame count given on the command line (default 600,
// ten seconds) runs out. Debug.Log prints to stdout.
using UnityEngine;

int frames = args.Length > 0 && int.TryParse(args[0], out int n) ? n : 600;
FirstScene.Build();
int frame = 0;
for (; frame < frames && !EngineLoop.QuitRequested; frame++)
    EngineLoop.Step();
System.Console.WriteLine(EngineLoop.QuitRequested ? $"The game quit after {frame} frames."
    : $"Stopped after {frame} frames, in the {GameMain.inst.CurrentScene} scene ({GameMain.inst.CurrentMode?.GetType().Name ?? "no mode"}).");
