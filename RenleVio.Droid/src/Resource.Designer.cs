#pragma warning disable 1591

namespace RenleVio.Droid {
    
    
    public partial class Resource {
        
        public partial class Attribute {
            
            // aapt resource value: 0x7f030000
            public const int selectableItemBackground = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int selectableItemBackgroundBorderless = 2130903041;
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public partial class Drawable {
            
            // aapt resource value: 0x7f070000
            public const int app_icon = 2131165184;
            
            // aapt resource value: 0x7f070001
            public const int ButtonBg = 2131165185;
            
            // aapt resource value: 0x7f070002
            public const int CheckedMark = 2131165186;
            
            // aapt resource value: 0x7f070003
            public const int circle_button_bg = 2131165187;
            
            // aapt resource value: 0x7f070004
            public const int home = 2131165188;
            
            // aapt resource value: 0x7f070005
            public const int ic_keyboard_arrow_right_white = 2131165189;
            
            // aapt resource value: 0x7f070006
            public const int locationoff = 2131165190;
            
            // aapt resource value: 0x7f070007
            public const int locationon = 2131165191;
            
            // aapt resource value: 0x7f070008
            public const int LogoGray = 2131165192;
            
            // aapt resource value: 0x7f070009
            public const int NewBg = 2131165193;
            
            // aapt resource value: 0x7f07000a
            public const int newcrossbutton = 2131165194;
            
            // aapt resource value: 0x7f07000b
            public const int refresh = 2131165195;
            
            // aapt resource value: 0x7f07000c
            public const int settingsmenu = 2131165196;
            
            // aapt resource value: 0x7f07000d
            public const int TripSettingsButtonBg = 2131165197;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7f0c0000
            public const int Tabbar = 2131492864;
            
            // aapt resource value: 0x7f0c0001
            public const int Toolbar = 2131492865;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public partial class Mipmap {
            
            // aapt resource value: 0x7f0d0000
            public const int ic_app = 2131558400;
            
            // aapt resource value: 0x7f0d0001
            public const int ic_launcher = 2131558401;
            
            // aapt resource value: 0x7f0d0002
            public const int ic_launcher_round = 2131558402;
            
            static Mipmap() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Mipmap() {
            }
        }
        
        public partial class Raw {
            
            // aapt resource value: 0x7f0f0000
            public const int alarm_schedule_geo = 2131689472;
            
            // aapt resource value: 0x7f0f0001
            public const int alarm_schedule_off = 2131689473;
            
            // aapt resource value: 0x7f0f0002
            public const int alarm_schedule_on = 2131689474;
            
            static Raw() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Raw() {
            }
        }
        
        public partial class String {
            
            // aapt resource value: 0x7f100000
            public const int app_name = 2131755008;
            
            // aapt resource value: 0x7f100001
            public const int back_button_pressed_exit = 2131755009;
            
            // aapt resource value: 0x7f100002
            public const int cancel_notification_channel_id = 2131755010;
            
            // aapt resource value: 0x7f100003
            public const int channelId_alarm = 2131755011;
            
            // aapt resource value: 0x7f100004
            public const int channelId_alarmScheduleActivated = 2131755012;
            
            // aapt resource value: 0x7f100005
            public const int channelId_alarmScheduleDeactivated = 2131755013;
            
            // aapt resource value: 0x7f100006
            public const int channelId_geoPing = 2131755014;
            
            // aapt resource value: 0x7f100007
            public const int channelName_alarm = 2131755015;
            
            // aapt resource value: 0x7f100008
            public const int channelName_alarmScheduleActivated = 2131755016;
            
            // aapt resource value: 0x7f100009
            public const int channelName_alarmScheduleDeactivated = 2131755017;
            
            // aapt resource value: 0x7f10000a
            public const int channelName_geoPing = 2131755018;
            
            // aapt resource value: 0x7f10000b
            public const int default_channel_id = 2131755019;
            
            // aapt resource value: 0x7f10000c
            public const int default_notification_channel_id = 2131755020;
            
            // aapt resource value: 0x7f10000d
            public const int default_notification_channel_name = 2131755021;
            
            // aapt resource value: 0x7f10000e
            public const int default_warning_channel_id = 2131755022;
            
            // aapt resource value: 0x7f10000f
            public const int neworder_notification_channel_id = 2131755023;
            
            // aapt resource value: 0x7f100010
            public const int ready_notification_channel_id = 2131755024;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public partial class Style {
            
            // aapt resource value: 0x7f110000
            public const int MyTheme = 2131820544;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public partial class Styleable {
            
            static Styleable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable() {
            }
        }
        
        public class Xml {
            
            // aapt resource value: 0x7f120000
            public const int file_paths = 2131886080;
            
            // aapt resource value: 0x7f120001
            public const int image_share_filepaths = 2131886081;
            
            // aapt resource value: 0x7f120002
            public const int standalone_badge = 2131886082;
            
            // aapt resource value: 0x7f120003
            public const int standalone_badge_gravity_bottom_end = 2131886083;
            
            // aapt resource value: 0x7f120004
            public const int standalone_badge_gravity_bottom_start = 2131886084;
            
            // aapt resource value: 0x7f120005
            public const int standalone_badge_gravity_top_start = 2131886085;
            
            // aapt resource value: 0x7f120006
            public const int standalone_badge_offset = 2131886086;
            
            // aapt resource value: 0x7f120007
            public const int xamarin_essentials_fileprovider_file_paths = 2131886087;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
