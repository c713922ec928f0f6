/*
 * Holds one city record deserialized from JSON by Newtonsoft.Json, with each property mapped to
 * its key through JsonProperty. Every setter compares the incoming value with its backing field
 * and returns early when they are equal. Otherwise it stores the value and raises PropertyChanged
 * with the property's name, so bound UI refreshes only on real changes. IsSelected is the only
 * property without a JsonProperty attribute.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace RenleVio.Domain.Models
{
    public class City : INotifyPropertyChanged
    {
        private int _id;
        private string _name;
        private string _domain;
        private string _radiolist;
        private string _geocoder;
        /// <summary>
        /// The center point and the four edges below are plain doubles, and no setter checks them
        /// against each other, so Left may exceed Right or Bottom exceed Top.
        /// </summary>
        private double _centerLatitude;
        private double _centerLongitude;
        private double _right;
        private double _top;
        private double _left;
        private double _bottom;
        private string _phone;
        private string _phonecode;
        private string _sample1;
        private string _sample2;
        private bool _enableNearCity;
        private string _nearCityOption;
        private bool _enableDelivery;
        private string _deliveryLink;
        private bool _isSelected;

        /// <summary>
        /// Raised synchronously on the setting thread after the field is updated, so a handler that
        /// reads the property already sees the new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("id")]
        public int Id { get { return _id; } set { if(_id == value) return; _id = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id))); } }

        [JsonProperty("name")]
        public string Name { get { return _name; } set { if(string.Equals(_name, value, StringComparison.Ordinal)) return; _name = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name))); } }
        
        [JsonProperty("domain")]
        public string Domain { get { return _domain; } set { if(string.Equals(_domain, value, StringComparison.Ordinal)) return; _domain = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Domain))); } }
        
        [JsonProperty("radiolist")]
        public string Radiolist { get { return _radiolist; } set { if(string.Equals(_radiolist, value, StringComparison.Ordinal)) return; _radiolist = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Radiolist))); } }
        
        [JsonProperty("geocoder")]
        public string Geocoder { get { return _geocoder; } set { if(string.Equals(_geocoder, value, StringComparison.Ordinal)) return; _geocoder = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Geocoder))); } }
        
        [JsonProperty("center_lat")]
        public double CenterLatitude { get { return _centerLatitude; } set { if(_centerLatitude == value) return; _centerLatitude = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CenterLatitude))); } }
        
        [JsonProperty("center_lng")]
        public double CenterLongitude { get { return _centerLongitude; } set { if(_centerLongitude == value) return; _centerLongitude = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CenterLongitude))); } }
        
        [JsonProperty("right")]
        public double Right { get { return _right; } set { if(_right == value) return; _right = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Right))); } }
        
        [JsonProperty("top")]
        public double Top { get { return _top; } set { if(_top == value) return; _top = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Top))); } }
        
        [JsonProperty("left")]
        public double Left { get { return _left; } set { if(_left == value) return; _left = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Left))); } }
        
        [JsonProperty("bottom")]
        public double Bottom { get { return _bottom; } set { if(_bottom == value) return; _bottom = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Bottom))); } }
        
        [JsonProperty("phone")]
        public string Phone { get { return _phone; } set { if(string.Equals(_phone, value, StringComparison.Ordinal)) return; _phone = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Phone))); } }
        
        [JsonProperty("phonecode")]
        public string Phonecode { get { return _phonecode; } set { if(string.Equals(_phonecode, value, StringComparison.Ordinal)) return; _phonecode = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Phonecode))); } }
        
        [JsonProperty("sample1")]
        public string Sample1 { get { return _sample1; } set { if(string.Equals(_sample1, value, StringComparison.Ordinal)) return; _sample1 = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Sample1))); } }
        
        [JsonProperty("sample2")]
        public string Sample2 { get { return _sample2; } set { if(string.Equals(_sample2, value, StringComparison.Ordinal)) return; _sample2 = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Sample2))); } }
        
        [JsonProperty("enablenearcity")]
        public bool EnableNearCity { get { return _enableNearCity; } set { if(_enableNearCity == value) return; _enableNearCity = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableNearCity))); } }
        
        [JsonProperty("nearcityoption")]
        public string NearCityOption { get { return _nearCityOption; } set { if(string.Equals(_nearCityOption, value, StringComparison.Ordinal)) return; _nearCityOption = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(NearCityOption))); } }
        
        [JsonProperty("enabledelivery")]
        public bool EnableDelivery { get { return _enableDelivery; } set { if(_enableDelivery == value) return; _enableDelivery = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableDelivery))); } }
        
        [JsonProperty("deliverylink")]
        public string DeliveryLink { get { return _deliveryLink; } set { if(string.Equals(_deliveryLink, value, StringComparison.Ordinal)) return; _deliveryLink = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(DeliveryLink))); } }

        /// <summary>
        /// Without JsonProperty, Newtonsoft.Json's default resolver still includes this public
        /// property under its own name, "IsSelected", when serializing or deserializing.
        /// </summary>
        public bool IsSelected { get { return _isSelected; } set { if (_isSelected == value) return; _isSelected = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSelected))); } }


        /// <summary>
        /// Protected so derived types can raise the event for their own properties; callers pass a
        /// ready-built PropertyChangedEventArgs rather than a name.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }
    }
}
