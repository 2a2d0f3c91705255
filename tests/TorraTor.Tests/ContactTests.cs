/*
 * Checks the branch contact page. Each branch's frame and phone rows must be laid out in the grid
 * by phone type. The map, call and SMS buttons must hand the right request to the device, as
 * recorded in Requests.Made.
 */
using System.Linq;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TorraTor.Tests
{
    public class ContactTests : AppTest
    {
        /// <summary>
        /// Raises the button's Clicked event through IButtonController, so a button found by
        /// walking the page, not by name, can be pressed.
        /// </summary>
        static void Press(Button button) => Ui(() => ((IButtonController)button).SendClicked());

        [Fact]
        public void EachBranchShowsItsAddressLocationAndPhonesByType()
        {
            SignIn();
            OpenMenu("آدرس و تلفن شعبات");
            var page = WaitForPage<ContactPage>();
            var grid = Find<Grid>("grdContacts");

            // Each branch is a Frame whose labels hold the branch name, then its address.
            var branches = Ui(() => grid.Children.OfType<Frame>().Select(f => Descendants(f).OfType<Label>().Select(l => l.Text).ToArray()).ToList());
            Assert.Equal(new[] { "شعبه مرکزی", "تهران، خیابان انقلاب، پلاک 12" }, branches[0]);
            // Under the first branch (row 0) a row per phone: its title in column 1, its text in column 2,
            // and a call (type 1) or SMS (type 4) button in column 3; type 3's text takes columns 2 and 3.
            string At(int row, int column) => Ui(() => grid.Children.Where(c => Grid.GetRow(c) == row && Grid.GetColumn(c) == column)
                .Select(c => c is Button b ? b.Text : ((Label)c).Text).SingleOrDefault());
            Assert.Equal(new[] { "تلفن", "021-88001122", "تماس" }, new[] { At(1, 1), At(1, 2), At(1, 3) });
            Assert.Equal(new[] { "فکس", "021-88001123", null }, new[] { At(2, 1), At(2, 2), At(2, 3) });
            Assert.Equal(new[] { "ساعات کاری", "شنبه تا پنجشنبه 8 تا 20", null }, new[] { At(3, 1), At(3, 2), At(3, 3) });
            // The working-hours text, type 3, spans two columns because no button sits beside it.
            Assert.Equal(2, Ui(() => Grid.GetColumnSpan(grid.Children.Single(c => Grid.GetRow(c) == 3 && Grid.GetColumn(c) == 2))));
            Assert.Equal(new[] { "پیامک", "3000-1234", "پیامک" }, new[] { At(4, 1), At(4, 2), At(4, 3) });

            var buttons = Ui(() => Descendants(page).OfType<Button>().ToList());
            // The first button of each kind belongs to the first branch. The recorded requests
            // show dashes stripped from the numbers, 021-88001122 becoming 02188001122 and
            // 3000-1234 becoming 30001234. The SMS request ends with a space after the number.
            Press(buttons.First(b => b.Text == "مکان یابی"));
            Press(buttons.First(b => b.Text == "تماس"));
            Press(buttons.First(b => b.Text == "پیامک"));
            WaitFor(() => Requests.Made.Count == 3, "the map, the call and the SMS");
            Assert.Equal(new[] { "Map 35.7009,51.4014 Evvomex Language Institute", "PhoneDialer 02188001122", "Sms 30001234 " }, Requests.Made);
        }

        [Fact]
        public void APhoneWithoutANumberCantBeCalled()
        {
            SignIn();
            OpenMenu("آدرس و تلفن شعبات");
            var page = WaitForPage<ContactPage>();

            // The second branch's phone has no number yet.
            Press(Ui(() => Descendants(page).OfType<Button>().Last(b => b.Text == "تماس")));
            // A number that can't be dialled raises an alert, and no request reaches the device.
            WaitFor(() => Alerted("شماره صحیح نمیباشد"), "the call alert");
            Assert.Empty(Requests.Made);
        }
    }
}
