namespace navigation.Data
{
    /// <summary>
    /// Task card of a story. State is "Planned", "InProgress" or "Done".
    /// </summary>
    public class Task
    {
        //Task name
        private string taskName;

        //Task description
        private string taskDescription;

        public string TaskName { get { return taskName; } }

        public string TaskDescription { get { return taskDescription; } }

        public string State { get; set; }

        //Whether the scrum board row under the cursor accepts this task
        public bool CanDrop { get; set; }

        public object DraggedElement { get; set; }

        public Task(string taskName, string taskDescription, string state)
        {
            this.taskName = taskName;
            this.taskDescription = taskDescription;
            this.State = state;
        }
    }
}
