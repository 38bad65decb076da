/*
 * Receives XML extension text pushed over Redis pub/sub and feeds it into the tally session on the
 * form's UI thread. SubscribeToRedis reads the saved TSI settings and starts one background
 * listener task for each entry, connecting on port 6379 to the first address that passes the IPv4
 * check. Each task repeatedly subscribes to the ExtFileContent channel. Incoming messages arrive
 * at MessageEvent, which compacts whitespace and hands the text to Session.LoadExtensionString
 * along with the form and session given to the constructor.
 */
using ServiceStack.Redis;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Holds one live subscription; the listener tasks add each instance to RedisEvents.
    /// </summary>
    class RedisEvent
    {
        public IRedisSubscription Subscription;
    }

    public class ExtFileEvent : Form
    {
        frmTallySystem ts;
        Session session;
        /// <summary>
        /// Recreated on every SubscribeToRedis call and appended to from the listener tasks'
        /// threads.
        /// </summary>
        List<RedisEvent> RedisEvents;

        private delegate void MessageEventDelegate(string channel, string message);
        public void MessageEvent(string channel, string message)
        {
            // Newlines and tabs go first, then blanks between tags, so "<a>\n  <b/>" becomes "<a>
            // <b/>" and then "<a><b/>".
            message = Regex.Replace(message, @"[\n\t]", "");
            message = Regex.Replace(message, @">[ \t]+<", "><");

            // Subscription callbacks run on a listener thread, so the call is re-posted through
            // Invoke to the thread that owns this form; Invoke blocks until that re-entered call
            // finishes.
            if (!this.InvokeRequired)
            {
                Session.LoadExtensionString(ts, session, message, frmTallySystem.tscTables);
            }
            else
            {
                this.Invoke(new MessageEventDelegate(MessageEvent), new object[] { channel, message });
            }
        }
        public ExtFileEvent(frmTallySystem _ts, Session _session)
        {
            this.ts = _ts;
            this.session = _session;
        }
        public void SubscribeToRedis()
        {
            RedisEvents = new List<RedisEvent>();
            TSIOpenSettingsList Details = new TSIOpenSettingsList();
            if (TSIOpenSettings.LoadTSISettings(ref Details))
            {
                foreach (TSIOpenSettings details in Details.List)
                {
                    // IPAddress2 is tried only when IPAddress1 is not a valid IPv4 string, because
                    // the break after Start ends the attempts, leaving at most one listener per
                    // entry.
                    for (int attempts = 0; attempts < 2; attempts++)
                    {
                        string Redis_Machine_IPAddress = attempts == 0 ? details.IPAddress1 : details.IPAddress2;

                        if (PhysicalSessionFile.ValidIPv4String(Redis_Machine_IPAddress))
                        {
                            // The listener task owns the client and disposes it when the task ends.
                            var redis = new RedisClient(Redis_Machine_IPAddress, 6379);
                            {
                                // The task is created unstarted and runs only after Start below;
                                // when it exits, the using blocks dispose the client and the
                                // subscription.
                                Task redisEventListeningLoop = new Task(() => {
                                    if (Thread.CurrentThread.Name == null)
                                        Thread.CurrentThread.Name = "RedisPubSubListener";
                                    using (redis)
                                    using (var subscription = redis.CreateSubscription())
                                    {
                                        if(subscription != null)
                                        {
                                            RedisEvent redisEvent = new RedisEvent();
                                            redisEvent.Subscription = subscription;
                                            redisEvent.Subscription.OnMessage = MessageEvent;
                                            RedisEvents.Add(redisEvent);

                                            
                                            // Each pass subscribes to ExtFileContent, waits 250 ms
                                            // once SubscribeToChannels returns, then unsubscribes
                                            // before going round again.
                                            while (true)
                                            {
                                                try
                                                {
                                                    redisEvent.Subscription.SubscribeToChannels ("ExtFileContent");
                                                    Thread.Sleep(250);//250 ms is actually pretty quick - anything less might strain system
                                                    redisEvent.Subscription.UnSubscribeFromChannels();
                                                }
                                                catch (Exception EXc)
                                                {
                                                    Utils.WriteErrorLog("redis subscribe error:" + EXc.Message,
                                                        "ExtFileEvent_Task", Utils.__LINE__(104), Utils.ErrorLogMode.FILE);
                                                    // Returning ends the task, so the using blocks
                                                    // dispose the subscription and client and this
                                                    // listener stops for good.
                                                    return;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            Utils.WriteErrorLog("Redis subscription failed", "ExtFileEvent_Task",
                                                Utils.__LINE__(111), Utils.ErrorLogMode.MESSAGE);
                                        }
                                        
                                    }
                                });

                                redisEventListeningLoop.Start();
                                break;//if success
                            }
                        }
                    }//for attempts
                }//foreach
            }//list found
        }
    }//ExtFileEventClass
}
