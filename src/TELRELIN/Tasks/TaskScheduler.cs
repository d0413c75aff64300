/*
 * Runs a priority-ordered list of tasks and routes messages to them. Awake must run first because
 * it creates the list and the queue. Start, FixedUpdate, Update and LateUpdate each call the
 * same-named method on every unreleased task, lowest Priority first. Releasing a task only sets
 * IsReleased. LateUpdate later calls OnRelease and unlinks released tasks, then delivers messages
 * queued by SendMessage. PostMessage delivers at once by task ID, by type, or to every task.
 */
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Tasks.Base;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Tasks
{
    public class TaskScheduler
    {
        /// <summary>
        /// This is the queue's starting capacity, not a limit.
        /// </summary>
        private const int taskCapacity = 100;

        /// <summary>
        /// IDs start at 1 and skip 0 on wrap, because a TargetTaskId of 0 means routing by type.
        /// </summary>
        private uint NextTaskID;

        private LinkedList<Task> TaskPriorityList { get; set; }

        private Queue<Message> MessageQueue { get; set; }

        private GameMainObject Parent { get; set; }

        public TaskScheduler(GameMainObject parent)
        {
            this.Parent = parent;
            this.NextTaskID = 1u;
        }

        public void Awake()
        {
            this.TaskPriorityList = new LinkedList<Task>();
            this.MessageQueue = new Queue<Message>(taskCapacity);
        }

        public void Start()
        {
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                if (!linkedListNode.Value.IsReleased)
                {
                    linkedListNode.Value.Start();
                }
            }
        }

        public void FixedUpdate()
        {
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                if (!linkedListNode.Value.IsReleased)
                {
                    linkedListNode.Value.FixedUpdate();
                }
            }
        }

        public void Update()
        {
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                if (!linkedListNode.Value.IsReleased)
                {
                    linkedListNode.Value.Update();
                }
            }
        }

        public void LateUpdate()
        {
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                if (!linkedListNode.Value.IsReleased)
                {
                    linkedListNode.Value.LateUpdate();
                }
            }
            // Removal runs after every task's LateUpdate, so a task released this frame finishes
            // the frame's callbacks.
            this.RemoveFinishedOrExpiredTasks();
            // The loop drains until the queue is empty, so a SendMessage made while handling a
            // queued message is delivered in this same loop.
            while (this.MessageQueue.Count > 0)
            {
                this.PostMessage(this.MessageQueue.Dequeue());
            }
        }

        /// <summary>
        /// A task goes in before the first task with a strictly higher Priority, so equal
        /// priorities keep their insertion order. With [10,50,50,80], a new 50 lands before 80.
        /// OnAddTask runs after insertion, so GetTask already finds the new task.
        /// </summary>
        public uint AddTask(Task task)
        {
            LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First;
            task.TaskId = this.NextTaskID;
            this.NextTaskID = this.NextTaskID + 1u;
            if (this.NextTaskID == 0u)
            {
                this.NextTaskID++;
            }
            while (linkedListNode != null)
            {
                if (linkedListNode.Value.Priority > task.Priority)
                {
                    this.TaskPriorityList.AddBefore(linkedListNode, task);
                    task.OnAddTask();
                    return task.TaskId;
                }
                linkedListNode = linkedListNode.Next;
            }
            this.TaskPriorityList.AddLast(task);
            task.OnAddTask();
            return task.TaskId;
        }

        /// <summary>
        /// Every task of the type is flagged, not just the first.
        /// </summary>
        public void ReleaseTask(TaskType type)
        {
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                if (type == linkedListNode.Value.TaskType)
                {
                    this.ReleaseTask(linkedListNode.Value);
                }
            }
        }

        public void ReleaseTask(uint taskId)
        {
            Task task = this.GetTask(taskId);
            if (task != null)
            {
                this.ReleaseTask(task);
            }
        }

        public void ReleaseTask(Task task)
        {
            task.IsReleased = true;
        }

        public void ReleaseAllTask()
        {
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                this.ReleaseTask(linkedListNode.Value);
            }
        }

        /// <summary>
        /// The walk goes from the tail forward. Previous is read before Remove so the walk survives
        /// unlinking, and OnRelease runs before the node leaves the list.
        /// </summary>
        private void RemoveFinishedOrExpiredTasks()
        {
            LinkedListNode<Task> linkedListNode = this.TaskPriorityList.Last;
            while (linkedListNode != null)
            {
                LinkedListNode<Task> linkedListNode2;
                if (this.TryGetTask(linkedListNode.Value, out linkedListNode2))
                {
                    linkedListNode = linkedListNode2.Previous;
                    if (linkedListNode2.Value.IsReleased)
                    {
                        linkedListNode2.Value.OnRelease();
                        this.TaskPriorityList.Remove(linkedListNode2);
                    }
                }
            }
        }

        public bool TryGetTask(Task pointer, out LinkedListNode<Task> task)
        {
            // LinkedList.Find is a linear search that returns the first node holding this task.
            task = this.TaskPriorityList.Find(pointer);
            return task != null;
        }

        /// <summary>
        /// SendMessage queues until LateUpdate, and the return value of the handler is lost.
        /// </summary>
        public void SendMessage(TaskType targetTaskType, int messageID, object param)
        {
            this.MessageQueue.Enqueue(new Message(targetTaskType, messageID, param));
        }

        public void SendMessage(uint taskId, int messageID, object param)
        {
            this.MessageQueue.Enqueue(new Message(taskId, messageID, param));
        }

        public object PostMessage(TaskType targetTaskType, int messageID, object param)
        {
            return this.PostMessage(new Message(targetTaskType, messageID, param));
        }

        public object PostMessage(uint taskId, int messageID, object param)
        {
            return this.PostMessage(new Message(taskId, messageID, param));
        }

        /// <summary>
        /// A nonzero TargetTaskId stops at the first matching task and returns its result.
        /// Otherwise a type of 0 reaches every task, and a matching type reaches each task of that
        /// type, with the last handler's result returned. Released tasks still in the list receive
        /// messages too.
        /// </summary>
        public object PostMessage(Message msg)
        {
            object result = null;
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                if (msg.TargetTaskId != 0u)
                {
                    if (msg.TargetTaskId == linkedListNode.Value.TaskId)
                    {
                        return linkedListNode.Value.HandleMessage(msg);
                    }
                }
                else if (msg.TargetTaskType == 0 || msg.TargetTaskType == linkedListNode.Value.TaskType)
                {
                    result = linkedListNode.Value.HandleMessage(msg);
                }
            }
            return result;
        }

        /// <summary>
        /// Released tasks count until LateUpdate removes them.
        /// </summary>
        public bool TryGetTask(TaskType targetTaskType)
        {
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                if (targetTaskType == linkedListNode.Value.TaskType)
                {
                    return true;
                }
            }
            return false;
        }

        public Task GetTask(uint taskId)
        {
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                if (taskId == linkedListNode.Value.TaskId)
                {
                    return linkedListNode.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// This returns the first match in priority order, released or not.
        /// </summary>
        public Task GetTask(TaskType targetTaskType)
        {
            for (LinkedListNode<Task> linkedListNode = this.TaskPriorityList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                if (targetTaskType == linkedListNode.Value.TaskType)
                {
                    return linkedListNode.Value;
                }
            }
            return null;
        }

        private delegate void UpdateFunc(Task task);
    }
}
