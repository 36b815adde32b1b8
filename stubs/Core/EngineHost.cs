// Stand-in for the Unity engine: the host's handle on the frame loop and scenes (not engine API).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 0.02f;

        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly List<(int index, AsyncOperation op)> pendingLoads = new List<(int, AsyncOperation)>();
        internal static bool inFrame;

        /// <summary>
        /// SceneManager.LoadScene(buildIndex) will run build.
        /// </summary>
        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>
        /// One frame: scene loads asked for, Start, Update, NavMeshAgents, coroutines and Invokes,
        /// a physics step, LateUpdate, end-of-frame coroutines, destroys due.
        /// </summary>
        public static void Frame()
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                Input.Latch();
                foreach (var (index, op) in pendingLoads.ToArray())
                {
                    pendingLoads.RemoveAt(0);
                    Load(index);
                    op.isDone = true;
                }
                foreach (Component c in Engine.components.ToArray())
                {
                    if (!c.startSent && c.enableSent && !c.destroyed && c is MonoBehaviour mb)
                    {
                        c.startSent = true;
                        if (Messages.Send(c, "Start", null, false, out object result) && result is IEnumerator routine)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
                Each("Update");
                foreach (Component c in Engine.components.ToArray())
                {
                    if (c is AI.NavMeshAgent agent && agent.isActiveAndEnabled && !c.destroyed)
                    {
                        agent.Step(FrameTime);
                    }
                }
                Scheduler.Resume(false);
                Scheduler.RunInvokes();
                Physics.Step(FrameTime);
                Each("LateUpdate");
                Scheduler.Resume(true);
                Engine.DestroyDue();
            }
            finally
            {
                inFrame = false;
            }
        }

        /// <summary>
        /// Sends a per-frame message to each started, enabled component on an active object.
        /// </summary>
        private static void Each(string message)
        {
            foreach (Component c in Engine.components.ToArray())
            {
                if (c.startSent && c.enableSent && !c.destroyed)
                {
                    Messages.Send(c, message);
                }
            }
        }

        /// <summary>
        /// Runs frames until that much game time has passed.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// For tests: destroys every object (kept ones too) at once, with OnDisable and OnDestroy,
        /// and forgets the scenes, Input, Time, pending invokes, coroutines and loads.
        /// </summary>
        public static void Reset()
        {
            Engine.Clear();
            Scheduler.Clear();
            Physics.Clear();
            Input.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            Time.frameCount = 0;
            inFrame = false;
        }

        /// <summary>
        /// Destroys every root object not kept by DontDestroyOnLoad, then runs the scene's builder;
        /// the objects it makes wake, in the order they were made, once it returns.
        /// </summary>
        internal static void Load(int index)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentField == null && !go.keep)
                {
                    Engine.DestroyNow(go);
                }
            }
            if (!scenes.TryGetValue(index, out Action build))
            {
                Debug.LogError("Scene with build index " + index + " is not registered.");
                return;
            }
            Engine.building = true;
            try
            {
                build();
            }
            finally
            {
                Engine.building = false;
            }
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Engine.Refresh(go);
            }
            Engine.DestroyDue();
        }
    }
}
