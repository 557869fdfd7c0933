/*
 * Reads the saved score list from isolated storage settings and writes one line per entry, highest
 * first, into a single text block; with no saved list the text block keeps whatever it already
 * held. Back and the menu button both go to the main page, except that back does nothing once the
 * page has been left for GameComplete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace SpotTheDifference
{
    public partial class HighScore : PhoneApplicationPage
    {
        PhoneApplicationService appSer = PhoneApplicationService.Current;
        public HighScore()
        {
            // Initialize the page
            InitializeComponent();

            //Read scores from storage
            IsolatedStorageSettings config = IsolatedStorageSettings.ApplicationSettings;
            if (config.Contains("scores"))
            {
                //read the scores
                List<Scores> dispScores = (List<Scores>)config["scores"];

                //resort the scores
                dispScores.Sort((Scores p1, Scores p2) => ParseScore(p1.Score).CompareTo(ParseScore(p2.Score)));
                // The sort is ascending, so reversing gives highest first: scores "120", "45",
                // "300" end as 300, 120, 45.
                dispScores.Reverse();

                //reset text
                textBlock1.Text = string.Empty;

                //display the scores
                foreach (Scores a in dispScores)
                {
                    textBlock1.Text += a.Name + "      " + a.Score + "\n";
                }
            }
        }

        private static int ParseScore(string score)
        {
            int value;
            // Text that is not a whole number leaves value at 0, so such an entry sorts with zero
            // scores instead of throwing.
            int.TryParse(score, out value);
            return value;
        }

        bool isNavFromGC;

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // In OnNavigatedFrom, e.Uri is the page being navigated to.
            if (e.Uri == new Uri("/GameComplete.xaml", UriKind.Relative))
            {
                isNavFromGC = true;
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (isNavFromGC)
            {
                e.Cancel = true;
                return;
            }
            e.Cancel = true;
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
