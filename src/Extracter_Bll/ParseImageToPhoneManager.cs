/*
 * Runs ParseImageToPhone.Parse on a thread-pool thread, then posts the callback to the
 * synchronization context of the thread that called Add, so a call made on a UI thread gets its
 * callback on that UI thread. Without a context a default one is used, and its Post queues the
 * callback to the thread pool. Exceptions from the callback are logged and not rethrown.
 */
using System;
using System.Threading;

namespace HouseClient.WebInfoExtracter.Extracter_Bll
{
    /// <summary>
    /// 在后台线程识别电话图片, 再通过调用 Add 的线程的同步上下文回调
    /// </summary>
    public static class ParseImageToPhoneManager
    {
        public static void Add(ParseImageToPhone parseImageToPhone)
        {
            // Captured here on the caller's thread; inside the work item, Current would be the
            // pool thread's context.
            SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
            ThreadPool.QueueUserWorkItem(state =>
            {
                parseImageToPhone.Parse();
                context.Post(s =>
                {
                    try
                    {
                        parseImageToPhone.Callback(parseImageToPhone.HouseInfo);
                    }
                    catch (Exception ex)
                    {
                        RemindLogManager.Error("ParseImageToPhoneManager callback error ", ex);
                    }
                }, null);
            });
        }
    }
}
