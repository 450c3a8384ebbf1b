/*
 * Page shown when start-up fails: it displays the given message, and its confirm button exits the
 * whole application.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.WIC.DeskMan.Common.Extensions;

namespace DeskMan
{
    public sealed partial class ExitDialog :
        Page
    {
        public ExitDialog(string messgae)
        {
            InitializeComponent();
            information.Text = messgae;
        }

        private void confirmButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Exit();
        }
    }
}
