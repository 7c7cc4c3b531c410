/*
 * Shows the diary entry picked on the Operation page, read from the static Operation.diaries at
 * Operation.selectedIndex, and can delete it. Deleting removes the date-named file and its
 * settings key. It then drops the entry from the shared collection, so the list updates before the
 * page goes back.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Controls;

namespace PrivateDiary
{
    public partial class show : PhoneApplicationPage
    {
        public show()
        {
            InitializeComponent();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            // Content was filled from the file just before navigation here; Title and Time come
            // from the month list.
            this.title.Text = Operation.diaries[Operation.selectedIndex].Title;
            this.content.Text = Operation.diaries[Operation.selectedIndex].Content;
            this.time.Text = Operation.diaries[Operation.selectedIndex].Time;

        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("确定要删除吗？", "警告", MessageBoxButton.OKCancel);
            if(result == MessageBoxResult.OK){
                string path = Operation.diaries[Operation.selectedIndex].Time;
                using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (iso.DirectoryExists("PrivateDiary"))
                    {
                        // When the folder is absent, nothing is removed from storage, but the
                        // entry is still dropped from the list below.
                        iso.DeleteFile("PrivateDiary\\" + path);
                        IsolatedStorageSettings.ApplicationSettings.Remove(path);
                        IsolatedStorageSettings.ApplicationSettings.Save();
                    }
                }
                
                Operation.diaries.RemoveAt(Operation.selectedIndex);
                MessageBox.Show("已删除");
                this.NavigationService.GoBack();
            }
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.GoBack();
        }
    }

    
}
