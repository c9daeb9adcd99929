using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Runs coroutines and per-frame callbacks for plain classes, on a hidden object kept across
    /// scene loads. The object is made again whenever it is gone; Dispose stops everything, and
    /// the next Instance starts clean.
    /// </summary>
    public class StaticUpdater : Singleton<StaticUpdater>
    {
        /// <summary>
        /// The component on the updater's object: it calls the frame callbacks and owns the
        /// coroutines.
        /// </summary>
        public class Runner : MonoBehaviour
        {
            internal StaticUpdater owner;

            void Update()
            {
                if (owner != null)
                {
                    owner.RenderUpdate();
                }
            }
        }

        private Runner runner;
        private List<Action> renderUpdateCallBacks = new List<Action>();

        private Runner GetRunner()
        {
            if (runner == null)
            {
                GameObject go = new GameObject("StaticUpdater");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
                runner.owner = this;
            }
            return runner;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return GetRunner().StartCoroutine(routine);
        }

        public Coroutine StartCoroutine(Func<IEnumerator> routine)
        {
            return StartCoroutine(routine());
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && runner != null)
            {
                runner.StopCoroutine(routine);
            }
        }

        /// <summary>
        /// The callback runs once a frame until removed; adding one already there does nothing.
        /// </summary>
        public void AddRenderUpdateCallBack(Action callBack)
        {
            GetRunner();
            if (!renderUpdateCallBacks.Contains(callBack))
            {
                renderUpdateCallBacks.Add(callBack);
            }
        }

        public void RemoveRenderUpdateCallBack(Action callBack)
        {
            renderUpdateCallBacks.Remove(callBack);
        }

        private void RenderUpdate()
        {
            // Callbacks may add or remove callbacks while this runs.
            Action[] callBacks = renderUpdateCallBacks.ToArray();
            for (int i = 0; i < callBacks.Length; i++)
            {
                if (!renderUpdateCallBacks.Contains(callBacks[i]))
                {
                    continue;
                }
                try
                {
                    callBacks[i]();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public override void Dispose()
        {
            renderUpdateCallBacks.Clear();
            if (runner != null)
            {
                runner.owner = null;
                runner.StopAllCoroutines();
                UnityEngine.Object.Destroy(runner.gameObject);
            }
            runner = null;
            base.Dispose();
        }
    }
}
