/*
 * Sets up the phone frame and shows it once the first page has loaded. After every navigation it
 * strips login-page entries from the back stack, so pressing Back from later pages does not lead
 * to the login page. Unhandled exceptions and navigation failures break into an attached debugger
 * and are otherwise left alone.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Linq;

namespace PrivateDiary
{
    public partial class App : Application
    {
        /// <summary>
        /// Created once by InitializePhoneApplication; all page navigation goes through this frame.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }
        public App()
        {
            // 未捕获的异常的全局处理程序。
            UnhandledException += Application_UnhandledException;

            // 特定于 Silverlight 的初始化
            InitializeComponent();

            // Phone 特定的初始化
            InitializePhoneApplication();

            // BeginInvoke defers UpdateHistory until the current Navigated handlers have returned,
            // so it sees the back stack as updated by this navigation.
            RootFrame.Navigated += (s, e) => RootFrame.Dispatcher.BeginInvoke(() => UpdateHistory());

            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // Prevent the screen from turning off while under the debugger by disabling
                // the application's idle detection.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.

                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

        }//end construct

        /// <summary>
        /// Reverse walks the back stack from its oldest entry and copies it first, so calling
        /// RemoveBackEntry inside the loop does not disturb the enumeration. Each entry whose
        /// source is the login page triggers one RemoveBackEntry, which drops the newest back
        /// entry.
        /// </summary>
        private void UpdateHistory()
        {
                foreach (JournalEntry je in RootFrame.BackStack.Reverse()){
                    if (je.Source.ToString().Equals("/MainPage.xaml"))
                    {
                        RootFrame.RemoveBackEntry();
                    }
                }
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {

        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {

        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        #region 电话应用程序初始化

        private bool phoneApplicationInitialized = false;

        /// <summary>
        /// The flag turns a second call into a no-op, so the frame and its handlers are set up only
        /// once.
        /// </summary>
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            phoneApplicationInitialized = true;
        }

        /// <summary>
        /// RootVisual is set only after the first navigation completes; this handler then
        /// unsubscribes itself so later navigations skip it.
        /// </summary>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
           
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
            RootFrame.Navigated -= CompleteInitializePhoneApplication;//取消此法
        }

        #endregion
    }
}
