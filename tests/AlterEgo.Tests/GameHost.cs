/*
 * Runs the one AlterEgo game of this test process on a thread of its own (the GL context belongs
 * to the thread that made it). Tests post their work to that thread, advance the game with
 * RunOneFrame, feed it keys and touches through MonoGame's own input queues, and read or set the
 * game's fields by reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlterEgo.Tests
{
    public static class GameHost
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static AlterEgo game;
        static int touchId = 100;

        //what the start showed: its first screen, how long it stayed, and the main menu after it
        public static string FirstScreen;
        public static TimeSpan LoadingTime;
        public static int StartLevel;
        public static SoundState StartMusic;

        static GameHost()
        {
            new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
        }

        /// <summary>Runs f on the game's thread, the game started first, and hands back its result.</summary>
        public static T Run<T>(Func<AlterEgo, T> f)
        {
            T result = default;
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { result = f(game ??= Start()); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null) throw new Exception(error.Message, error);
            return result;
        }

        public static void Run(Action<AlterEgo> a)
        {
            Run(g => { a(g); return 0; });
        }

        /// <summary>A new game from no save file, past its loading screen.</summary>
        static AlterEgo Start()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetMachineStoreForAssembly();
            if (store.FileExists("gamesave.sav"))
                store.DeleteFile("gamesave.sav");
            SetKeys();
            AlterEgo started = new AlterEgo();
            started.RunOneFrame();
            FirstScreen = started.Screen();
            Stopwatch clock = Stopwatch.StartNew();
            while (started.Screen() != "MainMenuScreen")
                started.RunOneFrame();
            LoadingTime = clock.Elapsed;
            StartLevel = started.Level().levelNumber;
            StartMusic = started.Level().gameMusicInstance.State;
            return started;
        }

        public static T Get<T>(object o, string name)
        {
            FieldInfo f = o.GetType().GetField(name, Any);
            return (T)f.GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            FieldInfo f = o.GetType().GetField(name, Any);
            f.SetValue(o, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value.ToString()) : value);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, Any).Invoke(o, args);
        }

        public static string Screen(this AlterEgo g)
        {
            return Get<object>(g, "currentScreen").ToString();
        }

        public static Level Level(this AlterEgo g)
        {
            return Get<Level>(g, "level");
        }

        public static void Frames(this AlterEgo g, int count)
        {
            for (int i = 0; i < count; i++)
                g.RunOneFrame();
        }

        /// <summary>Holds down exactly these keys from now on.</summary>
        public static void SetKeys(params Keys[] keys)
        {
            typeof(Keyboard).GetMethod("SetKeys", Any).Invoke(null, new object[] { new List<Keys>(keys) });
        }

        /// <summary>
        /// Presses the keys for one frame (after one idle frame, so that the game has no time to
        /// catch up on), then lets go and waits out the fade.
        /// </summary>
        public static void Press(this AlterEgo g, params Keys[] keys)
        {
            g.Frames(1);
            SetKeys(keys);
            g.Frames(1);
            SetKeys();
            g.Frames(12);
        }

        public static void Touch(TouchLocationState state, Vector2 position)
        {
            typeof(TouchPanel).GetMethod("AddEvent", Any, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) })
                .Invoke(null, new object[] { touchId, state, position });
        }

        /// <summary>A finger down and up at one point: a Tap gesture; then runs the frames after.</summary>
        public static void Tap(this AlterEgo g, float x, float y, int framesAfter = 12)
        {
            Touch(TouchLocationState.Pressed, new Vector2(x, y));
            g.Frames(1);
            Touch(TouchLocationState.Released, new Vector2(x, y));
            touchId++;
            g.Frames(framesAfter);
        }

        /// <summary>Whether the game asked to quit since the last look; the request is then dropped.</summary>
        public static bool ExitRequested(this AlterEgo g)
        {
            object platform = typeof(Game).GetField("Platform", Any).GetValue(g);
            bool requested = Get<int>(platform, "_isExiting") > 0;
            Set(platform, "_isExiting", 0);
            return requested;
        }

        /// <summary>From the main menu through Start Game to the level's button, with maxLevel at least n.</summary>
        public static void PlayLevel(this AlterEgo g, int n)
        {
            g.ToMainMenu();
            Set(g, "maxLevel", Math.Max(n, Get<int>(g, "maxLevel")));
            g.Tap(400, 200);
            g.Tap(-25 + 78 * ((n - 1) % 10 + 1), 100 + 80 * ((n - 1) / 10));
        }

        /// <summary>Back to the main menu over level 0, no key held, no fade running.</summary>
        public static void ToMainMenu(this AlterEgo g)
        {
            SetKeys();
            Set(g, "currentScreen", "MainMenuScreen");
            Set(g, "fadeCount", 0);
            g.Level().LoadLevel(0);
            g.Frames(2);
        }
    }
}
