// Stand-in for the phone that hosts PrivateDiary: it starts App as the phone does, hands the user's taps,
// typing, selections and Back key to the shown page, closes the app, and shows the screen as text.
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PrivateDiary;

namespace PhoneHost
{
    public class Phone
    {
        public Phone()
        {
            IsolatedStorageSettings.Reset();
            App = new App();
            PhoneApplicationService.Current.OnLaunching();
            App.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        public App App { get; }
        public bool Closed { get; private set; }

        // tap NAME, type NAME TEXT, select NAME N, back.
        public void Do(string command)
        {
            string[] words = command.Split(' ', 3);
            // FindName searches every element, including collapsed ones and the controls in Pivot
            // items not shown, so a command can reach a control the user could not see or tap on
            // the real phone.
            object element = words.Length > 1 ? ((FrameworkElement)App.RootFrame.Content).FindName(words[1]) : null;
            string value = words.Length > 2 ? words[2] : "";
            switch (words[0])
            {
                case "tap" when element is Button button:
                    button.OnClick();
                    break;
                case "tap" when element is ToggleButton toggle:
                    // A tap here only flips IsChecked and raises Checked or Unchecked; on the
                    // phone a tap on a toggle also raises its Click event.
                    toggle.IsChecked = toggle.IsChecked != true;
                    break;
                case "type" when element is TextBox box:
                    box.Text = value;
                    break;
                case "type" when element is PasswordBox box:
                    box.Password = value;
                    break;
                case "select" when element is ListBox list:
                    list.SelectedIndex = int.Parse(value);
                    break;
                case "select" when element is Pivot pivot:
                    pivot.SelectedIndex = int.Parse(value);
                    break;
                case "back":
                    Back();
                    break;
                default:
                    Console.WriteLine("? " + command);
                    break;
            }
        }

        public void Close()
        {
            PhoneApplicationService.Current.OnClosing();
            Closed = true;
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            Show((FrameworkElement)((PhoneApplicationFrame)App.RootVisual).Content, screen);
            return screen.ToString();
        }

        void Back()
        {
            var e = new CancelEventArgs();
            ((PhoneApplicationPage)App.RootFrame.Content).OnBackKeyPress(e);
            if (e.Cancel)
            {
                return;
            }
            if (App.RootFrame.BackStack.Any())
            {
                App.RootFrame.GoBack();
            }
            else
            {
                Close();
            }
        }

        static void Show(FrameworkElement element, StringBuilder screen)
        {
            if (element.Visibility == Visibility.Collapsed)
            {
                return;
            }
            string shows = element switch
            {
                TextBlock block when !string.IsNullOrEmpty(block.Text) => block.Text,
                TextBox box => box.Text,
                PasswordBox box => new string('*', box.Password.Length),
                Button button => "[" + button.Content + "]",
                ToggleSwitch toggle => toggle.Header + (toggle.IsChecked == true ? " (on)" : " (off)"),
                CheckBox box => box.Content + (box.IsChecked == true ? " (on)" : " (off)"),
                Pivot pivot => pivot.Title + ": " + string.Join(" | ", pivot.Elements.Select((item, i) => (i == pivot.SelectedIndex ? "*" : "") + ((PivotItem)item).Header)),
                _ => null,
            };
            if (shows != null)
            {
                screen.AppendLine(element.Name == null ? shows : element.Name + ": " + shows);
            }
            if (element is ListBox list && list.ItemsSource != null)
            {
                var bindings = list.ItemTemplate.Xaml.Descendants().Select(e => (string)e.Attribute("Text")).Where(text => text != null && text.StartsWith("{Binding ")).ToList();
                foreach (object item in list.ItemsSource)
                {
                    screen.AppendLine(list.Name + ": " + string.Join(" ", bindings.Select(text => item.GetType().GetProperty(text.Substring(9).TrimEnd('}')).GetValue(item))));
                }
            }
            foreach (FrameworkElement child in element is Pivot shown ? shown.Elements.GetRange(shown.SelectedIndex, 1) : element.Elements)
            {
                Show(child, screen);
            }
        }
    }
}
