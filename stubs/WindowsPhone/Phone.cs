// Stand-in for Windows Phone 7's navigation, Microsoft.Phone (frame, page, Pivot, application service)
// and the Windows Phone toolkit's ToggleSwitch: headless, only what PrivateDiary and its XAML use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }

    public class JournalEntry
    {
        internal JournalEntry(Uri source, Microsoft.Phone.Controls.PhoneApplicationPage page)
        {
            Source = source;
            Page = page;
        }

        public Uri Source { get; }
        internal Microsoft.Phone.Controls.PhoneApplicationPage Page { get; }
    }

    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public void Navigate(Uri source)
        {
            frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PivotItemEventArgs : EventArgs { }

    public class PhoneApplicationPage : FrameworkElement
    {
        public NavigationService NavigationService { get; internal set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal void OnBackKeyPress(CancelEventArgs e)
        {
            BackKeyPress?.Invoke(this, e);
        }
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        readonly List<JournalEntry> backStack = new List<JournalEntry>();
        JournalEntry current;

        public object Content
        {
            get { return current?.Page; }
        }

        // Newest first.
        public IEnumerable<JournalEntry> BackStack
        {
            get { return backStack; }
        }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public void Navigate(Uri source)
        {
            // The page is created and shown before Navigate returns and nothing is returned,
            // whereas the real frame navigates later and returns a bool.
            var page = (PhoneApplicationPage)Application.CreateComponent(source);
            if (current != null)
            {
                backStack.Insert(0, current);
            }
            Show(new JournalEntry(source, page));
        }

        public void GoBack()
        {
            Show(RemoveBackEntry());
        }

        public JournalEntry RemoveBackEntry()
        {
            JournalEntry entry = backStack[0];
            backStack.RemoveAt(0);
            return entry;
        }

        void Show(JournalEntry entry)
        {
            current = entry;
            entry.Page.NavigationService = new NavigationService(this);
            // NavigationEventArgs here carries no Uri or Content, unlike the real class.
            Navigated?.Invoke(this, new NavigationEventArgs());
            entry.Page.RaiseLoaded();
        }
    }

    public class PivotItem : FrameworkElement
    {
        public object Header { get; set; }
    }

    public class Pivot : FrameworkElement
    {
        int selectedIndex;

        public object Title { get; set; }
        public event EventHandler<PivotItemEventArgs> UnloadingPivotItem;
        public event EventHandler<PivotItemEventArgs> UnloadedPivotItem;

        // The events are for the item left; SelectedIndex is already the new one.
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
                // The real Pivot also raises SelectionChanged and loading events, and its
                // PivotItemEventArgs carry the Item; here only the two unloading events fire, with
                // empty arguments.
                UnloadingPivotItem?.Invoke(this, new PivotItemEventArgs());
                UnloadedPivotItem?.Invoke(this, new PivotItemEventArgs());
            }
        }
    }

    // The toolkit's switch.
    public class ToggleSwitch : ToggleButton
    {
        public object Header { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        /// <summary>
        /// No code here raises Activated or Deactivated, so the app is never deactivated or resumed
        /// as on the phone.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void OnLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        // As on the phone, the application's settings are saved when it closes.
        internal void OnClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }
}
