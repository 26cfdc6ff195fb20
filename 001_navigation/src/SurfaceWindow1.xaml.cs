using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Surface;
using Microsoft.Surface.Presentation;
using Microsoft.Surface.Presentation.Controls;
using Microsoft.Surface.Presentation.Input;
using System.Windows.Threading;

using navigation.Data;
using navigation.Contents;

namespace navigation
{
    /// <summary>
    /// Interaction logic for SurfaceWindow1.xaml
    /// </summary>
    public partial class SurfaceWindow1 : SurfaceWindow
    {
        // Private member(s)
        private Dictionary<TouchDevice, Point> currentTouchDevices = new Dictionary<TouchDevice, Point>();
        
        /// <summary>
        /// Command to show an alternate view
        /// </summary>
        public static readonly RoutedCommand MainMenuCommand = new RoutedCommand("MainMenu", typeof(SurfaceWindow1));

        /// <summary>
        /// Backing fields for the backlogs. The properties below create them on first read, so
        /// bindings and the test data code never see null.
        /// </summary>
        private ObservableCollection<UserStory> productBacklogItems;
        private ObservableCollection<UserStory> sprintBacklogItems;

        public ObservableCollection<UserStory> ProductBacklogItems
        {
            get
            {
                if (productBacklogItems == null)
                {
                    productBacklogItems = new ObservableCollection<UserStory>();
                }
                return productBacklogItems;
            }
        }

        public ObservableCollection<UserStory> SprintBacklogItems
        {
            get
            {
                if (sprintBacklogItems == null)
                {
                    sprintBacklogItems = new ObservableCollection<UserStory>();
                }
                return sprintBacklogItems;
            }
        }

        /// <summary>
        /// Runs when the window finishes initialising from XAML. Setting DataContext to the window
        /// lets XAML bind directly to ProductBacklogItems and SprintBacklogItems.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            DataContext = this;

            //Create test data
            ObservableCollection<Task> tasks = new ObservableCollection<Task>();
            tasks.Add(new Task("Add rows", "Add rows to contain all the user story in Sprint Backlog", "Done"));
            tasks.Add(new Task("Add story cards", "", "Done"));
            tasks.Add(new Task("Allow swrap task cards", "", "Done"));

