// Stand-in of the Unity engine: EngineLoop, the one public entry that drives frames (the stand-in's addition).
namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>One frame of 0.02 s simulated time: pending scene loads, Start of new scripts, 2D contacts,
        /// Update, coroutines, LateUpdate, end-of-frame coroutines, then the queued destroys.</summary>
        public static void Frame()
        {
            // What the host's input destroyed between frames is gone, as at the end of the frame that took the input.
            Engine.ProcessDestroyQueue();
            Time.Advance();
            Input.BeginFrame();
            UnityEngine.SceneManagement.SceneManager.RunPendingLoads();
            Engine.RunStarts();
            Input.SendMouseMessages();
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
            PlayerPrefs.Drop();
            UnityEngine.SceneManagement.SceneManager.Reset();
            Application.quitRequested = false;
        }

        /// <summary>The key is down (and held) for the next frame; KeyCode.Mouse0 is the left mouse button.</summary>
        public static void PressKey(KeyCode k) { Input.s_next.Add(k); }

        /// <summary>The key is down from the next frame on and stays held until it is let go (down false).</summary>
        public static void HoldKey(KeyCode k, bool down) { if (down) Input.s_kept.Add(k); else Input.s_kept.Remove(k); }

        /// <summary>The app goes to the background (true) or comes back (false): every active script gets OnApplicationPause.</summary>
        public static void ApplicationPause(bool paused) { Engine.SendToAll("OnApplicationPause", paused, true); }

        /// <summary>Puts the pointer (Input.mousePosition) at a screen point, in pixels from the lower left (Screen is 1280x720).</summary>
        public static void SetPointer(Vector2 screenPosition) { Input.s_pointer = screenPosition; }
    }
}
