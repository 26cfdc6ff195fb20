using System.Windows;
using System.Windows.Controls;

namespace navigation
{
    /// <summary>
    /// The pages the window swipes through, one shown at a time: the backlogs, then the scrum board.
    /// </summary>
    public partial class NavigationPanel : UserControl
    {
        private int current;

        public NavigationPanel()
        {
            InitializeComponent();
        }

        public bool PreviousIsValid { get { return current > 0; } }

        public bool NextIsValid { get { return current < Pages.Children.Count - 1; } }

        public void Previous()
        {
            Show(current - 1);
        }

        public void Next()
        {
            Show(current + 1);
        }

        private void Show(int page)
        {
            Pages.Children[current].Visibility = Visibility.Collapsed;
            current = page;
            Pages.Children[current].Visibility = Visibility.Visible;
        }
    }
}
