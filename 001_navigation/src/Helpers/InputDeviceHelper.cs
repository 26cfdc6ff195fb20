using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace navigation.Helpers
{
    public static class InputDeviceHelper
    {
        /// <summary>
        /// Where each device went down, in screen coordinates. Window class handlers see the
        /// tunnelling down events before any element inside the window.
        /// </summary>
        private static readonly Dictionary<InputDevice, Point> downPoints = new Dictionary<InputDevice, Point>();

        static InputDeviceHelper()
        {
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewTouchDownEvent, new RoutedEventHandler(OnDeviceDown));
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewMouseDownEvent, new RoutedEventHandler(OnDeviceDown));
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewTouchUpEvent, new RoutedEventHandler(OnDeviceUp));
        }

        /// <summary>
        /// How far the device has moved since it went down, in the element's coordinates. A device
        /// whose going down was not seen has not moved.
        /// </summary>
        public static Vector DraggedDelta(InputDevice device, UIElement element)
        {
            Point down;
            if (!downPoints.TryGetValue(device, out down))
            {
                return new Vector();
            }
            return PositionOf(device, element) - element.PointFromScreen(down);
        }

        private static void OnDeviceDown(object sender, RoutedEventArgs e)
        {
            var window = (Window)sender;
            var device = ((InputEventArgs)e).Device;
            downPoints[device] = window.PointToScreen(PositionOf(device, window));
        }

        private static void OnDeviceUp(object sender, RoutedEventArgs e)
        {
            downPoints.Remove(((InputEventArgs)e).Device);
        }

        private static Point PositionOf(InputDevice device, IInputElement element)
        {
            var touch = device as TouchDevice;
            return touch != null ? touch.GetTouchPoint(element).Position : Mouse.GetPosition(element);
        }
    }
}