            // Only this story is built with tasks, and its three "Done" tasks all land in its Done
            // list. The other product backlog stories have empty task lists.
            ProductBacklogItems.Add(new UserStory("agile board", "done", "As a Scrum master, I need a agile board to manage all the stories and tasks", tasks));
            ProductBacklogItems.Add(new UserStory("product backlog", "inprogress", "As a Scrum master, I need a product backlog to store all the user stories"));
            ProductBacklogItems.Add(new UserStory("sprint backlog", "planned", "As a Scrum master, I need a sprint backlog to determine each iteration work and add task cards"));
            ProductBacklogItems.Add(new UserStory("burn down chart", "planned", "As a Scrum master, I need a burn down chart to show the development progress"));

            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));
            ProductBacklogItems.Add(new UserStory("Test item", "planned", "Test item"));

            // Sprint test data: the first story gets four planned tasks, and the second splits
            // into 1 planned, 2 in progress and 1 done.
            ObservableCollection<Task> tasks1 = new ObservableCollection<Task>();
            tasks1.Add(new Task("Task 1", "", "Planned"));
            tasks1.Add(new Task("Task 2", "", "Planned"));
            tasks1.Add(new Task("Task 3", "", "Planned"));
            tasks1.Add(new Task("Task 4", "", "Planned"));

            ObservableCollection<Task> tasks2 = new ObservableCollection<Task>();
            tasks2.Add(new Task("Task 1", "", "Planned"));
            tasks2.Add(new Task("Task 2", "", "InProgress"));
            tasks2.Add(new Task("Task 3", "", "InProgress"));
            tasks2.Add(new Task("Task 4", "", "Done"));

            SprintBacklogItems.Add(new UserStory("Test item 1", "planned", "Test item", tasks1));
            SprintBacklogItems.Add(new UserStory("Test item 2", "planned", "Test item", tasks2));
        }
        
        /// <summary>
        /// Initializes a new instance of the SurfaceWindow1 class.
        /// </summary>
        public SurfaceWindow1()
        {
            InitializeComponent();

            // The brush is looked up in the window's resources. A resource of another type gives a
            // null background.
            UpdateBackground();

            // Outside a Surface environment the start animation plays at once.
            if (!SurfaceEnvironment.IsSurfaceEnvironmentAvailable)
            {
                Startup();
            }

            // Add handlers for window availability events
            AddWindowAvailabilityHandlers();

            // Wire up the menu command
            SetupMenuCommand();

        }

        /// <summary>
        /// Sets the correct background image
        /// </summary>
        private void UpdateBackground()
        {
            //Choose background instead of resolution
            _layoutRoot.Background = Resources["HorizontalBackground"] as ImageBrush;


        }

        /// <summary>
        /// Play startup animation
        /// </summary>
        public void Startup()
        {
            Storyboard showActivated = Resources["ShowActivated"] as Storyboard;
            showActivated.Begin(this);
        }
       
        /// <summary>
        /// Raises the closed event.
        /// </summary>
        /// <param name="e">Arguments of the event being raised.</param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // ApplicationServices events are static, so the handlers must be detached or they keep
            // referencing this window after it closes.
            RemoveWindowAvailabilityHandlers();
        }

        /// <summary>
        /// Handle window availability events
        /// </summary>
        private void AddWindowAvailabilityHandlers()
        {
            // Subscribe to surface window availability events
            ApplicationServices.WindowInteractive += OnWindowInteractive;
            ApplicationServices.WindowNoninteractive += OnWindowNoninteractive;
            ApplicationServices.WindowUnavailable += OnWindowUnavailable;
        }

        /// <summary>
        /// Unsubscribe from window availability events
        /// </summary>
        private void RemoveWindowAvailabilityHandlers()
        {
            // Unsubscribe from surface window availability events
            ApplicationServices.WindowInteractive -= OnWindowInteractive;
            ApplicationServices.WindowNoninteractive -= OnWindowNoninteractive;
            ApplicationServices.WindowUnavailable -= OnWindowUnavailable;
        }

        /// <summary>
        /// This is called when the user can interact with the application's window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowInteractive(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This is called when the user can see but not interact with the application's window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowNoninteractive(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This is called when the application's window is not visible or interactive.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowUnavailable(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wire up the menu command
        /// </summary>
        private void SetupMenuCommand()
        {
            // Bound on the window, so MainMenuCommand raised by any element inside it is routed
            // here.
            CommandBinding myCommandBinding = new CommandBinding(MainMenuCommand, ProcessMenuCommand);

            this.CommandBindings.Add(myCommandBinding);
        }

        /// <summary>
        /// Process menu selection commands from the overflow menu item
        /// </summary>
        /// <param name="sender">Object invoking this command</param>
        /// <param name="args">Arguments of the command</param>
        private void ProcessMenuCommand(object sender, ExecutedRoutedEventArgs args)
        {
            Console.WriteLine(args.Parameter.ToString());
            // The parameters "PreviousPage" and "NextPage" move one page when the panel allows it.
            // Any other parameter shuts the application down.
            if ((string)args.Parameter == "PreviousPage")
            {
                if(NavigationPanel.PreviousIsValid)
                NavigationPanel.Previous();
            }
            else if ((string)args.Parameter == "NextPage")
            {
                if (NavigationPanel.NextIsValid)
                NavigationPanel.Next();
            }
            else
            {
                Application.Current.Shutdown();
            }
        }

        #region Touch handler

        private void NavigationPanel_TouchDown(object sender, TouchEventArgs e)
        {
            // Only contacts recognised as fingers are tracked, keyed by device with their starting
            // position in window coordinates.
            if (e.TouchDevice.GetIsFingerRecognized())
                currentTouchDevices.Add(e.TouchDevice, e.TouchDevice.GetPosition(this));
        }

        private void NavigationPanel_TouchUp(object sender, TouchEventArgs e)
        {
            // Removing an untracked device, such as a non-finger contact or one already dropped by
            // Clear, does nothing.
            currentTouchDevices.Remove(e.TouchDevice);
        }

        private void NavigationPanel_TouchMove(object sender, TouchEventArgs e)
        {
            // Swipe detection. Each tracked start point is compared with the current position of
            // its own finger. A point counts right when that finger is more than 100 units
            // to its right and within 50 units vertically, and counts left in the mirror case. For
            // example, start (200, 300) and now (320, 330) counts right. One point in neither zone
            // ends the check for this move.
            if(currentTouchDevices.Count == 3 || currentTouchDevices.Count == 4)
            {
                int left = 0;
                int right = 0;
                foreach (KeyValuePair<TouchDevice, Point> entry in currentTouchDevices)
                {
                    // only handle the known device
                    if (entry.Key != null
                            && entry.Key.GetPosition(this).X - entry.Value.X > 100d
                           && entry.Key.GetPosition(this).Y - entry.Value.Y < 50d
                           && entry.Key.GetPosition(this).Y - entry.Value.Y > -50d)
                    {
                        right++;
                        continue;
                    }
                    if (entry.Key != null
                            && entry.Value.X - entry.Key.GetPosition(this).X > 100d 
                           && entry.Key.GetPosition(this).Y - entry.Value.Y < 50d
                           && entry.Key.GetPosition(this).Y - entry.Value.Y > -50d)
                    {
                        left++;
                        continue;
                    }
                    return;
                }     
                // A page change needs at least three points in one direction and none in the other.
                // Leftward goes to the previous page and rightward to the next.
                if(left >= 3 && right == 0)
                {
                    if (NavigationPanel.PreviousIsValid)
                    {
                        NavigationPanel.Previous();
                        // Forgetting all fingers stops the same continuing swipe from turning
                        // another page. Fingers must touch down again to be tracked.
                        currentTouchDevices.Clear();
                    }    
                }
                else if (left == 0 && right >= 3)
                {
                    if (NavigationPanel.NextIsValid)
                    {
                        NavigationPanel.Next();
                        currentTouchDevices.Clear();
                    }
                }

            }

        }

        #endregion
    }
}
