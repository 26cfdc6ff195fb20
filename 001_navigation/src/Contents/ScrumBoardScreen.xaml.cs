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

        }

        private void InProgressButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }


}
