/*
 * Entry page that resets shared game state and links to the picture page and the high score page.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace SpotTheDifference
{
    public partial class MainPage : PhoneApplicationPage
    {
        PhoneApplicationService appSer = PhoneApplicationService.Current;
        public MainPage()
        {
            // Each time this page is built it sets "pageCounter" to 0 and marks the four entries
            // "isLoaded0" to "isLoaded3" as false in the shared State, so these values start over.
            this.appSer.State["pageCounter"] = 0;
            InitializeComponent();

            for (int i = 0; i < 4; i++)
            {
                string isLoaded = "isLoaded" + i;
                this.appSer.State[isLoaded] = false;
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/PicturePage.xaml", UriKind.Relative));
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/HighScore.xaml", UriKind.Relative));
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            throw new Exception();
        }
    }
}
