// Stand-in for Syncfusion's SfBadgeView (the registry here serves no Syncfusion.Xamarin.SfBadgeView):
// a ContentView that holds its content, the badge text and the badge settings that the pages set.
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(SfBadgeView), string.Empty);

        /// <summary>
        /// The number shown on the badge; an empty text shows no badge.
        /// </summary>
        public string BadgeText
        {
            get { return (string)GetValue(BadgeTextProperty); }
            set { SetValue(BadgeTextProperty, value); }
        }

        public BadgeSetting BadgeSettings { get; set; }
    }

    public class BadgeSetting
    {
        public BadgeType BadgeType { get; set; }
        public string FontFamily { get; set; }
        public BadgePosition BadgePosition { get; set; }
        public BadgeAnimation BadgeAnimation { get; set; }
    }

    public enum BadgeType { Primary }

    public enum BadgePosition { TopRight, BottomRight }

    public enum BadgeAnimation { None, Scale }
}
