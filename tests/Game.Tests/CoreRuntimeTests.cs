using UnityEngine;
using Utility;
using Xunit;

namespace Game.Tests
{
    public class CoreRuntimeTests : GameTestBase
    {
        [Fact]
        public void TimerFiresAfterItsDelayTheGivenNumberOfTimes()
        {
            Singleton<TimerManager>.Instance.Dispose();
            int calls = 0;
            Singleton<TimerManager>.Instance.AddTimer(0.1f, () => calls++, Timer.TimerType.Suspendable, 3);
            EngineLoop.Frames(4);
            Assert.Equal(0, calls);
            EngineLoop.Frames(1);
            Assert.Equal(1, calls);
            EngineLoop.Seconds(1f);
            Assert.Equal(3, calls);
        }

        [Fact]
        public void PauseHoldsSuspendableTimersButNotLifeCycleOnes()
        {
            Singleton<TimerManager>.Instance.Dispose();
            int game = 0, life = 0;
            TimerManager.Instance.AddTimer(0.1f, () => game++, Timer.TimerType.Suspendable);
            TimerManager.Instance.AddTimer(0.1f, () => life++, Timer.TimerType.LifeCycle);
            TimerManager.Instance.IsPause = true;
            EngineLoop.Seconds(0.2f);
            Assert.Equal(0, game);
            Assert.Equal(1, life);
            TimerManager.Instance.IsPause = false;
            EngineLoop.Seconds(0.2f);
            Assert.Equal(1, game);
        }

        [Fact]
        public void RemovedListenerNoLongerHears()
        {
            int heard = 0;
            EventManager.OnEventCallBack onSocks = data => heard += (int)data[0];
            EventManager.Instance.AddEventListener(EventID.OnGetSocks, onSocks);
            EventManager.Instance.DispatchEvent(EventID.OnGetSocks, 4);
            EventManager.Instance.RemoveEventListener(EventID.OnGetSocks, onSocks);
            EventManager.Instance.DispatchEvent(EventID.OnGetSocks, 4);
            Assert.Equal(4, heard);
        }

        [Fact]
        public void RecycledObjectIsHandedOutAgain()
        {
            GameObject template = new GameObject("CoreTestWidget");
            template.AddComponent<SimplePoolObj>();
            template.SetActive(false);
            IPoolObject first = ObjectPoolManager.Instance.Acquire(template, null);
            Assert.True(first.myTran.gameObject.activeSelf);
            ObjectPoolManager.Instance.Recycle(first);
            Assert.False(first.myTran.gameObject.activeSelf);
            IPoolObject second = ObjectPoolManager.Instance.Acquire(template, null);
            Assert.Same(first, second);
            Assert.NotSame(second, ObjectPoolManager.Instance.Acquire(template, null));
            ObjectPoolManager.Instance.ClosePool(template.name);
        }

        [Fact]
        public void Md5OfKnownString()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", UtilTools.GetMD5("abc"));
        }

        [Fact]
        public void GameClockRunsOnFromServerTime()
        {
            SystemTime.Instance.OpenTime();
            SystemTime.Instance.systemCurrTime = 1500000000;
            EngineLoop.Seconds(3f);
            Assert.Equal(1500000003, SystemTime.Instance.systemCurrTime);
            Assert.Equal(1500000003000, SystemTime.Instance.GetTimeStamp());
        }
    }
}
