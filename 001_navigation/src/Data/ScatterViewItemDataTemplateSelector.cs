/*
 * Chooses the canvas card template by the type of the item, Task or UserStory, and falls back to
 * the default template with null.
 */
using System.Windows;
using System.Windows.Controls;

namespace navigation.Data
{
    public class ScatterViewItemDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The resources are looked up from the container, so they must be reachable from where the
        /// item is placed.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;

            if (element != null && item != null)
            {   
                if (item is Task)
                    return element.FindResource("ScatterViewTaskItemDataTemplate") as DataTemplate;

                if (item is UserStory)
                    return element.FindResource("ScatterViewItemDataTemplate") as DataTemplate;
            }
            return null;
        }
    }
}
