/*
 * Lets stories and task cards be moved by touch between a product backlog list, a sprint backlog
 * list and a free-form ScatterView canvas. Each source's preview-touch-down handler finds the
 * touched container, hides it and starts a SurfaceDragDrop that carries the bound UserStory or
 * Task. The target's drop handler then inserts, reorders or places the item, and the source's
 * completed or canceled handler restores, greys out or removes what was left behind. The two
 * backlog lists share their ObservableCollections through dependency properties, and the handlers
 * edit those collections in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using navigation.Data;
using navigation.Helpers;
// Client projects (for example desktop WPF projects) will require 
// a reference to Microsoft.Surface in order to leverage DragCursor
using Microsoft.Surface.Presentation;
using Microsoft.Surface.Presentation.Controls;
using Microsoft.Surface.Presentation.Input;
using RichTextBox = System.Windows.Controls.RichTextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace navigation.Contents
{
    /// <summary>
    /// Interaction logic for BacklogScreen.xaml
    /// </summary>
    public partial class BacklogScreen : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first so that the named elements exist before the
        /// delete-card command is bound.
        /// </summary>
        public BacklogScreen()
        {
            InitializeComponent();
            SetupMenuCommand();
        }

        /// <summary>
        /// Matches the signature of the drag cursor's GetPosition, so that method can be passed
        /// straight in as the way to read the cursor position relative to an element.
        /// </summary>
        public delegate Point GetDragDropPosition(IInputElement theElement);

        /// <summary>
        /// The list handlers reorder, insert and remove stories directly in this collection, and
        /// the list shows the changes because it is observable.
        /// </summary>
        public ObservableCollection<UserStory> ProductBacklogItems
        {
            get { return (ObservableCollection<UserStory>)GetValue(ProductBacklogItemsProperty); }
            set { SetValue(ProductBacklogItemsProperty, value); }
        }

        /// <summary>
        /// The sprint list's drop and completed handlers edit this collection; a story in it also
        /// causes its product backlog entry to be greyed out.
        /// </summary>
        public ObservableCollection<UserStory> SprintBacklogItems
        {
            get { return (ObservableCollection<UserStory>)GetValue(SprintBacklogItemsProperty); }
            set { SetValue(SprintBacklogItemsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for the backlog collections.  This enables animation, styling, binding, etc...
        public static DependencyProperty ProductBacklogItemsProperty =
            DependencyProperty.Register("ProductBacklogItems", typeof(ObservableCollection<UserStory>), typeof(BacklogScreen));
        public static DependencyProperty SprintBacklogItemsProperty =
            DependencyProperty.Register("SprintBacklogItems", typeof(ObservableCollection<UserStory>), typeof(BacklogScreen));
        /// <summary>
        /// The largest vertical movement, as reported by the helper, at which a touch on a list
        /// item may still start a drag.
        /// </summary>
        private const int DragThreshold = 2;

        /// <summary>
        /// A routed command for deleting a task card; this screen binds it in SetupMenuCommand.
        /// </summary>
        public static readonly RoutedCommand ScatterViewDeleteTaskCardCommand =
            new RoutedCommand("ScatterViewDeleteTaskCard", typeof(BacklogScreen));

        /// <summary>
        /// Starts a drag from a backlog list item that keeps the touch and every other touch
        /// already captured inside the item.
        /// </summary>
        private void ListBoxOnDragSourcePreviewTouchDown(object sender, InputEventArgs e)
        {
            // A touch that has already moved vertically by more than DragThreshold relative to
            // ProductBacklog is left unhandled and starts no drag.
            if (Math.Abs(InputDeviceHelper.DraggedDelta(e.Device, ProductBacklog).Y) > DragThreshold)
            {
                return;
            }

            var fe = e.OriginalSource as FrameworkElement;
            SurfaceListBoxItem element = null;

            // Walks up the visual tree from the touched element until it reaches the
            // SurfaceListBoxItem that contains it or runs out of FrameworkElement parents.
            while (element == null && fe != null)
            {
                if ((element = fe as SurfaceListBoxItem) == null)
                {
                    fe = VisualTreeHelper.GetParent(fe) as FrameworkElement;
                }
            }

            if (element == null)
            {
                return;
            }

            // Build feedback visual
            var cursorVisual = new ContentControl()
            {
                Content = element.DataContext,
                Style = FindResource("CursorStyle") as Style
            };

            // The touch that triggered the handler goes first, and the item's other captured
            // touches follow without duplicates.
            var allTouches = new List<InputDevice>();
            allTouches.Add(e.Device);
            foreach (InputDevice t in element.TouchesCapturedWithin)
            {
                if (t != e.Device)
                {
                    allTouches.Add(t);
                }
            }

            // The owning list is passed as the drag source, so its completed and canceled handlers
            // are the ones that clean up.
            var source = ItemsControl.ItemsControlFromItemContainer(element);
            var cursor = SurfaceDragDrop.BeginDragDrop(source,
                                             element,
                                             cursorVisual,
                                             element.DataContext,
                                             allTouches,
                                             DragDropEffects.Move
                                             );
            // The event is only marked handled when a drag actually began; otherwise the touch
            // carries on as normal list input.
            e.Handled = cursor != null;

            // Hide the drag source
            if (cursor != null)
                element.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// If the story already belongs to this list, it is moved within the list; otherwise it is
        /// added to the list at the drop point.
        /// </summary>
        private void ProductBacklog_OnDropTargetDrop(object sender, SurfaceDragDropEventArgs e)
        {
            if (e.Cursor.Data is UserStory)
            {
                var whichIndex = -1; //index of userstory in source list
                // This is -1 when the cursor is over no realized item.
                var whereToInsert = GetListBoxItemCurrentIndex(ProductBacklog, e.Cursor.GetPosition);

                if(ProductBacklogItems.Contains(e.Cursor.Data as UserStory))  //from productbacklog list
                {
                    whichIndex = ProductBacklogItems.IndexOf(e.Cursor.Data as UserStory);
                    // A drop that lands on no item sends the story to the end. For example, with
                    // [A,B,C], dropping A onto C gives whereToInsert 2, so RemoveAt(0) leaves
                    // [B,C] and Insert(2,A) gives [B,C,A].
                    if (whereToInsert < 0 || whereToInsert > ProductBacklog.Items.Count - 1)
                    {
                        var story = ProductBacklogItems[whichIndex];
                        ProductBacklogItems.RemoveAt(whichIndex);
                        ProductBacklogItems.Add(story);
                    }
                    else
                    {
                        ProductBacklogItems.RemoveAt(whichIndex);
                        ProductBacklogItems.Insert(whereToInsert,e.Cursor.Data as UserStory);
                    }
                }
                else
                {
                    // A story from elsewhere that lands on no item is appended, because the index
                    // equals Count.
                    if (whereToInsert < 0 || whereToInsert > ProductBacklog.Items.Count - 1)
                        whereToInsert = ProductBacklog.Items.Count;

                    // A card taken from the canvas is removed there as well, so the story appears
                    // in only one place.
                    if (ScatterView.Items.Contains(e.Cursor.Data))
                    {
                        ScatterView.Items.Remove(e.Cursor.Data);
                    }
                    ProductBacklogItems.Insert(whereToInsert, e.Cursor.Data as UserStory);
                }
            }   
        }

        /// <summary>
        /// Makes visible again any container that was hidden when the drag started.
        /// </summary>
        private void ProductBacklog_DragCanceled(object sender, SurfaceDragDropEventArgs e)
        {
            foreach (UserStory item in ProductBacklog.Items)
            {
                SurfaceListBoxItem container = (SurfaceListBoxItem)ProductBacklog.ItemContainerGenerator.ContainerFromItem(item);
                if (container != null && container.Visibility == Visibility.Hidden)
                    container.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// After a drag, a story now on the canvas or in the sprint list stays in the product list,
        /// but it is disabled and half transparent so it cannot be dragged again. Otherwise the
        /// story is just shown again.
        /// </summary>
        private void ProductBacklog_DragCompleted(object sender, SurfaceDragCompletedEventArgs e)
        {
            Console.WriteLine("completed");
            var story = e.Cursor.Data as UserStory;
            var container = (SurfaceListBoxItem)ProductBacklog.ItemContainerGenerator.ContainerFromItem(story);
            if (container != null)
            {
                if (ScatterView.Items.Contains(story) || SprintBacklogItems.Contains(story))
                {
                    container.Visibility = Visibility.Visible;
                    container.IsEnabled = false;
                    container.Opacity = 0.5;
                }
                else
                {
                    container.Visibility = Visibility.Visible;
                }
                
            }          
        }

        /// <summary>
        /// Drags from the canvas start only for touches recognized as fingers, and only for movable
        /// story or task cards.
        /// </summary>
        private void ScatterViewOnDragSourcePreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (TouchExtensions.GetIsFingerRecognized(e.Device))
            {
                var fe = e.OriginalSource as FrameworkElement;
                ScatterViewItem element = null;

                while (element == null && fe != null)
                {
                    if ((element = fe as ScatterViewItem) == null)
                    {
                        fe = VisualTreeHelper.GetParent(fe) as FrameworkElement;
                    }
                }

                if (element == null)
                {
                    return;
                }

                // Build feedback visual
                ContentControl cursorVisual;
     
                // Each kind of card gets its own cursor style. The card also records its
                // ScatterViewItem in DraggedElement.
                if(element.Content is UserStory)
                {
                    var story = element.Content as UserStory;
                    if (story == null || !element.CanMove)
                    {
                        return;
                    }
                    story.DraggedElement = element;
                    cursorVisual = new ContentControl()
                    {
                        Content = element.DataContext,
                        Style = FindResource("ScatterCursorStyle") as Style
                    };
                }
                else
                {
                    // Content that is neither a story nor a task gives null here, so the method
                    // returns without a drag.
                    var task = element.Content as Task;
                    if(task == null || !element.CanMove)
                    {
                        return;
                    }
                    task.DraggedElement = element;
                    cursorVisual = new ContentControl()
                    {
                        Content = element.DataContext,
                        Style = FindResource("ScatterTaskCursorStyle") as Style  
                    };
                }

                var allTouches = new List<InputDevice>();
                allTouches.Add(e.Device);
                foreach (InputDevice t in element.TouchesCapturedWithin)
                {
                    if (t != e.Device)
                    {
                        allTouches.Add(t);
                    }
                }

                var source = ItemsControl.ItemsControlFromItemContainer(element);
                var cursor = SurfaceDragDrop.BeginDragDrop(source,
                                         element,
                                         cursorVisual,
                                         element.DataContext,
                                         allTouches,
                                         DragDropEffects.Move
                                         );

                // The card stays hidden until a drop handler or ScatterViewDragCompleted makes it
                // visible again.
                if (cursor != null)
                {
                    // Hide the drag source
                    element.Visibility = Visibility.Hidden;
                    e.Handled = true;
                }               
            }
        }

        /// <summary>
        /// Places a dropped story or task on the canvas at the cursor's position and orientation,
        /// or, when a task is dropped onto a story card, attaches the task to that story.
        /// </summary>
        private void ScatterViewTargetDrop(object sender, SurfaceDragDropEventArgs e)
        {       
            if (e.Cursor.Data is UserStory)
            {
                var story = e.Cursor.Data as UserStory;
                // A story that is new to the canvas gets a card 300 wide that can be scaled. A
                // story already on the canvas was hidden while it was dragged, so it is made
                // visible and moved.
                if(!ScatterView.Items.Contains(story))
                {       
                        ScatterView.Items.Add(story);
                        var container = (ScatterViewItem)ScatterView.ItemContainerGenerator.ContainerFromItem(story);

                        container.Width = 300;
                        container.CanScale = true;
                        container.Background = new SolidColorBrush(Colors.Transparent);
                        container.Orientation = e.Cursor.GetOrientation(this);
                        container.Center = e.Cursor.GetPosition(ScatterView);
                }
                else
                {
                    var container = (ScatterViewItem)ScatterView.ItemContainerGenerator.ContainerFromItem(story);
                    if (container != null)
                    {
                        container.Visibility = Visibility.Visible;
                        container.Background = new SolidColorBrush(Colors.Transparent);
                        container.Orientation = e.Cursor.GetOrientation(this);
                        container.Center = e.Cursor.GetPosition(ScatterView);
                    }
                }
            }
            else
            {
                // A task dropped onto a story card, whose DataContext is the story, becomes part
                // of that story's TaskList.
                if(e.Cursor.CurrentTarget.DataContext is UserStory)
                {
                    var story = e.Cursor.CurrentTarget.DataContext as UserStory;
                    // The story's position and orientation are read before it is removed, because
                    // it gets a new container when it is added back.
                    var oldContainer = (ScatterViewItem)ScatterView.ItemContainerGenerator.ContainerFromItem(story);
                    var orientation = oldContainer.Orientation;
                    var center = oldContainer.Center;

                    story.TaskList.Add(e.Cursor.Data as Task);

                    // Both cards are removed and the story is added back, so only the story's card
                    // remains; then the saved placement is copied onto its new container.
                    ScatterView.Items.Remove(e.Cursor.Data as Task);
                    ScatterView.Items.Remove(story);
                    ScatterView.Items.Add(story);

                    var container = (ScatterViewItem)ScatterView.ItemContainerGenerator.ContainerFromItem(story);
                    container.Background = new SolidColorBrush(Colors.Transparent);
                    container.Orientation = orientation;
                    container.Center = center;
                }
                else
                {
                    // A task dropped on empty canvas is either moved, if its card is already
                    // there, or added as a new card.
                    if(ScatterView.Items.Contains(e.Cursor.Data))
                    {
                        var task = e.Cursor.Data as Task;
                        var container = (ScatterViewItem)ScatterView.ItemContainerGenerator.ContainerFromItem(task);
                        if (container != null)
                        {
                            container.Visibility = Visibility.Visible;
                            container.Background = new SolidColorBrush(Colors.Transparent);
                            container.Orientation = e.Cursor.GetOrientation(this);
                            container.Center = e.Cursor.GetPosition(ScatterView);
                        }
                    }
                    else
                    {
                        var task = e.Cursor.Data as Task;
                        ScatterView.Items.Add(task);
                        var container = (ScatterViewItem)ScatterView.ItemContainerGenerator.ContainerFromItem(task);
                        if (container != null)
                        {
                            container.Visibility = Visibility.Visible;
                            container.Background = new SolidColorBrush(Colors.Transparent);
                            container.Orientation = e.Cursor.GetOrientation(this);
                            container.Center = e.Cursor.GetPosition(ScatterView);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A story card moved into either backlog list is taken off the canvas, because that list's
        /// drop handler has already inserted it.
        /// </summary>
        private void ScatterViewDragCompleted(object sender, SurfaceDragCompletedEventArgs e)
        {
            if (e.Cursor.Data is UserStory)
            {
                if (e.Cursor.Effects == DragDropEffects.Move)
                {
                    if(e.Cursor.CurrentTarget == ProductBacklog || e.Cursor.CurrentTarget == SprintBacklog)
                        ScatterView.Items.Remove(e.Cursor.Data);
                }
            }
            else
            {
                // A dragged task card was hidden when its drag started, so it is shown again
                // whatever the outcome.
                var container = (ScatterViewItem)ScatterView.ItemContainerGenerator.ContainerFromItem(e.Cursor.Data);
                if (container != null)
                    container.Visibility = Visibility.Visible;
            } 
        }

        //scatterview deletetaskcommand
        private void SetupMenuCommand()
        {
            // Bound on this screen, so the delete command raised inside it reaches this screen's
            // ProcessDeleteTaskCardCommand.
            CommandBindings.Add(new CommandBinding(ScatterViewDeleteTaskCardCommand, ProcessDeleteTaskCardCommand));
        }
        /// <summary>
        /// The command parameter is cast to Task, and the card is removed only if it is on the
        /// canvas.
        /// </summary>
        private void ProcessDeleteTaskCardCommand(object sender, ExecutedRoutedEventArgs args)
        {
            if(ScatterView.Items.Contains((Task)args.Parameter))
            {
                ScatterView.Items.Remove((Task)args.Parameter);
            }           
        }

        /// <summary>
        /// Works like the product backlog drop, but a story that arrives from elsewhere with State
        /// "Red" is changed to "Yellow". Any other state is left as it is.
        /// </summary>
        private void SprintBacklog_OnDropTargetDrop(object sender, SurfaceDragDropEventArgs e)
        {
            if (e.Cursor.Data is UserStory)
            {               
                var whichIndex = -1;
                var whereToInsert = GetListBoxItemCurrentIndex(SprintBacklog, e.Cursor.GetPosition);

                // Reorders within the sprint list, sending the story to the end when it is dropped
                // on no item.
                if (SprintBacklogItems.Contains(e.Cursor.Data as UserStory))  //from sprintbacklog list
                {
                    whichIndex = SprintBacklogItems.IndexOf(e.Cursor.Data as UserStory);
                    if (whereToInsert < 0 || whereToInsert > SprintBacklog.Items.Count - 1)
                    {                                              
                        var story = SprintBacklogItems[whichIndex];
                        SprintBacklogItems.RemoveAt(whichIndex);
                        SprintBacklogItems.Add(story);                       
                    }
                    else
                    {
                        SprintBacklogItems.RemoveAt(whichIndex);
                        SprintBacklogItems.Insert(whereToInsert, e.Cursor.Data as UserStory);                  
                    }
                }
                else
                {
                    // A story from outside that lands on no item is appended to the end.
                    if (whereToInsert < 0 || whereToInsert > SprintBacklog.Items.Count - 1)
                        whereToInsert = SprintBacklog.Items.Count;

                    if (ScatterView.Items.Contains(e.Cursor.Data))
                    {
                        ScatterView.Items.Remove(e.Cursor.Data);
                    }
                    if ((e.Cursor.Data as UserStory).State == "Red")
                    {
                        (e.Cursor.Data as UserStory).State = "Yellow";
                    }
                    SprintBacklogItems.Insert(whereToInsert, e.Cursor.Data as UserStory);
                }
                    
            }   
        }

        /// <summary>
        /// Shows again any sprint item that was hidden when its drag started.
        /// </summary>
        private void SprintBacklog_DragCanceled(object sender, SurfaceDragDropEventArgs e)
        {
            foreach (UserStory item in SprintBacklog.Items)
            {
                SurfaceListBoxItem container = (SurfaceListBoxItem)SprintBacklog.ItemContainerGenerator.ContainerFromItem(item);
                if (container != null && container.Visibility == Visibility.Hidden)
                    container.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// A story dragged out of the sprint list is dropped from SprintBacklogItems whenever the
        /// cursor's final target is not the sprint list itself.
        /// </summary>
        private void SprintBacklog_DragCompleted(object sender, SurfaceDragCompletedEventArgs e)
        {    
            if(e.Cursor.CurrentTarget != SprintBacklog)
                SprintBacklogItems.Remove(e.Cursor.Data as UserStory);  
        }

        /// <summary>
        /// Compares the cursor position, taken relative to the element, with the element's
        /// descendant bounds, which are in the same local coordinates.
        /// </summary>
        private bool isTheCursorOnTarget(Visual target, GetDragDropPosition pos)
        {           
            var targetBounds = VisualTreeHelper.GetDescendantBounds(target);
            var mousePos = pos((IInputElement)target);
            return targetBounds.Contains(mousePos);        
        }

        /// <summary>
        /// Returns null while the list's containers are still being generated. ContainerFromIndex
        /// can also return null for items that have no container.
        /// </summary>
        private ListBoxItem GetListBoxItem(ListBox listBox, int index)
        {
            if (listBox.ItemContainerGenerator.Status !=
                GeneratorStatus.ContainersGenerated) return null;

            return listBox.ItemContainerGenerator.ContainerFromIndex(index)
                                          as ListBoxItem;
        }

        /// <summary>
        /// Scans the items in order and returns the index of the first realized item under the
        /// cursor, or -1 if there is none. For example, with three items and the cursor over the
        /// second, the result is 1.
        /// </summary>
        private int GetListBoxItemCurrentIndex(ListBox listBox, GetDragDropPosition pos)
        {
            int index = -1;
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                var item = GetListBoxItem(listBox, i);
                if (item != null && isTheCursorOnTarget(item, pos))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
    }    
}
