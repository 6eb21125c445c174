/*
 * Queues two phone-image parses against the local test site. It checks the number read from each
 * image and that every callback runs on the test's own thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Extracter_Bll;
using Xunit;

namespace WebInfoExtracter.Tests
{
    public class ParseImageToPhoneTests : IDisposable
    {
        public ParseImageToPhoneTests()
        {
            TestEnv.StartSite();
        }

        public void Dispose()
        {
            TestEnv.StopSite();
        }

        [Fact]
        public void Add_ReadsTheStandInPhoneImage_AndCallsBackOnTheCallersContext()
        {
            SynchronizationContext old = SynchronizationContext.Current;
            // A WinForms context on this thread stands for the caller's context. Callbacks posted
            // to it run only while DoEvents pumps below.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                Dictionary<string, string> results = new Dictionary<string, string>();
                List<int> threads = new List<int>();
                foreach (string image in new[] { "1002", "notaphone" })
                {
                    // ContacterTelNO starts as "old", so each result proves the callback overwrote
                    // it, even with an empty value for the image that holds no phone number.
                    RemindHouseInfo info = new RemindHouseInfo { ContacterTelNO = "old", ContacterTelNOImgUrl = TestEnv.Site + "tel/" + image + ".png" };
                    ParseImageToPhoneManager.Add(new ParseImageToPhone(ParseImageToPhone.GetCds("zp365"), info, outInfo =>
                    {
                        results[image] = outInfo.ContacterTelNO;
                        threads.Add(Thread.CurrentThread.ManagedThreadId);
                    }));
                }
                // Waits at most 250 rounds of 20 ms, about 5 seconds, for both callbacks.
                for (int i = 0; i < 250 && results.Count < 2; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }

                Assert.Equal("13905952002", results["1002"]);
                Assert.Equal("", results["notaphone"]);
                Assert.All(threads, id => Assert.Equal(Thread.CurrentThread.ManagedThreadId, id));
            }
            finally
            {
                // Puts the previous context back so later tests on this thread are not affected.
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }
    }
}
