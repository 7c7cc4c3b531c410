/*
 * A diary entry of title, date text and body that raises PropertyChanged whenever one of these is
 * set, so bound list items refresh when a page edits them. The date text also serves as the
 * entry's storage file name and settings key.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
namespace PrivateDiary
{
    public class Diary:INotifyPropertyChanged
    {
        private string title;
        private string time;
        private string content;

        public string Title {
           
            get  {
                return this.title;
            }
            set
            {
                this.title = value;
                NotifyPropertyChanged("Title");
            }
            
        }
        public string Time {
           
            get  {
                return this.time;
            }
            set
            {
                this.time = value;
                NotifyPropertyChanged("Time");
            }

        }
        public string Content {
           
            get  {
                return this.content;
            }
            set
            {
                this.content = value;
                NotifyPropertyChanged("Content");
            }
        }

        /// <summary>
        /// Content may be null, as for list entries that only carry a title until the body is read
        /// from its file. Setting through the properties raises no events here because no handler
        /// is attached yet.
        /// </summary>
        public Diary(string title, string time,string content)
        {
            this.Content = content;
            this.Title = title;
            this.Time = time;
        }


       public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
