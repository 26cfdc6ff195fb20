using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Surface;
using Microsoft.Surface.Presentation;
using Microsoft.Surface.Presentation.Controls;
using Microsoft.Surface.Presentation.Input;
using navigation.Data;

namespace navigation.Contents
{
    /// <summary>
    /// Interaction logic for ScrumBoardScreen.xaml
    /// </summary>
    public partial class ScrumBoardScreen : UserControl
    {
        /// <summary>
        /// Identifies the ScrumBoardItems dependency property.
        /// </summary>
        public static DependencyProperty ScrumBoardItemsProperty = DependencyProperty.Register("ScrumBoardItems", typeof(ObservableCollection<UserStory>), typeof(ScrumBoardScreen));

        public ScrumBoardScreen()
        {
            InitializeComponent();
            // The rows are built again each time the board is shown, so they follow the sprint backlog.
            IsVisibleChanged += (sender, e) => { if (IsVisible) AddStoryRows(); };
        }

        /// <summary>
        /// One row a story of ScrumBoardItems, with its tasks in their three columns.
        /// </summary>
        private void AddStoryRows()
        {
            sp.Children.Clear();
            foreach (UserStory story in ScrumBoardItems)
            {
                sp.Children.Add(new StoryBoardItem
                {
                    StoryName = story.StoryName,
                    PlannedItems = story.Planned,
                    InProgressItems = story.InProgress,
                    DoneItems = story.Done
                });
            }
        }

        /// <summary>
        /// Shows the column's LibraryStack in place of its list box, or the list box again.
        /// </summary>
        private static void SwitchColumn(UIElement listBox, UIElement stack)
        {
            bool showStack = listBox.Visibility == Visibility.Visible;
            listBox.Visibility = showStack ? Visibility.Collapsed : Visibility.Visible;
            stack.Visibility = showStack ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Wrapper over ScrumBoardItemsProperty. Reads and writes go through GetValue/SetValue, so
        /// bindings and code see the same value. No default is registered, so it is null until set
        /// or bound.
        /// </summary>
        public ObservableCollection<UserStory> ScrumBoardItems
        {
            get { return (ObservableCollection<UserStory>)GetValue(ScrumBoardItemsProperty); }
            set { SetValue(ScrumBoardItemsProperty, value); }
        }

        private void PlannedButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (StoryBoardItem row in sp.Children) SwitchColumn(row.PlannedListBox, row.PlannedStack);
        }

        private void InProgressButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (StoryBoardItem row in sp.Children) SwitchColumn(row.InProgressListBox, row.InProgressStack);
        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (StoryBoardItem row in sp.Children) SwitchColumn(row.DoneListBox, row.DoneStack);
        }
    }


}
