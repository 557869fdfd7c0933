/*
 * Shows the score held in the shared PhoneApplicationService state and offers two ways on: back to
 * the picture page with the score kept, or to the main page with the score reset to 0.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.ComponentModel;

namespace SpotTheDifference
{
    public partial class GameComplete : PhoneApplicationPage
    {
        PhoneApplicationService appSer = PhoneApplicationService.Current;
        public GameComplete()
        {
            InitializeComponent();

            //display final score
            string finalScore = this.appSer.State["score"].ToString();
            // ToString works whatever type the score was stored as, but the "score" key must
            // already exist in State.
            textBlock1.Text = finalScore;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //go to picture page
            NavigationService.Navigate(new Uri("/PicturePage.xaml", UriKind.Relative));
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.appSer.State["score"] = 0;
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The back key is cancelled, so it acts like the main-page button instead of returning
        /// through the back stack.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            this.appSer.State["score"] = 0;
            e.Cancel = true;
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
