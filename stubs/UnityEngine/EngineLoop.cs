// Stand-in of the Unity engine: EngineLoop, the one public entry that drives frames (the stand-in's addition).
namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>One frame of 0.02 s simulated time: pending scene loads, Start of new scripts, 2D contacts,
        /// Update, coroutines, LateUpdate, end-of-frame coroutines, then the queued destroys.</summary>
        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            UnityEngine.SceneManagement.SceneManager.RunPendingLoads();
            Engine.RunStarts();
            Physics2D.Step();
            Engine.RunMessage("Update");
            Coroutines.Step(false);
            Engine.RunMessage("LateUpdate");
            Coroutines.Step(true);
            Engine.ProcessDestroyQueue();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// <summary>Frames until s seconds of simulated (unscaled) time have passed.</summary>
        public static void Seconds(float s)
        {
            double end = Time.s_unscaledTime + s - 0.0001;
            while (Time.s_unscaledTime < end) Frame();
        }

        /// <summary>A fresh engine for a test: every object destroyed, time at 0, scenes, input and PlayerPrefs cache cleared.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Coroutines.Reset();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            AssetBundle.Reset();
            PlayerPrefs.Drop();
            UnityEngine.SceneManagement.SceneManager.Reset();
            Application.quitRequested = false;
        }

        /// <summary>The key is down (and held) for the next frame.</summary>
        public static void PressKey(KeyCode k) { Input.s_next.Add(k); }
    }
}
