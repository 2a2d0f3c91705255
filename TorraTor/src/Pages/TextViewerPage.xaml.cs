/*
 * Displays a titled text page, filling the page title, heading label and body label from the three
 * constructor strings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextViewerPage : ContentPage
    {
        public TextViewerPage(string pageTitle, string textTitle, string body)
        {
            // Must run first, since it creates lblTitle and lblBody before they are assigned.
            InitializeComponent();

            Title = pageTitle;
            lblTitle.Text = textTitle;
            lblBody.Text = body;

        }
    }
}
