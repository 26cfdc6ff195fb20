// Stand-in for the Microsoft Surface 2.0 SDK controls: each derives from the WPF control it stands for.
// It has no Surface device behind it: no tag recognition, scattering or manipulation is done.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/surface/2008", "Microsoft.Surface.Presentation")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/surface/2008", "Microsoft.Surface.Presentation.Controls")]

namespace Microsoft.Surface.Presentation.Controls
{
    public class SurfaceWindow : Window { }

    public class TagVisualizer : ContentControl { }

    public class SurfaceButton : Button { }

    public class LibraryStack : ItemsControl { }

    public class SurfaceListBoxItem : ListBoxItem { }

    public class SurfaceListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SurfaceListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SurfaceListBoxItem;
        }
    }

    public class ScatterViewItem : ContentControl
    {
        /// <summary>
        /// These four are plain properties here, whereas the Surface SDK declares them as
        /// dependency properties, so a XAML binding, style setter or animation on them fails in
        /// this stub.
        /// </summary>
        public bool CanMove { get; set; } = true;
        public bool CanScale { get; set; } = true;
        public double Orientation { get; set; }
        public Point Center { get; set; }
    }

    public class ScatterView : ItemsControl
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ScatterViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ScatterViewItem;
        }
    }
}
