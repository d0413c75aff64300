namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// A message for the TaskScheduler. A nonzero TargetTaskId names one task; otherwise the
    /// message goes to every task of TargetTaskType (every task when that is 0).
    /// </summary>
    public class Message
    {
        /// <summary>Message ids every task type may receive.</summary>
        public enum Global
        {
            GlobalMessage = 10000,
        }

        public Message(TaskType targetTaskType, int messageID, object param)
        {
            this.TargetTaskType = targetTaskType;
            this.ID = messageID;
            this.Param = param;
        }

        public Message(uint taskId, int messageID, object param)
        {
            this.TargetTaskId = taskId;
            this.ID = messageID;
            this.Param = param;
        }

        public uint TargetTaskId { get; private set; }

        public TaskType TargetTaskType { get; private set; }

        public int ID { get; private set; }

        public object Param { get; private set; }
    }
}
