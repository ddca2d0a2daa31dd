/*
 * Represents one news item with a link and text that can be XML-serialised, while the selection
 * flag and its highlight brush are left out of serialisation. Setting Selected raises
 * PropertyChanged for SelectedColor, so a bound background repaints.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Xml.Serialization;

namespace 脑筋急转弯
{
    public class NewInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }            
        }

        public NewInfo()
        {
        }

        /// <summary>
        /// Copies only Link and Content, so the copy starts unselected.
        /// </summary>
        public NewInfo(NewInfo source)
        {
            Link = source.Link;
            Content = source.Content;
        }
 
        public string Link { get; set; }
        public string Content { get; set; }

        private bool m_selected = false;
        [XmlIgnore]
        public bool Selected
        {
            get { return m_selected; }
            set 
            { 
                m_selected = value; 
                // Only SelectedColor is notified, and the event is raised even when the value does
                // not change.
                Notify("SelectedColor"); 
            }
        }

        [XmlIgnore]
        public SolidColorBrush SelectedColor
        {
            get
            {
                // A new brush is built on every read; an alpha of 0 makes the unselected
                // background fully transparent.
                if (m_selected)
                    return new SolidColorBrush(Color.FromArgb(99, 200, 100, 155));
                else
                    return new SolidColorBrush(Color.FromArgb(0,0,0,0));
            }
        }

    }
}
