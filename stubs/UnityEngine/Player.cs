// Not Unity's API: the stand-in's player loop, which plays the scene's objects the way Unity's
// player does, one frame a call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static double time, fixedTime;

        /// <summary>
        /// Start for each enabled behaviour not yet started, FixedUpdate once per fixedDeltaTime of
        /// game time, Update, then OnPostRender for the main camera's object.
        /// </summary>
        public static void Frame()
        {
            foreach (MonoBehaviour b in Enabled(scene))
                if (started.Add(b)) Send(b, "Start");

            float frameTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1 / 60f;
            time += Math.Min(frameTime, Time.maximumDeltaTime) * Time.timeScale;
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Enabled(scene)) Send(b, "FixedUpdate");
            }
            Time.time = (float)time;
            foreach (MonoBehaviour b in Enabled(scene)) Send(b, "Update");
            Camera main = Camera.main;
            if (main != null)
                foreach (MonoBehaviour b in Enabled(new[] { main.gameObject })) Send(b, "OnPostRender");
        }

        /// <summary>
        /// Sends OnDestroy to every behaviour that has started and empties the scene, so the next
        /// scene starts clean.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in started.ToList()) Send(b, "OnDestroy");
            scene.Clear();
            started.Clear();
            time = fixedTime = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Time.maximumDeltaTime = 1 / 3f;
            Application.targetFrameRate = -1;
        }

        private static List<MonoBehaviour> Enabled(IEnumerable<GameObject> objects) =>
            objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        /// <summary>
        /// Calls the named message, private or public, if the behaviour has it.
        /// </summary>
        internal static void Send(Component c, string message)
        {
            var method = c.GetType().GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null) ((Action)Delegate.CreateDelegate(typeof(Action), c, method))();
        }
    }
}
