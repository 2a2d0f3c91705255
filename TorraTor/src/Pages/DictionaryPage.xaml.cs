/*
 * Shows a web view that loads an English-to-Persian translation page as soon as the page is
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DictionaryPage : ContentPage
    {
        public DictionaryPage()
        {
            InitializeComponent();
            WViewer.Source = "https://translate.google.com/#view=home&op=translate&sl=en&tl=fa";
        }
    }
}
