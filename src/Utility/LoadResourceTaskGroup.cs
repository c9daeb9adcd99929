using System;
using System.Collections.Generic;

namespace Utility
{
    /// <summary>
    /// Calls back once every task added to it is done. The check starts with StartUpdate, so all
    /// tasks are added first; an empty group calls back at StartUpdate.
    /// </summary>
    public class LoadResourceTaskGroup
    {
        private List<LoadResourceTask> tasks = new List<LoadResourceTask>();
        private Action callBack;
        private bool isStart;

        public LoadResourceTaskGroup(Action callBack)
        {
            this.callBack = callBack;
        }

        public void AddTask(LoadResourceTask task)
        {
            if (task == null)
            {
                return;
            }
            tasks.Add(task);
            task.onDone += Check;
        }

        public void StartUpdate()
        {
            isStart = true;
            Check();
        }

        private void Check()
        {
            if (!isStart || callBack == null)
            {
                return;
            }
            for (int i = 0; i < tasks.Count; i++)
            {
                if (!tasks[i].isDone)
                {
                    return;
                }
            }
            Action call = callBack;
            callBack = null;
            call();
        }

        public void Dispose()
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                tasks[i].onDone -= Check;
            }
            tasks.Clear();
            callBack = null;
        }
    }
}
