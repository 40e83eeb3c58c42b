/*
 * Drives a LaptopClient from tests through reflection, reaching its non-public factory and polling
 * members by name. Construct creates the instance through the static CreateInstanceForTest with
 * the given comm client. The other methods forward to instance methods on that same object.
 */
using System;
using System.Reflection;

namespace LaptopClient.Tests
{
    public class LaptopClientSpy
    {
        public LaptopClient LaptopClient { get; private set; }
        public static LaptopClientSpy Construct(ICommClient commClient)
        {
            return new LaptopClientSpy(commClient);
        }

        /// <summary>
        /// Member names are matched as strings at run time, so renaming a LaptopClient member shows
        /// up here as a MissingMethodException rather than a compile error.
        /// </summary>
        public void RunPollingLoopOnce()
        {
            var theType = typeof (LaptopClient);
            theType.InvokeMember("RunOnceClientStatusWorker", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, Type.DefaultBinder, LaptopClient, null);
        }

        public void StartPollingThread(int pollingPeriod)
        {
            var theType = typeof(LaptopClient);
            // The period is boxed into the argument array, so the target must accept a single int.
            theType.InvokeMember("StartPollingThread", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, Type.DefaultBinder, LaptopClient, new object[] { pollingPeriod });
        }

        public void StopPollingThread()
        {
            var theType = typeof(LaptopClient);
            theType.InvokeMember("StopPollingThread", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, Type.DefaultBinder, LaptopClient, null);
        }

        public void ResumePollingThread()
        {
            var theType = typeof(LaptopClient);
            theType.InvokeMember("ResumePollingThread", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, Type.DefaultBinder, LaptopClient, null);
        }

        private LaptopClientSpy(ICommClient commClient)
        {
            var theType = typeof(LaptopClient);
            LaptopClient = (LaptopClient)theType.InvokeMember("CreateInstanceForTest", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod, Type.DefaultBinder, null, new object[] {commClient});
        }
    }
}
