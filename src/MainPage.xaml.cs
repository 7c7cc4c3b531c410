/*
 * Login page: compares the typed password with the one kept in application settings and moves on
 * to the Operation page on a match, or at once when no password has been set. A stored "autoLogin"
 * value of "yes" skips the prompt when the page loads; the check box writes "yes" or "no" to that
 * setting.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.IO.IsolatedStorage;
namespace PrivateDiary
{
    public partial class MainPage : PhoneApplicationPage
    {
        // 构造函数
        public MainPage()
        {
            InitializeComponent();
        }

        //记住密码
        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            IsolatedStorageSettings.ApplicationSettings["autoLogin"] = "yes";
        }
        //输入密码，然后单击登录按钮
        private void login_Button_Click(object sender, RoutedEventArgs e)
        {
            string input = passwordBox1.Password;
            //检查用户输入的密码是否正确
            if (IsolatedStorageSettings.ApplicationSettings.Contains("PrivateDiaryPassword"))
            {
                // Written by the Operation page's password form under the same key; the comparison
                // is exact and case-sensitive.
                string psd = IsolatedStorageSettings.ApplicationSettings["PrivateDiaryPassword"].ToString();
                if (psd.Equals(input))
                {

                    changeToLoginView();
                    this.NavigationService.Navigate(new Uri("/Operation.xaml", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    /* 密码不正确 */
                    this.errorInfo.Visibility = Visibility.Visible;
                    this.passwordBox1.Password = "";
                }
            }
            else
            {
                // With no password saved, the user is told to set one in settings and is let in
                // anyway.
                MessageBox.Show("您还没有设置密码，请在设置选项中进行设置");
                changeToLoginView();
                this.NavigationService.Navigate(new Uri("/Operation.xaml", UriKind.Relative));
            }

        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsolatedStorageSettings.ApplicationSettings.Contains("autoLogin"))
            {
                string pd = IsolatedStorageSettings.ApplicationSettings["autoLogin"].ToString();
                if (pd.Equals("yes"))
                {
                    // Setting IsChecked raises the Checked handler, which writes "yes" again,
                    // leaving the setting unchanged.
                    checkBox1.IsChecked = true;
                    changeToLoginView();
                    this.NavigationService.Navigate(new Uri("/Operation.xaml", UriKind.Relative));
                }
            }
        }

        /*
         * 是否选择了开机自动登陆
         */
        private void checkBox1_Unchecked(object sender, RoutedEventArgs e)
        {
            IsolatedStorageSettings.ApplicationSettings["autoLogin"] = "no";
        }
        /* 
         * 当在此界面时，输入密码并添加了cotent时，用原来的密码再次登陆时，再返回到此界面
         * 此函数将显示登陆进度条
         */
        private void changeToLoginView()
        {
            loginBar.Visibility = Visibility.Visible;
            loginTextBlock.Visibility = Visibility.Visible;
            errorInfo.Visibility = Visibility.Collapsed;
        }
    }
}
