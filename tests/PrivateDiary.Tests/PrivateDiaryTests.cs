/*
 * Plays PrivateDiary end to end through the PhoneHost phone: each test wipes the isolated store,
 * sends console output into `messages`, starts a phone with its queued message-box answers and
 * feeds it commands. Checks read the text screen, the type of the frame's current page, the back
 * stack, and the diary files and settings left in the store. Data carries from one start to the
 * next only through the store: a new Phone drops the cached settings, and they reach the settings
 * file only when the app closes (a "back" on the last page answered OK).
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using PhoneHost;
using Xunit;

namespace PrivateDiary.Tests
{
    // Each test plays a user on the phone, from an empty isolated store; message boxes print to `messages`.
    public class PrivateDiaryTests
    {
        /// <summary>
        /// Same yyyy-MM-dd form the tests use for diary file names under PrivateDiary\ and for
        /// settings keys.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");
        readonly StringWriter messages = new StringWriter();

        public PrivateDiaryTests()
        {
            // xUnit builds a new instance for each test, so this constructor empties the store
            // before every test.
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
            // The MessageBox stub and unknown-command warnings both write to the console, so every
            // message shown during a test collects in `messages`.
            Console.SetOut(messages);
        }

        // A new start of the phone; answers are the lines that OK/cancel message boxes read.
        static Phone Start(string answers = "", params string[] commands)
        {
            // Each OK/Cancel box reads one line from here. Once the lines run out ReadLine gives
            // null, which is not "cancel" and so counts as OK: with Start("") every confirmation
            // is accepted.
            Console.SetIn(new StringReader(answers));
            // The constructor resets the settings cache, launches the app and navigates to
            // MainPage, so this is a fresh start on whatever the store holds.
            var phone = new Phone();
            Do(phone, commands);
            return phone;
        }

        static void Do(Phone phone, params string[] commands)
        {
            foreach (string command in commands)
            {
                phone.Do(command);
            }
        }

        /// <summary>
        /// Lays a diary out as the app reads it: the title on the first line, then the content,
        /// with the date mapped to the title in the settings. The settings entry is only in memory,
        /// so callers run this after Start; done before, the next Phone would reset the cache and
        /// lose it.
        /// </summary>
        static void WriteDiary(string date, string title, string content)
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            store.CreateDirectory("PrivateDiary");
            using (var writer = new StreamWriter(store.CreateFile("PrivateDiary\\" + date)))
            {
                writer.WriteLine(title);
                writer.Write(content);
            }
            IsolatedStorageSettings.ApplicationSettings[date] = title;
        }

        static string[] ListOf(Phone phone)
        {
            // Each ListBox row prints as "diaryList: " followed by its bound values in template
            // order, here title then date, in the order of ItemsSource.
            return phone.Screen().Split('\n').Where(line => line.StartsWith("diaryList: ")).ToArray();
        }

        [Fact]
        public void Start_ShowsTheLoginPage()
        {
            string screen = Start().Screen();
            Assert.Contains("ApplicationTitle: 私人日记", screen);
            Assert.Contains("PageTitle: 登录", screen);
            Assert.Contains("textBlock1: 请输入密码", screen);
        }

        [Fact]
        public void LogIn_WithNoPassword_SaysSoAndLeavesNoWayBackToLogin()
        {
            // An empty store has no password, so the login goes through with a message; the empty
            // back stack means Back leaves the app instead of returning to the login page.
            Phone phone = Start("", "tap login_Button");
            Assert.Contains("您还没有设置密码，请在设置选项中进行设置", messages.ToString());
            Assert.IsType<Operation>(phone.App.RootFrame.Content);
            Assert.Empty(phone.App.RootFrame.BackStack);
        }

        [Fact]
        public void AutoLogin_TickedStartsOnTheDiary_UntickedInSettingsStops()
        {
            // The "ok" answers the exit box raised by "back", which closes the phone and so saves
            // the ticked auto-login setting for the next start.
            Start("ok", "tap checkBox1", "tap login_Button", "back");
            Phone phone = Start("ok", "select MyPivot 2");
            Assert.IsType<Operation>(phone.App.RootFrame.Content);
            Assert.Contains("autoLoginSwitch: 自动登录 (on)", phone.Screen());
            Do(phone, "tap autoLoginSwitch", "back");
            Assert.IsType<MainPage>(Start().App.RootFrame.Content);
        }

        [Fact]
        public void Browse_ListsTheMonthNewestFirst_AndMovesByMonth()
        {
            DateTime now = DateTime.Now;
            Phone phone = Start();
            // Diaries are written after Start so they land in the settings instance the running
            // app uses.
            WriteDiary(now.ToString("yyyy-MM-01"), "first", "a");
            WriteDiary(now.ToString("yyyy-MM-03"), "third", "c");
            WriteDiary(now.AddMonths(-1).ToString("yyyy-MM-15"), "earlier", "b");
            Do(phone, "tap login_Button");
            // Only the current month shows, newest first: the 3rd comes before the 1st and last
            // month's 15th is left out.
            Assert.Equal(new[] { "diaryList: third " + now.ToString("yyyy-MM-03"), "diaryList: first " + now.ToString("yyyy-MM-01") }, ListOf(phone));
            Assert.Contains("timeTextBlock: " + now.ToString("yyyy年MM月"), phone.Screen());
            Do(phone, "tap previous");
            Assert.Equal(new[] { "diaryList: earlier " + now.AddMonths(-1).ToString("yyyy-MM-15") }, ListOf(phone));
            // From last month, two taps of next go to the month after the current one, which has
            // no diary.
            Do(phone, "tap next", "tap next");
            Assert.Contains("timeTextBlock: " + now.AddMonths(1).ToString("yyyy年MM月"), phone.Screen());
            Assert.Contains("noDiaryInfo: 本月没有日记", phone.Screen());
        }

        [Fact]
        public void Browse_CrossesTheYearEndBothWays()
        {
            Phone phone = Start("", "tap login_Button");
            int year = DateTime.Now.Year;
            // Starting at the current month this takes at most eleven taps; a December start needs
            // none.
            while (!phone.Screen().Contains("timeTextBlock: " + year + "年12月"))
            {
                phone.Do("tap next");
            }
            Do(phone, "tap next");
            Assert.Contains("timeTextBlock: " + (year + 1) + "年01月", phone.Screen());
            Do(phone, "tap previous");
            Assert.Contains("timeTextBlock: " + year + "年12月", phone.Screen());
        }

        [Fact]
        public void Write_SavesTodaysDiary_UpdatesTheList_AndFillsItInAgain()
        {
            // Pivot item 1 is the writing page and button3 saves; the file then holds the title
            // line and the content joined by "\n".
            Phone phone = Start("", "tap login_Button", "select MyPivot 1", "type titleTextBox1 Hello", "type contentTextBox2 my day", "tap button3");
            Assert.Contains("saveOKTextBlock: 保存成功", phone.Screen());
            using (var reader = new StreamReader(IsolatedStorageFile.GetUserStoreForApplication().OpenFile("PrivateDiary\\" + Today, FileMode.Open)))
            {
                Assert.Equal("Hello\nmy day", reader.ReadToEnd());
            }
            Assert.Equal("Hello", IsolatedStorageSettings.ApplicationSettings[Today]);
            // Leaving and returning to the writing item refills the boxes from today's saved
            // diary.
            Do(phone, "select MyPivot 0", "select MyPivot 1");
            Assert.Contains("titleTextBox1: Hello", phone.Screen());
            // Typing after a save clears the saved notice, and the renamed title reaches the list
            // on the browse item.
            Do(phone, "type titleTextBox1 Again", "tap button3", "type contentTextBox2 more");
            Assert.DoesNotContain("保存成功", phone.Screen());
            Do(phone, "select MyPivot 0");
            Assert.Equal(new[] { "diaryList: Again " + Today }, ListOf(phone));
        }

        [Fact]
        public void Write_WithEmptyTitleOrContent_SaysSoAndSavesNothing()
        {
            // The first save has no title and the second no content, so each reports its own
            // message and neither writes a file or a settings entry.
            Start("", "tap login_Button", "select MyPivot 1", "tap button3", "type titleTextBox1 Hello", "tap button3");
            Assert.Contains("请输入标题", messages.ToString());
            Assert.Contains("请输入内容", messages.ToString());
            Assert.False(IsolatedStorageFile.GetUserStoreForApplication().FileExists("PrivateDiary\\" + Today));
            Assert.False(IsolatedStorageSettings.ApplicationSettings.Contains(Today));
        }

        [Fact]
        public void Read_ShowsTheDiaryFromItsFile()
        {
            Phone phone = Start();
            WriteDiary(Today, "Hello", "my day");
            Do(phone, "tap login_Button", "select diaryList 0");
            string screen = phone.Screen();
            Assert.Contains("title: Hello", screen);
            Assert.Contains("time: " + Today, screen);
            Assert.Contains("content: my day", screen);
        }

        [Fact]
        public void Read_WhenTheFileIsGone_SaysItIsLost()
        {
            Phone phone = Start();
            // A settings entry without its file is what the app reports as lost; it stays on the
            // Operation page.
            IsolatedStorageSettings.ApplicationSettings[Today] = "Hello";
            Do(phone, "tap login_Button", "select diaryList 0");
            Assert.Contains("该日记丢失", messages.ToString());
            Assert.IsType<Operation>(phone.App.RootFrame.Content);
        }

        [Fact]
        public void Delete_AnsweredOK_RemovesTheDiaryAndGoesBack()
        {
            // The "ok" answers the delete confirmation.
            Phone phone = Start("ok");
            WriteDiary(Today, "Hello", "my day");
            Do(phone, "tap login_Button", "select diaryList 0", "tap deleteButton");
            Assert.Contains("已删除", messages.ToString());
            Assert.IsType<Operation>(phone.App.RootFrame.Content);
            Assert.Empty(ListOf(phone));
            Assert.False(IsolatedStorageFile.GetUserStoreForApplication().FileExists("PrivateDiary\\" + Today));
            Assert.False(IsolatedStorageSettings.ApplicationSettings.Contains(Today));
        }

        [Fact]
        public void Delete_AnsweredCancel_KeepsTheDiary()
        {
            // "cancel" answers the delete confirmation, so the reading page (show) stays with file
            // and entry intact.
            Phone phone = Start("cancel");
            WriteDiary(Today, "Hello", "my day");
            Do(phone, "tap login_Button", "select diaryList 0", "tap deleteButton");
            Assert.Contains("确定要删除吗？", messages.ToString());
            Assert.IsType<show>(phone.App.RootFrame.Content);
            Assert.True(IsolatedStorageFile.GetUserStoreForApplication().FileExists("PrivateDiary\\" + Today));
            Assert.True(IsolatedStorageSettings.ApplicationSettings.Contains(Today));
        }

        [Fact]
        public void Settings_ChangesThePassword_WhichTheNextLoginTakes()
        {
            Phone phone = Start("ok", "tap login_Button", "select MyPivot 2", "tap changePsd");
            Assert.Contains("autoLoginSwitch: 自动登录 (off)", phone.Screen());
            Assert.Contains("newPSD: ", phone.Screen());
            // changePsd shows the new-password box and changePsd2 hides it again.
            Do(phone, "tap changePsd2");
            Assert.DoesNotContain("newPSD: ", phone.Screen());
            Do(phone, "tap changePsd", "type newPSD secret", "tap savePSD");
            Assert.Contains("saveOKInfo: 保存成功", phone.Screen());
            Do(phone, "back");
            // This start has no answers, so nothing stops the wrong password from being checked
            // against the saved one.
            phone = Start("", "type passwordBox1 wrong", "tap login_Button");
            Assert.Contains("errorInfo: 密码不正确", phone.Screen());
            // An empty password shows as zero stars, so the box's line ends right after its name:
            // the failed login cleared it.
            Assert.Contains("passwordBox1: \n", phone.Screen());
            Do(phone, "type passwordBox1 secret", "tap login_Button");
            Assert.IsType<Operation>(phone.App.RootFrame.Content);
        }

        [Fact]
        public void Leave_AsksFirst_CancelStays_OKCloses()
        {
            Phone phone = Start("cancel\nok", "tap login_Button", "back");
            Assert.Contains("确定要退出吗？", messages.ToString());
            Assert.False(phone.Closed);
            Do(phone, "back");
            Assert.True(phone.Closed);
        }
    }
}
