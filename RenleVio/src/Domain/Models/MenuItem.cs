/*
 * Holds a menu entry's name and link read from the "name" and "link" JSON keys. PropertyChanged is
 * raised only when a setter's ordinal, case-sensitive comparison finds the new string different
 * from the stored one.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace RenleVio.Domain.Models
{
    public class MenuItem : INotifyPropertyChanged
    {
        private string _name;
        private string _link;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("name")]
        public string Name { get { return _name; } set { if(string.Equals(_name, value, StringComparison.Ordinal)) return; _name = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name))); } }

        [JsonProperty("link")]
        public string Link { get { return _link; } set { if(string.Equals(_link, value, StringComparison.Ordinal)) return; _link = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Link))); } }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The local copy keeps the null check and the call on the same delegate.
            var handler = PropertyChanged;
            if(handler != null)
            {
                handler(this, eventArgs);
            }
        }
    }
}
