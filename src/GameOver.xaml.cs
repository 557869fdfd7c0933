/*
 * Shows the final score, then on submit appends a name and score entry to the list kept under
 * "scores" in isolated storage settings and opens the high score page. The score in State is reset
 * to 0 once it has been saved, or when the player backs out to the main page.
 */
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace SpotTheDifference
{
    public partial class GameOver : PhoneApplicationPage
    {
        PhoneApplicationService appSer = PhoneApplicationService.Current;
        public GameOver()
        {
            //initialize the page
            InitializeComponent();

            //display final score
            int finalScore = (int)appSer.State["score"];
            textBlock1.Text = finalScore.ToString();

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            //write to isolated storage.
            IsolatedStorageSettings config = IsolatedStorageSettings.ApplicationSettings;

            Scores scr = new Scores();
            string name = textBox1.Text;
            // A blank name box is saved as "Player".
            if (textBox1.Text == string.Empty)
            {
                name = "Player";
            }
            scr.Name = name;
            // Stored as text, so HighScore parses it back to an int when sorting.
            scr.Score = this.appSer.State["score"].ToString();

            List<Scores> scrs = new List<Scores>();
            if (config.Contains("scores"))
            {
                List<Scores> addedScores = (List<Scores>)config["scores"];
                // Clearing first lets the key be added again, since Add on a key that is already
                // present throws.
                config.Clear();
                addedScores.Add(scr);
                config.Add("scores", addedScores);
            }
            else
            {
                scrs.Add(scr);
                config.Add("scores", scrs);
            }
            config.Save();

            this.appSer.State["score"] = 0;

            NavigationService.Navigate(new Uri("/HighScore.xaml", UriKind.Relative));
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            this.appSer.State["score"] = 0;
            e.Cancel = true;
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
