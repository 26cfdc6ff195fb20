/*
 * Models one user story on the board: its title, a color string derived from its state, its body
 * text, a tag saying whether its card is expanded, and its tasks. When built with a task list, the
 * constructor sorts each task into Planned, InProgress or Done by its State string, and the scrum
 * board screen reads those three lists to fill each row's columns. Only State and
 * StoryContentState announce changes through PropertyChanged; the other properties change without
 * notice.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Surface;
using Microsoft.Surface.Presentation;
using Microsoft.Surface.Presentation.Controls;
using Microsoft.Surface.Presentation.Input; 
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace navigation.Data
{
    public class UserStory : INotifyPropertyChanged
    {
        
        #region private variables

        //Story name
        private string storyName;
        
        //Story state
        private string state;
        private string storyCardColor;
        //Story main presentation
        private string storyContent;

        //Storyboard state tag
        private string storyContentState = "Collapsed";

        //Task list
        private ObservableCollection<Task> taskList;

        //Three task list base on their state
        private ObservableCollection<Task> planned;
        private ObservableCollection<Task> inProgress;
        private ObservableCollection<Task> done;

        /// <summary>
        /// Backing delegate for the PropertyChanged event; it stays null until a handler
        /// subscribes, which is why SendPropertyChanged checks it first.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        private object draggedElement;
        #endregion
        
        #region public variables
        
        //This is story title
        public string StoryName { get { return storyName; } }
        //Set color to different state
        public string State { get { return state; }
            set {
                // Unlike the constructors, the setter stores the given string as is, with no
                // mapping from state names to colors.
                state = value;
                SendPropertyChanged("State"); } }
        //Story card color tag
        public string StoryCardColor { set { storyCardColor = value; } get { return storyCardColor; } }

        //Get the strory body
        public string StoryContent { get { return storyContent; } }

        //Storyboard state tag
        public string StoryContentState { get { return storyContentState; }
            set {
                storyContentState = value;
                SendPropertyChanged("StoryContentState");
            }
        }
       
        public object DraggedElement
        {
            get { return draggedElement; }
            set { draggedElement = value; }
        }
        
        /// <summary>
        /// Created empty on first read when no tasks were given; with the four-argument constructor
        /// it is the caller's own collection.
        /// </summary>
        public ObservableCollection<Task> TaskList
        {
            get
            {
                if (taskList == null)
                {
                    taskList = new ObservableCollection<Task>();
                }
                return taskList;
            }
        }

        /// <summary>
        /// Filled only by the four-argument constructor; tasks added to TaskList later are not
        /// sorted into this list or the other two.
        /// </summary>
        public ObservableCollection<Task> Planned
        {
            get
            {
                if (planned == null)
                {
                    planned = new ObservableCollection<Task>();
                }
                return planned;
            }
        }


        public ObservableCollection<Task> InProgress
        {
            get
            {
                if (inProgress == null)
                {
                    inProgress = new ObservableCollection<Task>();
                }
                return inProgress;
            }
        }

        public ObservableCollection<Task> Done
        {
            get
            {
                if (done == null)
                {
                    done = new ObservableCollection<Task>();
                }
                return done;
            }
        }
            
        #endregion

        /*
         * Constructor
         */
        public UserStory(string storyName, string state, string storyContent)
        {
            this.storyName = storyName;

            // Maps the state name to a card color, for example "inprogress" gives "Yellow".
            // Matching is exact, so any other string, such as "Planned" with a capital letter,
            // leaves state null.
            switch (state)
            {
                case "planned":
                    this.state = "Red";
                    break;
                case "inprogress":
                    this.state = "Yellow";
                    break;
                case "done":
                    this.state = "Green";
                    break;
            }
           
            this.storyContent = storyContent;


        }

        public UserStory(string storyName, string state, string storyContent, ObservableCollection<Task> tasks)
        {
            this.storyName = storyName;

            switch (state)
            {
                case "planned":
                    this.state = "Red";
                    break;
                case "inprogress":
                    this.state = "Yellow";
                    break;
                case "done":
                    this.state = "Green";
                    break;
            }
           
            this.storyContent = storyContent;

            this.taskList = tasks;

            // The tasks argument must not be null. Each task is sorted by an exact, case-sensitive
            // match on its State; a task with State "done" goes into no column but stays in
            // TaskList. The adds go through the getters, which create each list on first use.
            foreach (Task task in taskList)
            {
                if (task.State == "Planned") this.Planned.Add(task);
                else if (task.State == "InProgress") this.InProgress.Add(task);
                else if (task.State == "Done") this.Done.Add(task);
               
            }
        }

        private void SendPropertyChanged(string propertyName)
        {
            // Nothing is raised while no handler is subscribed.
            if (propertyChanged != null)
            {
                PropertyChangedEventArgs args =
                    new PropertyChangedEventArgs(propertyName);
                propertyChanged(this, args);
            }
        }

        /// <summary>
        /// The explicit accessors keep handlers in the propertyChanged field, so
        /// SendPropertyChanged can invoke that field directly.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }
    }
}
