// Runs the scene in real time (about 30 frames a second) in a terminal: prints the text screen
// after each frame whose picture changed and takes one typed command a line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

Console.WriteLine("Commands: click C R | right C R | double C R | quit (column C, row R)");
Scene.Load();

// Console.ReadLine blocks, so a background thread feeds typed lines into this collection and the
// frame loop only polls it. At the end of input the thread marks the collection complete, which
// ends the loop once no action is left.
var lines = new BlockingCollection<string>();
new Thread(() =>
{
    for (string line; (line = Console.ReadLine()) != null;) { lines.Add(line); }
    lines.CompleteAdding();
}) { IsBackground = true }.Start();

var actions = new Queue<Action>();
var clock = Stopwatch.StartNew();
double last = 0;
string shown = null;
while (true)
{
    // A new line is read only when no queued action is left, so the two presses of a double click
    // fall in two successive frames.
    if (actions.Count == 0 && lines.TryTake(out var command))
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 1 && words[0] == "quit") { break; }
        if (words.Length == 3 && int.TryParse(words[1], out var column) && int.TryParse(words[2], out var row) &&
            (words[0] == "click" || words[0] == "right" || words[0] == "double"))
        {
            // Only right uses button 1; click and double press button 0.
            int button = words[0] == "right" ? 1 : 0;
            Action press = () =>
            {
                Engine.MovePointer(Scene.Cell(column, row));
                Engine.Press(button);
                Engine.Release(button);
            };
            actions.Enqueue(press);
            if (words[0] == "double") { actions.Enqueue(press); }
        }
        else if (words.Length > 0) { Console.WriteLine("Commands: click C R | right C R | double C R | quit"); }
    }
    else if (actions.Count == 0 && lines.IsCompleted) { break; }

    // At most one action runs per frame, and it runs before the step, so one step both records the
    // press and sends the up-as-button message.
    if (actions.Count > 0) { actions.Dequeue()(); }
    var now = clock.Elapsed.TotalSeconds;
    Engine.Step((float)(now - last));
    last = now;
    var screen = Engine.Draw(Scene.View);
    if (screen != shown) { Console.Write("\n" + screen); }
    shown = screen;
    Thread.Sleep(33);
}
