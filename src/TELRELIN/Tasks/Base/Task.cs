namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// Base of every task run by the TaskScheduler. The scheduler sets TaskId when the task is
    /// added, keeps the list in Priority order and calls the per-frame methods of the tasks that
    /// are not released.
    /// </summary>
    public abstract class Task
    {
        protected Task(TaskType type, int priority)
        {
            this.TaskType = type;
            this.Priority = priority;
        }

        public uint TaskId { get; set; }

        public int Priority { get; private set; }

        public TaskType TaskType { get; private set; }

        public bool IsReleased { get; set; }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void LateUpdate()
        {
        }

        /// <summary>Called once the task is in the scheduler's list.</summary>
        public virtual void OnAddTask()
        {
        }

        /// <summary>Called just before the released task leaves the scheduler's list.</summary>
        public virtual void OnRelease()
        {
        }

        public virtual object HandleMessage(Message msg)
        {
            return null;
        }
    }
}
