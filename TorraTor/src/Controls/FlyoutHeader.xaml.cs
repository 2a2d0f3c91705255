using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlyoutHeader : ContentView
    {
        /// <summary>
        /// All content is defined in the XAML. The code-behind only loads it.
        /// </summary>
        public FlyoutHeader()
        {
            InitializeComponent();

        }
    }
}
