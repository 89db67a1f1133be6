/*
 * A window whose only behaviour beyond loading its XAML is closing itself when its button's click
 * handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace DlgMisc
{
    /// <summary>
    /// Interaction logic for DlgAbout.xaml
    /// </summary>
    public partial class DlgAbout : Window
    {
        public DlgAbout()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
