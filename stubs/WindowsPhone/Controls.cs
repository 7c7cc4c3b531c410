// Stand-in for the Silverlight controls of Windows Phone 7 (System.Windows.Controls, Shapes): headless,
// each holding only the values and events that PrivateDiary and its XAML use.
using System.Collections;
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    /// <summary>
    /// Carries no AddedItems or RemovedItems, unlike the Silverlight class, so only the sender's
    /// own state tells what changed.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class TextChangedEventArgs : RoutedEventArgs { }

    public class Grid : FrameworkElement { }

    public class StackPanel : FrameworkElement { }

    public class ScrollViewer : FrameworkElement { }

    public class ProgressBar : FrameworkElement { }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Text starts as null here, while Silverlight's TextBlock.Text defaults to an empty
        /// string.
        /// </summary>
        public string Text { get; set; }
    }

    public class PasswordBox : FrameworkElement
    {
        public string Password { get; set; } = "";
    }

    public class TextBox : FrameworkElement
    {
        string text = "";

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get { return text; }
            set
            {
                if (value == text)
                {
                    return;
                }
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
    }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        internal void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class CheckBox : ToggleButton { }

    public class ListBox : FrameworkElement
    {
        int selectedIndex = -1;

        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                {
                    return;
                }
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ToggleButton : ContentControl
    {
        bool? isChecked = false;

        public event EventHandler<RoutedEventArgs> Checked;
        public event EventHandler<RoutedEventArgs> Unchecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value == isChecked)
                {
                    return;
                }
                isChecked = value;
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement { }
}
