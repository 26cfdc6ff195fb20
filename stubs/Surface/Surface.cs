// Stand-in for the Microsoft Surface 2.0 SDK's environment, input and drag-and-drop types.
// No Surface runtime is here: the environment is never available, every touch counts as a finger,
// and no drag engine runs, so BeginDragDrop starts no drag and returns null.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Surface
{
    public static class SurfaceEnvironment
    {
        public static bool IsSurfaceEnvironmentAvailable { get { return false; } }
    }

    public static class ApplicationServices
    {
        /// <summary>
        /// Nothing raises these events here, while the Surface shell raises them as the window's
        /// interactive state changes.
        /// </summary>
        public static event EventHandler WindowInteractive;
        public static event EventHandler WindowNoninteractive;
        public static event EventHandler WindowUnavailable;
    }
}

namespace Microsoft.Surface.Presentation.Input
{
    public static class TouchExtensions
    {
        public static bool GetIsFingerRecognized(this TouchDevice touchDevice)
        {
            return touchDevice != null;
        }

        public static bool GetIsFingerRecognized(this InputDevice inputDevice)
        {
            return inputDevice is TouchDevice;
        }

        public static Point GetPosition(this TouchDevice touchDevice, IInputElement relativeTo)
        {
            return touchDevice.GetTouchPoint(relativeTo).Position;
        }
    }
}

namespace Microsoft.Surface.Presentation
{
    public class SurfaceDragCursor
    {
        public object Data { get; set; }
        public FrameworkElement CurrentTarget { get; set; }
        public DragDropEffects Effects { get; set; }
        public DragDropEffects AllowedEffects { get; set; }
        public FrameworkElement Visual { get; set; }

        public Point GetPosition(IInputElement relativeTo)
        {
            // Always the origin, whatever relativeTo is; the SDK's cursor reports where it
            // currently is.
            return new Point();
        }

        public double GetOrientation(IInputElement relativeTo)
        {
            // Always zero here; the SDK reports the cursor's rotation.
            return 0;
        }
    }

    public class SurfaceDragDropEventArgs : RoutedEventArgs
    {
        public SurfaceDragCursor Cursor { get; set; }
        public DragDropEffects Effects { get; set; }
    }

    public class SurfaceDragCompletedEventArgs : SurfaceDragDropEventArgs { }

    public class TargetChangedEventArgs : RoutedEventArgs
    {
        public SurfaceDragCursor Cursor { get; set; }
    }

    public static class SurfaceDragDrop
    {
        public static readonly RoutedEvent DropEvent = Register<SurfaceDragDropEventArgs>("Drop");
        public static readonly RoutedEvent DragEnterEvent = Register<SurfaceDragDropEventArgs>("DragEnter");
        public static readonly RoutedEvent DragLeaveEvent = Register<SurfaceDragDropEventArgs>("DragLeave");
        public static readonly RoutedEvent DragCanceledEvent = Register<SurfaceDragDropEventArgs>("DragCanceled");
        public static readonly RoutedEvent DragCompletedEvent = Register<SurfaceDragCompletedEventArgs>("DragCompleted");
        public static readonly RoutedEvent TargetChangedEvent = Register<TargetChangedEventArgs>("TargetChanged");

        private static RoutedEvent Register<T>(string name) where T : RoutedEventArgs
        {
            return EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, typeof(EventHandler<T>), typeof(SurfaceDragDrop));
        }

        public static void AddDropHandler(DependencyObject element, EventHandler<SurfaceDragDropEventArgs> handler)
        {
            ((UIElement)element).AddHandler(DropEvent, handler);
        }

        public static void AddDragEnterHandler(DependencyObject element, EventHandler<SurfaceDragDropEventArgs> handler)
        {
            ((UIElement)element).AddHandler(DragEnterEvent, handler);
        }

        public static void AddDragLeaveHandler(DependencyObject element, EventHandler<SurfaceDragDropEventArgs> handler)
        {
            ((UIElement)element).AddHandler(DragLeaveEvent, handler);
        }

        public static void AddDragCanceledHandler(DependencyObject element, EventHandler<SurfaceDragDropEventArgs> handler)
        {
            ((UIElement)element).AddHandler(DragCanceledEvent, handler);
        }

        public static void AddDragCompletedHandler(DependencyObject element, EventHandler<SurfaceDragCompletedEventArgs> handler)
        {
            ((UIElement)element).AddHandler(DragCompletedEvent, handler);
        }

        public static void AddTargetChangedHandler(DependencyObject element, EventHandler<TargetChangedEventArgs> handler)
        {
            ((UIElement)element).AddHandler(TargetChangedEvent, handler);
        }

        public static SurfaceDragCursor BeginDragDrop(ItemsControl dragSource, FrameworkElement draggedElement,
            FrameworkElement cursorVisual, object data, IEnumerable<InputDevice> devices, DragDropEffects allowedEffects)
        {
            return null;
        }
    }
}
