/*
 * Carries one queued message for MessageScheduler: its command, data, parameters, progress and
 * whether a reply is expected.
 */
namespace TallyConsoleApplication.Communication
{
    public class MessageRequest
    {
        public MessageScheduler.MessageCommand cmd;
        public bool waitForResponse;
        public object msgData;
        public object[] msgParameters;
        public MessageScheduler.MessageProgress msgProgress;
    }
}
