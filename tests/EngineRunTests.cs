/*
 * Tests the hosted engine parts that the game scenes rely on, each through its public calls and
 * assertions on what those calls leave behind. EventManager runs its command list at once until a
 * command reports it is unfinished, then resumes on later frames. DontDestroyObject keeps one
 * object per name across a scene load and can later remove it by name or by object. Log lines
 * carry a level, a timestamp, the frame and the caller. BoxingPacker round-trips maps and arrays
 * of boxed values.
 */
using System.Collections.Generic;
using MsgPack;
using R3;
using UnityEngine;
using UnityEngine.Events;
using UnityHost;
using Xunit;

public class EngineRunTests
{
    /// <summary>
    /// Appends "name.Init" and "name.Exec" to the shared Calls list, so one list shows the order of
    /// calls across every command of an event.
    /// </summary>
    private class Command : IEventCommand
    {
        public readonly List<string> Calls;
        private readonly string _name;
        private int _execsLeft;
        public Command(List<string> calls, string name, int execs) { Calls = calls; _name = name; _execsLeft = execs; }
        public void Init(EventContext context) => Calls.Add(_name + ".Init");
        /// <summary>
        /// Reports the command finished on its execs-th call: with execs 3 the calls return false,
        /// false, true, and with execs 1 (or less) the first call already returns true.
        /// </summary>
        public bool Exec(EventContext context) { Calls.Add(_name + ".Exec"); return --_execsLeft <= 0; }
    }

    /// <summary>
    /// Registers and starts a scene whose setup does nothing, then puts the EventManager on a new
    /// GameObject; calls comes back empty for the Command instances to share.
    /// </summary>
    private static EventManager Manager(out List<string> calls)
    {
        Engine.Register("Empty", () => { });
        Engine.Start("Empty");
        calls = new List<string>();
        return new GameObject("Events").AddComponent<EventManager>();
    }

    [Fact]
    public void EventManagerRunsCommandsInOrderAndCompletes()
    {
        EventManager manager = Manager(out var calls);
        int completed = 0;
        manager.OnCompleted = () => completed++;
        manager.Exec(new EventBase { commandList = new List<IEventCommand> { new Command(calls, "a", 1), new Command(calls, "b", 3) } });
        // Exec runs commands in the same call until one is unfinished: a ends on its only Exec, so
        // b is initialised and executed at once, leaving b two calls short.
        Assert.Equal(new[] { "a.Init", "a.Exec", "b.Init", "b.Exec" }, calls);
        // This frame brings b's second Exec, which still returns false, so nothing has completed
        // yet.
        Engine.Frame();
        Assert.Equal(0, completed);
        Engine.Frame();
        Engine.Frame();
        // The second frame's Exec finishes b and fires OnCompleted; the third frame adds no call,
        // so a finished event is not stepped again.
        Assert.Equal(new[] { "a.Init", "a.Exec", "b.Init", "b.Exec", "b.Exec", "b.Exec" }, calls);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void EventEndingAtOnceCompletesInsideExec()
    {
        EventManager manager = Manager(out var calls);
        int completed = 0;
        manager.OnCompleted = () => completed++;
        manager.Exec(new EventBase { commandList = new List<IEventCommand> { new Command(calls, "a", 1) } });
        Assert.Equal(1, completed);
        // An event with no commands completes inside Exec too, and the same manager can run a
        // second event after the first one ended.
        manager.Exec(new EventBase { commandList = new List<IEventCommand>() });
        Assert.Equal(2, completed);
    }

    [Fact]
    public void DontDestroyObjectKeepsOnePerName()
    {
        // The list is static, so entries left by earlier tests would change the counts below.
        DontDestroyObject.dontDestroyObjects.Clear();
        int added = 0;
        void Keep(string name)
        {
            var ev = new UnityEvent();
            ev.AddListener(() => added++);
            new GameObject(name).AddComponent<DontDestroyObject>().OnAdded = ev;
        }
        // Three objects but only two names: the counts of 2 show that the second "Kept" is neither
        // registered nor given its OnAdded call.
        Engine.Register("Twice", () => { Keep("Kept"); Keep("Kept"); Keep("Other"); });
        Engine.Register("Empty", () => { });
        Engine.Start("Twice");
        Assert.Equal(2, added);
        Assert.Equal(2, DontDestroyObject.dontDestroyObjects.Count);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
        // The frame lets the scene load take effect before the kept object is looked up.
        Engine.Frame();
        GameObject kept = GameObject.Find("Kept");
        Assert.NotNull(kept);
        var ddo = kept.GetComponent<DontDestroyObject>();
        Assert.True(ddo.RemoveByName("Other"));
        // A second removal of the same name finds nothing and returns false.
        Assert.False(ddo.RemoveByName("Other"));
        Assert.Null(GameObject.Find("Other"));
        Assert.True(ddo.Remove(kept));
        Assert.Empty(DontDestroyObject.dontDestroyObjects);
    }

    [Fact]
    public void LogLineHasLevelFrameMessageAndCaller()
    {
        var log = new System.IO.StringWriter();
        // Log writes to standard error, so capturing it here lets the test read the lines back.
        System.Console.SetError(log);
        Log.e("value {0}", 42);
        Log.i("plain {braces}");
        string[] lines = log.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        // The line holds the level tag, the time as hh:mm:ss.fff, the frame number, the formatted
        // message and the calling file with its line.
        Assert.Matches(@"^\[Error\] \[ERR - \d\d:\d\d:\d\d\.\d{3} - \(Frame:\d+\)\] : value 42 \(.*EngineRunTests\.cs:\d+\)", lines[0]);
        Assert.Contains("[INFO - ", lines[1]);
        // A message given without arguments keeps its braces as written.
        Assert.Contains(" : plain {braces} ", lines[1]);
    }

    [Fact]
    public void BoxingPackerPacksMapsAndArrays()
    {
        var packer = new BoxingPacker();
        // Integer keys, one of them negative, with a boolean, a non-ASCII string and a nested
        // array of mixed numbers and null as values.
        var map = new Dictionary<int, object> { { 1, true }, { 2, "素数" }, { -1, new object[] { 5, -100, 70000, 2.5, null } } };
        var back = (Dictionary<object, object>)packer.Unpack(packer.Pack(map));
        Assert.Equal(true, back[1]);
        // Strings come back as their UTF-8 bytes, not as string.
        Assert.Equal("素数", System.Text.Encoding.UTF8.GetString((byte[])back[2]));
        // 5 and -100 come back as int, 70000 as uint, 2.5 as double and null as null.
        Assert.Equal(new object[] { 5, -100, 70000u, 2.5, null }, (object[])back[-1]);
        Assert.Throws<System.NotSupportedException>(() => packer.Pack(new object[] { new object() }));
        var pairs = new[] { new KeyValuePair<int, int>(3, 4) };
        // An array of key-value pairs is packed as a map, so the unpacked value is read by key 3.
        Assert.Equal(4, ((Dictionary<object, object>)packer.Unpack(packer.Pack(pairs)))[3]);
    }
}
