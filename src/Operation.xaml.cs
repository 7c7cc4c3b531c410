/*
 * Main page after login: a pivot with a monthly diary list, a write-today editor and a settings
 * panel. Each diary is a file in isolated storage under "PrivateDiary", named by its yyyy-MM-dd
 * date, with the title on the first line and the body after it. An application setting keyed by
 * that date holds the title, so a month's list is built from settings alone and a body is read
 * only when its entry is opened. The static diaries collection and selectedIndex hand the chosen
 * entry to the show page, which may delete from the same collection.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using System.Resources;
namespace PrivateDiary
{
    public partial class Operation : PhoneApplicationPage
    {
        
        /// <summary>
        /// Static so the show page can read and remove entries; loadDiary clears and refills this
        /// one instance, which stays the list's ItemsSource.
        /// </summary>
        public static ObservableCollection<Diary> diaries = new ObservableCollection<Diary>();
        /// <summary>
        /// Date keys in the same order as diaries, so IndexOf on a date gives that entry's position
        /// in diaries.
        /// </summary>
        private List<string> diaryDates = new List<string>();
        public static int selectedIndex=0;
        public static string type;
        /// <summary>
        /// Four-digit year and two-digit month text of the month being listed; empty until
        /// MyPivot_Loaded fills them, then changed by the month buttons.
        /// </summary>
        private string currentMonth = "";
        private string currentYear = "";

        public Operation()
        {
            InitializeComponent();
            BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(Operation_BackKeyPress);
        }

        private void Operation_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
                // Cancelling the prompt keeps the page. Confirming lets Back leave it, and since
                // the login page is taken off the back stack, this leaves the app.
                if (MessageBox.Show("确定要退出吗？", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    e.Cancel = true;
        }
        private void toggleSwitch1_Checked(object sender, RoutedEventArgs e)
        {
            IsolatedStorageSettings.ApplicationSettings["autoLogin"] = "yes";
        }

        private void toggleSwitch1_Unchecked(object sender, RoutedEventArgs e)
        {
            IsolatedStorageSettings.ApplicationSettings["autoLogin"] = "no";
        }



        private void diaryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            /* 选择的日记被修改了 */

            if (diaryList.SelectedIndex == -1)
            {
                // Resetting SelectedIndex to -1 below raises this event again; returning here
                // ignores that deselection.
                return;
            }
            selectedIndex = this.diaryList.SelectedIndex;
            // An entry's Time doubles as its file name.
            string path = diaries[selectedIndex].Time;
            IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
            if (iso.FileExists("PrivateDiary\\" + path))
            {
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream("PrivateDiary\\" + path, FileMode.Open, iso))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // Skips the title line; the rest of the file is the body, which fills the
                        // entry's Content for the show page.
                        reader.ReadLine();
                        diaries[selectedIndex].Content = reader.ReadToEnd();
                        diaryList.SelectedIndex = -1;
                        this.NavigationService.Navigate(new Uri("/show.xaml", UriKind.Relative));
                    }
                }
            }
            else
            {
                MessageBox.Show("该日记丢失");
            }
            
        }

        /// <summary>
        /// Acts on MyPivot.SelectedIndex: 0 is the diary list, 1 the editor, 2 settings.
        /// </summary>
        private void Pivot_UnloadingPivotItem(object sender, PivotItemEventArgs e)
        {
            /* pivot 的某一项被加载时 */

            if (MyPivot.SelectedIndex != 0)
            {
                navigatePanel.Visibility = Visibility.Collapsed;
            }
            if (MyPivot.SelectedIndex == 2)
            {
                //当前进入的是设置页面，则检测设置选项中开机自动加载项是否需要被选中
                if (IsolatedStorageSettings.ApplicationSettings.Contains("autoLogin"))
                {
                    string auto = IsolatedStorageSettings.ApplicationSettings["autoLogin"].ToString();
                    if (auto.Equals("yes"))
                    {
                        // Setting IsChecked raises the switch's Checked or Unchecked handler,
                        // which writes back the same value. With no autoLogin key the switch keeps
                        // its current state.
                        autoLoginSwitch.IsChecked = true;
                    }
                    else
                    {
                        autoLoginSwitch.IsChecked = false;
                    }
                }

            }
            if (MyPivot.SelectedIndex == 1)
            {
               //当前进入写日记的页面，则检查是否有今天的日记，有则填充进去
                string dateStr = DateTime.Now.ToString("yyyy-MM-dd");
                IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
                // If today's file exists, its title and body are loaded so that saving overwrites
                // it; otherwise the fields start empty.
                if (iso.FileExists("PrivateDiary\\" + dateStr))
                {
                    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream("PrivateDiary\\" + dateStr, FileMode.Open, iso))
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string title = reader.ReadLine();
                            string content = reader.ReadToEnd();
                            titleTextBox1.Text = title;
                            contentTextBox2.Text = content;
                        }
                    }
                }
                else
                {
                    titleTextBox1.Text = "";
                    contentTextBox2.Text = "";
                }
            }
        }



        private void MyPivot_UnloadedPivotItem(object sender, PivotItemEventArgs e)
        {
            
            /* pivot 的某一项被卸载时 */

            if (MyPivot.SelectedIndex == 0)
            {
                navigatePanel.Visibility = Visibility.Visible;
                // The empty-list notice is only hidden here; loadDiary is what shows it.
                if (diaries.Count > 0)
                {
                    noDiaryInfo.Visibility = Visibility.Collapsed;
                }
            }
        
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            //此处存储的时间一定是今天的，因为当没有今天的日记时，会新建
            //但是如果跨天的话，有可能会有问题，因为是先获取按钮点击瞬间的日期
            string dateStr = DateTime.Now.ToString("yyyy-MM-dd");
            string title = titleTextBox1.Text;
            string content = contentTextBox2.Text;

            //判断是否合法
            if (title.Equals(""))
            {
                // Title and body must both be non-empty; either check stops the save before
                // anything is written.
                MessageBox.Show("请输入标题", "提示", MessageBoxButton.OK);
                return;
            }
            if (content.Equals(""))
            {
                MessageBox.Show("请输入内容", "提示", MessageBoxButton.OK);
                return;
            }
            //写文件
            IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
            if (!iso.DirectoryExists("PrivateDiary"))
            {
                iso.CreateDirectory("PrivateDiary");
            }
            // FileMode.Create replaces an existing file, so saving twice on one day keeps only the
            // latest text.
            using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream("PrivateDiary\\" + dateStr, FileMode.Create, iso))
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.WriteLine(title);
                    writer.Write(content);
                }
            }
            //设置索引
            IsolatedStorageSettings.ApplicationSettings[dateStr] = title;
            // The date key holds the title as the list index; Save writes the settings to storage
            // immediately.
            IsolatedStorageSettings.ApplicationSettings.Save();

            //增加到diaries中
            if (diaryDates.Contains(dateStr))
            {
                // When today is already listed, only its title is updated in place, and the Diary
                // raises PropertyChanged so the list refreshes.
                diaries[diaryDates.IndexOf(dateStr)].Title = title;
            }
            else if (dateStr.StartsWith(currentYear + "-" + currentMonth + "-")) {
                
                // Added only when the listed month is today's month. It goes at the end of the
                // list, with its body already in Content.
                diaries.Add(new Diary(title,dateStr,content));
                diaryDates.Add(dateStr);

            }
            saveOKTextBlock.Visibility = System.Windows.Visibility.Visible;

        }

        /// <summary>
        /// Builds a month's list from settings alone. Each day from 31 down to 1 becomes a
        /// year-month-day key, so entries come out newest first. Days the month lacks, such as day
        /// 31 in a 30-day month, simply have no key. Content stays null until an entry is opened.
        /// </summary>
        private void loadDiary(string year, string month)
        {
            diaryDates.Clear();
            diaries.Clear();
            for (int i = 31; i > 0; i--)
            {
                 
                string day;
                // Pads single-digit days to two digits to match the yyyy-MM-dd keys: day 7 gives
                // "07", and day 12 stays "12".
                if (i < 10)
                {
                    day = "0" + i.ToString();
                }
                else 
                {
                    day = i.ToString();
                }
                Diary d;
                string index = year + "-" + month + "-" + day;

                if (!diaryDates.Contains(index) && IsolatedStorageSettings.ApplicationSettings.Contains(index))
                {
                    d = new Diary(IsolatedStorageSettings.ApplicationSettings[index].ToString(), index,null);
                    diaries.Add(d);
                    diaryDates.Add(index);


                }
            }
       
            if (diaries.Count == 0) {
                noDiaryInfo.Visibility = System.Windows.Visibility.Visible;
            }else{
                noDiaryInfo.Visibility = System.Windows.Visibility.Collapsed;
            }

            timeTextBlock.Text = year + "年" + month + "月";
            diaryList.ItemsSource = diaries;
        }

        private void MyPivot_Loaded(object sender, RoutedEventArgs e)
        {
            // Only empty fields are filled, so a month chosen with the arrow buttons is kept when
            // the pivot loads again on this page instance.
            if (currentYear.Equals(""))
            {
                currentYear = DateTime.Now.Year.ToString();
            }
            if (currentMonth.Equals(""))
            {
                // Month 3 gives "03" and month 11 gives "11", matching the padding in the keys.
                currentMonth = DateTime.Now.Month < 10 ? "0"+DateTime.Now.Month.ToString() : DateTime.Now.Month.ToString();
            }

            loadDiary(currentYear, currentMonth);
        }

        /// <summary>
        /// 1 while the password form is hidden, 0 while it is shown; each click of changePsd_Click
        /// flips it.
        /// </summary>
        private int showPanel = 1;
        private void changePsd_Click(object sender, RoutedEventArgs e)
        {
            if (showPanel == 1)
            {
                changePsd.Visibility = Visibility.Collapsed;
                changePsd2.Visibility = Visibility.Visible;
                changePsdGrid.Visibility = Visibility.Visible;
                saveOKInfo.Visibility = Visibility.Collapsed;
                showPanel = 0;
            }
            else if (showPanel == 0)
            {
                changePsd2.Visibility = Visibility.Collapsed;
                changePsd.Visibility = Visibility.Visible;
                changePsdGrid.Visibility = Visibility.Collapsed;
                showPanel = 1;
            }
           
        }


        private void savePSD_Click(object sender, RoutedEventArgs e)
        {
            string psd = newPSD.Password;
            // Stored under the key the login page checks.
            IsolatedStorageSettings.ApplicationSettings["PrivateDiaryPassword"] = psd;
            saveOKInfo.Visibility = Visibility.Visible;
        }

        private void contentTextBox2_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.saveOKTextBlock.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void liulan_Loaded(object sender, RoutedEventArgs e)
        {
            this.navigatePanel.Visibility = System.Windows.Visibility.Visible;
        }

        private void previous_Click(object sender, RoutedEventArgs e)
        {
            // The month stays two-digit text: 1 wraps to "12" of the previous year, 2 to 10 become
            // "01" to "09", and 11 or 12 become "10" or "11".
            int month = int.Parse(currentMonth);
            if (month == 1)
            {
                currentMonth = "12";
                currentYear = (int.Parse(currentYear) - 1).ToString();
            }
            else if (month <= 10)
            {
                currentMonth = "0" + (month - 1).ToString();
            }
            else 
            {
                currentMonth = (month - 1).ToString();
            }

            loadDiary(currentYear, currentMonth);
            
        }

        private void next_Click(object sender, RoutedEventArgs e)
        {
            // Month 12 wraps to "01" of the next year, 1 to 8 become "02" to "09", and 9 to 11
            // become "10" to "12".
            int month = int.Parse(currentMonth);
            if (month == 12)
            {
                currentMonth = "01";
                currentYear = (int.Parse(currentYear) + 1).ToString();
            }
            else if (month <= 8)
            {
                currentMonth = "0" + (month + 1).ToString();
            }
            else
            {
                currentMonth = (month + 1).ToString();
            }
            loadDiary(currentYear, currentMonth);

        }
    }
}
