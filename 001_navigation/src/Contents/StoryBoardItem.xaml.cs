/*
 * Shows a story's tasks in three touch lists (planned, in progress and done), each bound to an
 * observable collection exposed as a dependency property. Touching a list item walks up the visual
 * tree to its SurfaceListBoxItem, starts a Surface drag carrying the item's task and hides the
 * original container. Drag enter and drag leave compare the task's TaskName with StoryName and
 * store the result in the task's CanDrop flag, which OnTargetChanged turns into a Tag on the drag
 * cursor. A drop either reorders the task within its own collection or moves it from another
 * column, at the index of the item under the cursor. Drag completion or cancellation makes hidden
 * containers visible again, and a completed drag onto a LibraryStack removes the task from its
 * source column.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Surface.Presentation.Controls;
using Microsoft.Surface.Presentation;
using navigation.Data;

namespace navigation.Contents
{
    public partial class StoryBoardItem : UserControl
    {
        /// <summary>
        /// Registered without default metadata, so StoryName stays null until it is set or bound;
        /// drag enter and drag leave compare each dragged task's TaskName against it.
        /// </summary>
        public static DependencyProperty StoryNameProperty = DependencyProperty.Register(
            "StoryName", typeof(string), typeof(StoryBoardItem));
        public string StoryName
        {
            get { return (string)GetValue(StoryNameProperty); }
            set { SetValue(StoryNameProperty, value); }
        }
        /// <summary>
        /// The drop and drag-completed handlers change this collection directly, so it has to hold
        /// a non-null collection before any drag reaches the control.
        /// </summary>
        public static DependencyProperty PlannedItemsProperty =
            DependencyProperty.Register(
            "PlannedItems", typeof(ObservableCollection<Task>), typeof(StoryBoardItem));

        public ObservableCollection<Task> PlannedItems {
            get { return (ObservableCollection<Task>)GetValue(PlannedItemsProperty); }
            set { SetValue(PlannedItemsProperty, value); }
        }

        public static DependencyProperty InProgressItemsProperty =
            DependencyProperty.Register(
            "InProgressItems", typeof(ObservableCollection<Task>), typeof(StoryBoardItem));

        public ObservableCollection<Task> InProgressItems
        {
            get { return (ObservableCollection<Task>)GetValue(InProgressItemsProperty); }
            set { SetValue(InProgressItemsProperty, value); }
        }

        public static DependencyProperty DoneItemsProperty =
            DependencyProperty.Register(
            "DoneItems", typeof(ObservableCollection<Task>), typeof(StoryBoardItem));

        public ObservableCollection<Task> DoneItems
        {
            get { return (ObservableCollection<Task>)GetValue(DoneItemsProperty); }
            set { SetValue(DoneItemsProperty, value); }
        }

        public StoryBoardItem()
        {
            // InitializeComponent runs first so the named list boxes and resources exist before
            // any drag handler can use them.
            InitializeComponent();
            // The drags started here raise TargetChanged on their list box, which bubbles up to here.
            SurfaceDragDrop.AddTargetChangedHandler(this, OnTargetChanged);
        }
        
        /// <summary>
        /// Starts a drag from the SurfaceListBoxItem that contains the touched element; a touch
        /// outside every item starts nothing.
        /// </summary>
        private void OnDragSourcePreviewTouchDown(object sender, TouchEventArgs e)
        {
            // get element that initiated drag
            FrameworkElement dragObject = e.OriginalSource as FrameworkElement;
            SurfaceListBoxItem dragItem = null;

            // iterate over visual ancestors until the SurfaceListBoxItem is found
            while (dragItem == null && dragObject != null)
            {
                // stop looking when SurfaceListBoxItem is found
                if ((dragItem = dragObject as SurfaceListBoxItem) != null)
                {
                    break;
                }

                // get next parent
                dragObject = VisualTreeHelper.GetParent(dragObject) as FrameworkElement;
            }

            // verify that SurfaceListBoxItem is found
            if (dragItem == null)
            {
                // The touch landed outside any item, so the event is left unhandled.
                return;
            }

            // create the visual shown under the finger while dragging
            ContentControl dragCursor = new ContentControl
            {
                Content = dragItem.DataContext,
                Style = FindResource("CursorStyle") as Style
            };

            // prepare list of devices
            List<InputDevice> touchDevices = new List<InputDevice>();
            // The touch that raised the event goes first, followed by every other touch already
            // captured within the item, so a multi-finger grab becomes a single drag.
            touchDevices.Add(e.TouchDevice);
            foreach (TouchDevice td in dragItem.TouchesCapturedWithin)
            {
                if (td != e.TouchDevice)
                {
                    touchDevices.Add(td);
                }
            }

            // get source ItemsControl
            ItemsControl sourceItemsControl = ItemsControl.ItemsControlFromItemContainer(dragItem);

            // begin drag
            SurfaceDragCursor cursor = SurfaceDragDrop.BeginDragDrop(sourceItemsControl,
                dragItem, dragCursor, dragItem.DataContext, touchDevices, DragDropEffects.Move);
            // The event is marked handled only when BeginDragDrop returned a cursor; if it returns
            // null, the touch is left for other handlers.
            e.Handled = (cursor != null);

            // Only the copy follows the finger while the original container stays hidden; the
            // DragCompleted and DragCanceled handlers below make it visible again.
            if (cursor != null)
                dragItem.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Stores on the task whether its TaskName equals this board's StoryName, so
        /// OnTargetChanged can read the flag later. For example, with StoryName "Login", a task
        /// named "Login" gets CanDrop true and any other name gets false.
        /// </summary>
        private void OnDropTargetDragEnter(object sender, SurfaceDragDropEventArgs e)
        {
            Task theTask = e.Cursor.Data as Task;
            if (theTask.TaskName == StoryName) {
                theTask.CanDrop = true;
            }
            else
            {
                theTask.CanDrop = false;
            }
            if (!theTask.CanDrop)
            {
                // Setting the effects to None makes this target refuse the drop.
                e.Effects = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Recomputes CanDrop the same way drag enter does, then restores the cursor's allowed
        /// effects (Move, as passed to BeginDragDrop), so the None set on enter does not carry over
        /// once the cursor leaves.
        /// </summary>
        private void OnDropTargetDragLeave(object sender, SurfaceDragDropEventArgs e)
        {
            Task theTask = e.Cursor.Data as Task;
            if (theTask.TaskName == StoryName)
            {
                theTask.CanDrop = true;
            }
            else
            {
                theTask.CanDrop = false;
            }
            
            e.Effects = e.Cursor.AllowedEffects;
        }
        /// <summary>
        /// Registered in the constructor for the whole control; it maps the task's CanDrop flag to
        /// the string Tag "CanDrop" or "CannotDrop" on the cursor visual.
        /// </summary>
        private void OnTargetChanged(object sender, TargetChangedEventArgs e)
        {
            // only set tag when over a valid target to avoid flicker
            if (e.Cursor.CurrentTarget != null)
            {
                Task theTask = e.Cursor.Data as Task;
                e.Cursor.Visual.Tag = theTask.CanDrop ? "CanDrop" : "CannotDrop";
            }
            else
            {
                // With no current target, the Tag is cleared so the cursor shows neither state.
                e.Cursor.Visual.Tag = null;
            }
        }

        /// <summary>
        /// Scans every planned item and makes any hidden container visible, which restores the one
        /// hidden when the drag began. ContainerFromItem gives null for items without a generated
        /// container, hence the null check.
        /// </summary>
        private void PlannedListBox_DragCanceled(object sender, SurfaceDragDropEventArgs e) {
            Console.WriteLine("cancel");
            foreach(Task t in PlannedListBox.Items){
                SurfaceListBoxItem container = PlannedListBox.ItemContainerGenerator.ContainerFromItem(t) as SurfaceListBoxItem;
                if (container != null && container.Visibility == Visibility.Hidden) container.Visibility = Visibility.Visible;
            }
        }

        private void PlannedListBox_DragCompleted(object sender, SurfaceDragCompletedEventArgs e)
        {
            // A drop onto a LibraryStack takes the task out of this column; the restore sweep
            // below runs whatever the target was.
            if (e.Cursor.CurrentTarget is LibraryStack)
            {
                PlannedItems.Remove(e.Cursor.Data as Task);
                
            }
            foreach (Task t in PlannedListBox.Items)
            {
                SurfaceListBoxItem container = PlannedListBox.ItemContainerGenerator.ContainerFromItem(t) as SurfaceListBoxItem;
                if (container != null && container.Visibility == Visibility.Hidden) container.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same restore sweep as the planned list, applied to the in-progress list.
        /// </summary>
        private void InProgressListBox_DragCanceled(object sender, SurfaceDragDropEventArgs e)
        {
            Console.WriteLine("4");
            foreach (Task t in InProgressListBox.Items)
            {
                SurfaceListBoxItem container = InProgressListBox.ItemContainerGenerator.ContainerFromItem(t) as SurfaceListBoxItem;
                if (container != null && container.Visibility == Visibility.Hidden) container.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Same as the planned list: a drop onto a LibraryStack removes the task from
        /// InProgressItems, and then hidden containers are shown again.
        /// </summary>
        private void InProgressListBox_DragCompleted(object sender, SurfaceDragCompletedEventArgs e)
        {
            if (e.Cursor.CurrentTarget is LibraryStack)
            {
                InProgressItems.Remove(e.Cursor.Data as Task);
            }
            foreach (Task t in InProgressListBox.Items)
            {
                SurfaceListBoxItem container = InProgressListBox.ItemContainerGenerator.ContainerFromItem(t) as SurfaceListBoxItem;
                if (container != null && container.Visibility == Visibility.Hidden) container.Visibility = Visibility.Visible;
            }
        }
    
        /// <summary>
        /// Same restore sweep as the planned list, applied to the done list.
        /// </summary>
        private void DoneListBox_DragCanceled(object sender, SurfaceDragDropEventArgs e) 
        {
            foreach (Task t in DoneListBox.Items)
            {
                SurfaceListBoxItem container = DoneListBox.ItemContainerGenerator.ContainerFromItem(t) as SurfaceListBoxItem;
                if (container != null && container.Visibility == Visibility.Hidden) container.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Same as the planned list: a drop onto a LibraryStack removes the task from DoneItems,
        /// and then hidden containers are shown again.
        /// </summary>
        private void DoneListBox_DragCompleted(object sender, SurfaceDragCompletedEventArgs e) 
        {
            if (e.Cursor.CurrentTarget is LibraryStack)
            {
                DoneItems.Remove(e.Cursor.Data as Task);
            }
            foreach (Task t in DoneListBox.Items)
            {
                SurfaceListBoxItem container = DoneListBox.ItemContainerGenerator.ContainerFromItem(t) as SurfaceListBoxItem;
                if (container != null && container.Visibility == Visibility.Hidden) container.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Handles a drop onto the planned list in one of two ways: it reorders a task already in
        /// PlannedItems, or it moves in a task from another column.
        /// </summary>
        private void PlannedListBox_OnDropTargetDrop(object sender, SurfaceDragDropEventArgs e)
        {
            int k;
            
            if (this.PlannedItems.Contains(e.Cursor.Data as Task))
            {
                // k is measured before the task is removed, so it indexes the list as it looked
                // during the drag.
                k = GetListBoxItemCurrentIndex(this.PlannedListBox, e.Cursor.GetPosition);
                int preIndex = this.PlannedItems.IndexOf(e.Cursor.Data as Task);

                // k is -1 when the cursor is over no item, and then the task goes to the end. For
                // example, with [A, B, C] and A dropped over C, k is 2 and preIndex is 0; RemoveAt
                // leaves [B, C] and Insert(2, A) gives [B, C, A]. Since k is at most Count-1
                // before the removal, it is at most the count after it, so Insert stays in range.
                if (k < 0 || k > this.PlannedListBox.Items.Count - 1)
                {
                    Task tempTask = this.PlannedItems[preIndex];
                    this.PlannedItems.RemoveAt(preIndex);
                    this.PlannedItems.Add(tempTask);
                }
                else 
                {
                    this.PlannedItems.RemoveAt(preIndex);
                    this.PlannedItems.Insert(k, e.Cursor.Data as Task);
                }
            }
            else
            {
                // If the cursor is over no item, k becomes Count and the task is appended. The
                // source is a different collection, so removing from it does not shift k.
                k = GetListBoxItemCurrentIndex(this.PlannedListBox, e.Cursor.GetPosition);
                if (k < 0 || k > this.PlannedListBox.Items.Count - 1) k = this.PlannedListBox.Items.Count;
                // At most one source is searched and emptied of the task, in this order; a task
                // found in neither is simply inserted here.
                if (this.InProgressItems.Contains(e.Cursor.Data as Task))
                {
                    this.InProgressItems.Remove(e.Cursor.Data as Task);
                }
                else if (this.DoneItems.Contains(e.Cursor.Data as Task)) {
                    this.DoneItems.Remove(e.Cursor.Data as Task);
                }
                this.PlannedItems.Insert(k, e.Cursor.Data as Task);
            }
        }
        /// <summary>
        /// Mirrors the planned-list drop for InProgressItems, taking tasks from the planned or done
        /// columns.
        /// </summary>
        private void InProgressListBox_OnDropTargetDrop(object sender, SurfaceDragDropEventArgs e)
        {
            Console.WriteLine("2");
            int k;

            if (this.InProgressItems.Contains(e.Cursor.Data as Task))
            {
                k = GetListBoxItemCurrentIndex(this.InProgressListBox, e.Cursor.GetPosition);
                int preIndex = this.InProgressItems.IndexOf(e.Cursor.Data as Task);

                if (k < 0 || k > this.InProgressListBox.Items.Count - 1)
                {
                    Task tempTask = this.InProgressItems[preIndex];
                    this.InProgressItems.RemoveAt(preIndex);
                    this.InProgressItems.Add(tempTask);
                }
                else 
                {
                    this.InProgressItems.RemoveAt(preIndex);
                    this.InProgressItems.Insert(k, e.Cursor.Data as Task);
                }
            }
            else
            {
                k = GetListBoxItemCurrentIndex(this.InProgressListBox, e.Cursor.GetPosition);
                if (k < 0 || k > this.InProgressListBox.Items.Count - 1) k = this.InProgressListBox.Items.Count;
                if (this.PlannedItems.Contains(e.Cursor.Data as Task))
                {
                    this.PlannedItems.Remove(e.Cursor.Data as Task);
                }
                else if (this.DoneItems.Contains(e.Cursor.Data as Task))
                {
                    this.DoneItems.Remove(e.Cursor.Data as Task);
                }
                this.InProgressItems.Insert(k, e.Cursor.Data as Task);
            }
        }
        /// <summary>
        /// Mirrors the planned-list drop for DoneItems, taking tasks from the planned or
        /// in-progress columns.
        /// </summary>
        private void DoneListBox_OnDropTargetDrop(object sender, SurfaceDragDropEventArgs e)
        {
            int k;
            if (this.DoneItems.Contains(e.Cursor.Data as Task))
            {
                k = GetListBoxItemCurrentIndex(this.DoneListBox, e.Cursor.GetPosition);
                int preIndex = this.DoneItems.IndexOf(e.Cursor.Data as Task);

                if (k < 0 || k > this.DoneListBox.Items.Count - 1)
                {
                    Task tempTask = this.DoneItems[preIndex];
                    this.DoneItems.RemoveAt(preIndex);
                    this.DoneItems.Add(tempTask);
                }
                else 
                {
                    this.DoneItems.RemoveAt(preIndex);
                    this.DoneItems.Insert(k, e.Cursor.Data as Task);
                }
            }
            else
            {
                k = GetListBoxItemCurrentIndex(this.DoneListBox, e.Cursor.GetPosition);
                if (k < 0 || k > this.DoneListBox.Items.Count - 1) k = this.DoneListBox.Items.Count;
                if (this.PlannedItems.Contains(e.Cursor.Data as Task))
                {
                    this.PlannedItems.Remove(e.Cursor.Data as Task);
                }
                else if (this.InProgressItems.Contains(e.Cursor.Data as Task))
                {
                    this.InProgressItems.Remove(e.Cursor.Data as Task);
                }
                this.DoneItems.Insert(k, e.Cursor.Data as Task);
            }
        }

        /// <summary>
        /// Matches the drag cursor's GetPosition, so the helpers can ask for the cursor position
        /// relative to any element.
        /// </summary>
        public delegate Point GetDragDropPosition(IInputElement theElement);
        #region helper functions
        /// <summary>
        /// The descendant bounds and the cursor point are both in the target's own coordinates, so
        /// Contains is a direct hit test.
        /// </summary>
        private bool isTheCursorOnTarget(UIElement target, GetDragDropPosition pos)
        {
            // find the bounds of the list item
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);

            // find the cursor position relative to the list item
            Point mousePos = pos(target);

            // check if the cursor is over the list item
            return bounds.Contains(mousePos);


        }
        private ListBoxItem GetListBoxItem(ListBox listBox, int index)
        {
            // Until containers are generated this returns null, so GetListBoxItemCurrentIndex
            // finds nothing and the drop handlers append the task.
            if (listBox.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }

            return listBox.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
        }
        
        /// <summary>
        /// A linear scan that returns the index of the first item whose container bounds contain
        /// the cursor, or -1 if none do. Items without a generated container are skipped.
        /// </summary>
        private int GetListBoxItemCurrentIndex(ListBox listBox, GetDragDropPosition pos)
        {

            int k = -1;
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                ListBoxItem currentListBoxItem = GetListBoxItem(listBox, i);
                if (currentListBoxItem != null && isTheCursorOnTarget(currentListBoxItem, pos))
                {
                    k = i;
                    break;
                }
            }
            return k;
           

        }
        #endregion
    }
}
