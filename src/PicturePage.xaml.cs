/*
 * Runs one timed round of a spot-the-difference game on a phone page. On construction it picks a
 * picture pair from Configuration.xml that is not yet marked as used, using flags and a page
 * counter kept in the application-wide State dictionary. It then lays four pairs of invisible
 * buttons over the two pictures at the configured positions. Clicking either button of a pair
 * reveals both and counts that difference once, while a one-second DispatcherTimer counts down
 * from 1:30 and wrong clicks take 5 seconds off. Finishing adds the remaining seconds times 100 to
 * the stored score and navigates to a completion or game-over page; running out of time goes to
 * game over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using Microsoft.Phone.Shell;
using System.Xml.Linq;

namespace SpotTheDifference
{
    public partial class PicturePage : PhoneApplicationPage
    {
        /// <summary>
        /// Differences still to find; the tick handler shows it, and each pair lowers it once, so
        /// it runs from 4 down to 0.
        /// </summary>
        private int diffLeft = 4;
        /// <summary>
        /// Serves both as the number of config entries drawn from and as the number of pictures per
        /// game: GenerateRandom draws below it, and timer_Tick compares pageCounter with it.
        /// </summary>
        private int configLength = 4;
        private string oImage;
        private string fImage;
        /// <summary>
        /// Coordinates copied from the chosen Config by ReadXML; they place the faked-side buttons
        /// directly and the original-side buttons 392 units further right.
        /// </summary>
        private int x1;
        private int x2;
        private int x3;
        private int x4;
        private int y1;
        private int y2;
        private int y3;
        private int y4;
        private int score;
        /// <summary>
        /// Each flag records one found difference; a pair's two buttons share one flag, and the
        /// round ends when all four are true.
        /// </summary>
        private bool show1;
        private bool show2;
        private bool show3;
        private bool show4;
        private Button originalButton1 = new Button();
        private Button originalButton2 = new Button();
        private Button originalButton3 = new Button();
        private Button originalButton4 = new Button();
        private Button fakedButton1 = new Button();
        private Button fakedButton2 = new Button();
        private Button fakedButton3 = new Button();
        private Button fakedButton4 = new Button();
        /// <summary>
        /// Shared with other pages through State, which holds "score", "pageCounter" and the
        /// "isLoaded" flags.
        /// </summary>
        private PhoneApplicationService appSer = PhoneApplicationService.Current;
        private int timeMinus = 5;
        private int secondsPerTick = -1;
        /// <summary>
        /// The two values differ by 90 seconds (1:01:30 minus 1:00:00), so a round starts at 1:30;
        /// only the minutes and seconds of dt are ever shown.
        /// </summary>
        private DateTime dt = new DateTime(1, 1, 1, 1, 1, 30);
        private DateTime dt0 = new DateTime(1, 1, 1, 1, 0, 0);
        private DispatcherTimer timer = new DispatcherTimer();
        private static readonly Random rand = new Random();
    
        public PicturePage()
        {
            // ReadXML must run before AddControls, because AddControls reads the image names and
            // coordinates that ReadXML sets.
            InitializeComponent();
            ReadXML();
            AddControls();
            timer.Tick += timer_Tick;
            Loaded += PicturePage_Loaded; 
        }

        /// <summary>
        /// Loaded event
        /// Start dispatchtimer
        /// </summary>
        private void PicturePage_Loaded(object sender, RoutedEventArgs e)
        {
            // The countdown begins only once the page is loaded, and each tick lowers dt by one
            // second.
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Start();
        } 

        /// <summary>
        /// Event every dispatch timer tick
        /// update diffLeft text
        /// update timeRemaining
        /// navigate when there is no more differences or timeremaining is 0
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Update every dispatchertimertick
            textBlock1.Text = diffLeft.ToString();
            // The time is shown before dt is lowered, so the first tick shows 1:30 and the display
            // trails dt by one second.
            TimeRemainingTextBlock.Text = String.Format("{0:m:ss}", dt);
            dt = dt.AddSeconds(secondsPerTick);

            // Finished
            if (show1 && show2 && show3 && show4)
            {
                timer.Stop();
                // Remaining seconds times 100: finishing with dt at 1:00:45 gives 45 * 100 = 4500,
                // which is added to any score already stored.
                score = ((int)dt.Subtract(dt0).TotalSeconds) * 100;
                // setting to keep score
                if (appSer.State.ContainsKey("score"))
                {
                    int ts = (int)appSer.State["score"];
                    ts += score;
                    appSer.State["score"] = ts;
                }
                else
                {
                    appSer.State["score"] = score;
                }

                // Use pageCounter to control No of Pictures Page
                if ((int)appSer.State["pageCounter"] == configLength)
                {
                    NavigationService.Navigate(new Uri("/GameOver.xaml", UriKind.Relative));
                }
                else
                {
                    NavigationService.Navigate(new Uri("/GameComplete.xaml", UriKind.Relative));
                }
            }
            // Exact equality is enough because ticks step by one second and WrongButton_Click
            // never moves dt below dt0.
            if (dt == dt0)
            {
                // Unless the round was finished on this same tick, score is still 0, so the stored
                // total is kept as it was, or set to 0 if none existed.
                int ts = 0;
                if (appSer.State.ContainsKey("score"))
                {
                    ts = (int)appSer.State["score"];
                    ts += score;
                }
                else
                {
                    ts = 0;
                }
                appSer.State["score"] = ts;
                timer.Stop();
                NavigationService.Navigate(new Uri("/GameOver.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// Add controls including images and buttons
        /// </summary>
        private void AddControls()
        {
            // Set colors of textblock
            textBlock1.Foreground = new SolidColorBrush(Colors.White);
            textBlock2.Foreground = new SolidColorBrush(Colors.White);
            // Set ZIndex so that textblocks display on top of everything else i.e. the images and buttons
            Canvas.SetZIndex(textBlock1, 100);
            Canvas.SetZIndex(textBlock2, 100);
            Canvas.SetZIndex(TimeRemainingTextBlock, 100); 
            
            // Add images
            FakedImage.Source = new BitmapImage(new Uri("Images/" + fImage, UriKind.Relative));
            // Both names come from the chosen config entry and resolve as relative paths under
            // Images/.
            OriginalImage.Source = new BitmapImage(new Uri("Images/" + oImage, UriKind.Relative));
            
            // Set opacity of buttons to 0
            double opacity = 0;
            // At opacity 0 the buttons stay invisible but still take clicks; a click reveals its
            // pair by raising both buttons to 1.
            originalButton1.Opacity = opacity;
            originalButton2.Opacity = opacity;
            originalButton3.Opacity = opacity;
            originalButton4.Opacity = opacity;
            fakedButton1.Opacity = opacity;
            fakedButton2.Opacity = opacity;
            fakedButton3.Opacity = opacity;
            fakedButton4.Opacity = opacity;
            // Set buttons to style of transparent ButtonStyle
            originalButton1.Style = (Style)Resources["ButtonTransparent"];
            originalButton2.Style = (Style)Resources["ButtonTransparent"];
            originalButton3.Style = (Style)Resources["ButtonTransparent"];
            originalButton4.Style = (Style)Resources["ButtonTransparent"];
            fakedButton1.Style = (Style)Resources["ButtonTransparent"];
            fakedButton2.Style = (Style)Resources["ButtonTransparent"];
            fakedButton3.Style = (Style)Resources["ButtonTransparent"];
            fakedButton4.Style = (Style)Resources["ButtonTransparent"];

            // Setting clicks
            originalButton1.Click += originalButton1_Click;
            // The two handlers of a pair behave alike, so a difference can be found from either
            // picture.
            fakedButton1.Click += fakedButton1_Click;
            originalButton2.Click += originalButton2_Click;
            fakedButton2.Click += fakedButton2_Click;
            originalButton3.Click += originalButton3_Click;
            fakedButton3.Click += fakedButton3_Click;
            originalButton4.Click += originalButton4_Click;
            fakedButton4.Click += fakedButton4_Click;

            // Setting control positions
            Canvas.SetLeft(originalButton1, x1 + 392);
            Canvas.SetTop(originalButton1, y1);
            Canvas.SetLeft(originalButton2, x2 + 392);
            Canvas.SetTop(originalButton2, y2);
            Canvas.SetLeft(originalButton3, x3 + 392);
            Canvas.SetTop(originalButton3, y3);
            Canvas.SetLeft(originalButton4, x4 + 392);
            Canvas.SetTop(originalButton4, y4);

            Canvas.SetLeft(fakedButton1, x1);
            Canvas.SetTop(fakedButton1, y1);
            Canvas.SetLeft(fakedButton2, x2);
            Canvas.SetTop(fakedButton2, y2);
            Canvas.SetLeft(fakedButton3, x3);
            Canvas.SetTop(fakedButton3, y3);
            Canvas.SetLeft(fakedButton4, x4);
            Canvas.SetTop(fakedButton4, y4);

            // Adding controls
            canvas1.Children.Add(originalButton1);
            canvas1.Children.Add(originalButton2);
            canvas1.Children.Add(originalButton3);
            canvas1.Children.Add(originalButton4);
            canvas1.Children.Add(fakedButton1);
            canvas1.Children.Add(fakedButton2);
            canvas1.Children.Add(fakedButton3);
            canvas1.Children.Add(fakedButton4);
        }

        /// <summary>
        /// Clicks of the differences solved
        /// Checks in the diffLeft is not decreased
        /// when clicked 2 or 4 time
        /// set opacity of the difference appropriately
        /// </summary>
        private void fakedButton4_Click(object sender, RoutedEventArgs e)
        {
            // Only the first click on either button of pair 4 lowers diffLeft: clicking
            // fakedButton4 and then originalButton4 takes it from 4 to 3, not 2. Because the flag
            // is set after the test, later clicks change nothing.
            if (!show4)
            {
                diffLeft--;
            }
            show4 = true;
            originalButton4.Opacity = 1;
            fakedButton4.Opacity = 1;
        }

        /// <summary>
        /// Same as fakedButton4_Click; the shared show4 flag makes the pair count once.
        /// </summary>
        private void originalButton4_Click(object sender, RoutedEventArgs e)
        {
            if (!show4)
            {
                diffLeft--;
            }
            show4 = true;
            originalButton4.Opacity = 1;
            fakedButton4.Opacity = 1;
        }

        private void fakedButton3_Click(object sender, RoutedEventArgs e)
        {
            if (!show3)
            {
                diffLeft--;
            }
            show3 = true;
            originalButton3.Opacity = 1;
            fakedButton3.Opacity = 1;
        }

        private void originalButton3_Click(object sender, RoutedEventArgs e)
        {
            if (!show3)
            {
                diffLeft--;
            }
            show3 = true;
            originalButton3.Opacity = 1;
            fakedButton3.Opacity = 1;
        }

        private void fakedButton2_Click(object sender, RoutedEventArgs e)
        {
            if (!show2)
            {
                diffLeft--;
            }
            show2 = true;
            originalButton2.Opacity = 1;
            fakedButton2.Opacity = 1;
        }

        private void originalButton2_Click(object sender, RoutedEventArgs e)
        {
            if (!show2)
            {
                diffLeft--;
            }
            show2 = true;
            originalButton2.Opacity = 1;
            fakedButton2.Opacity = 1;
        }

        private void fakedButton1_Click(object sender, RoutedEventArgs e)
        {
            if (!show1)
            {
                diffLeft--;
            }
            show1 = true;
            originalButton1.Opacity = 1;
            fakedButton1.Opacity = 1;
        }

        private void originalButton1_Click(object sender, RoutedEventArgs e)
        {
            if (!show1)
            {
                diffLeft--;
            }
            show1 = true;
            originalButton1.Opacity = 1;
            fakedButton1.Opacity = 1;
        }

        /// <summary>
        /// Read the configuration file
        /// Using LINQ
        /// Generate the config for this page
        /// </summary>
        private void ReadXML()
        {
            // Each config element needs all ten child elements: a missing one makes Value throw
            // NullReferenceException, and a non-integer coordinate makes int.Parse throw
            // FormatException.
            XDocument doc = XDocument.Load("Configuration.xml");
            IEnumerable<Config> configQuery =
                from config in doc.Descendants("config")
                select new Config { 
                    OrigImageUri = config.Element("origimagename").Value,
                    FakedImageUri = config.Element("fakedimagename").Value,
                    x1 = int.Parse(config.Element("x1").Value),
                    y1 = int.Parse(config.Element("y1").Value),
                    x2 = int.Parse(config.Element("x2").Value),
                    y2 = int.Parse(config.Element("y2").Value),
                    x3 = int.Parse(config.Element("x3").Value),
                    y3 = int.Parse(config.Element("y3").Value),
                    x4 = int.Parse(config.Element("x4").Value),
                    y4 = int.Parse(config.Element("y4").Value)
                };
            // The query is lazy, so it is run into a list that can be indexed by configNumber; the
            // file must hold more entries than the largest index drawn.
            List<Config> cList = new List<Config>();
            foreach (var c in configQuery)
            {
                cList.Add(c);
            }

            int configNumber = GenerateRandom();
            // The counter is raised for every picture loaded, and it must already be in State as
            // an int, or the lookup or cast throws.
            appSer.State["pageCounter"] = (int)appSer.State["pageCounter"] + 1;
            oImage = cList[configNumber].OrigImageUri;
            fImage = cList[configNumber].FakedImageUri;
            x1 = cList[configNumber].x1;
            x2 = cList[configNumber].x2;
            x3 = cList[configNumber].x3;
            x4 = cList[configNumber].x4;
            y1 = cList[configNumber].y1;
            y2 = cList[configNumber].y2;
            y3 = cList[configNumber].y3;
            y4 = cList[configNumber].y4;
            
        }

        /// <summary>
        /// Generate random for choosing from the 4 config
        /// </summary>
        private int returnValue = -1;
        private int GenerateRandom()
        {
            // The upper bound of Next is exclusive, so the draw is 0 to 3, one for each of the four
            // isLoaded flags.
            int random = rand.Next(0, configLength);
            // The loop acts only where i equals the draw, turning it into a State key: a draw of 2
            // reads "isLoaded2".
            for (int i = 0; i < configLength; i++)
            {
                string isLoaded = "isLoaded" + i;
                if (random == i)
                {
                    // Every flag must already be in State as a bool; the page marks the chosen
                    // picture as used here, so a later draw skips it.
                    if ((bool)appSer.State[isLoaded] == false)
                    {
                        appSer.State[isLoaded] = true;
                        returnValue = i;
                        break;
                    }
                    else
                    {
                        // The recursive call's return value is discarded; instead it writes its
                        // pick into the returnValue field, which this call then returns. For
                        // example, a draw of 1 with isLoaded1 true recurses, the inner draw of 3
                        // finds isLoaded3 false and sets returnValue to 3, and the outer call
                        // returns 3 once its loop ends without any other match.
                        GenerateRandom();
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Wrong button clicked
        /// Decrement time by timeMinus value
        /// </summary>
        private void WrongButton_Click(object sender, RoutedEventArgs e)
        {
            // The threshold is 1:00:05, five seconds on the clock. Above it, dt loses 5 seconds
            // (1:00:07 becomes 1:00:02); at or below it, no penalty applies, so dt never falls
            // below dt0 and the tick's equality test still fires.
            DateTime timeComparison = new DateTime(1, 1, 1, 1, 0, timeMinus);
            if (dt > timeComparison)
            {
                dt = dt.AddSeconds(-timeMinus);
            }
        }

        /// <summary>
        /// Onbackkey overwritten so can confirm exit
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The user must confirm before leaving, because leaving abandons this picture.
            if (MessageBox.Show("This will restart the puzzle", "Are you sure?",
            MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                // Staying on the page leaves the timer running and the round unchanged.
                e.Cancel = true;
            }
            else
            {
                // Leaving the picture stops its clock, so it can't end the game from the menu.
                timer.Stop();
                // The default back navigation is cancelled and MainPage is navigated to
                // explicitly, so the user lands there whatever page came before; the values in
                // State are not reset here.
                e.Cancel = true;
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
        }
    }

    /// <summary>
    /// Class to hold the different pictures per page
    /// </summary>
    public class Config 
    { 
         /// <summary>
         /// File names, resolved under Images/, of the unaltered and altered picture for one config
         /// entry.
         /// </summary>
         public string OrigImageUri { get; set; } 
         public string FakedImageUri { get; set; } 
         /// <summary>
         /// Each xN, yN pair is the position of difference N on the faked picture; AddControls adds
         /// 392 to xN for the original picture.
         /// </summary>
         public int x1 { get; set; }
         public int x2 { get; set; }
         public int x3 { get; set; }
         public int x4 { get; set; }
         public int y1 { get; set; }
         public int y2 { get; set; }
         public int y3 { get; set; }
         public int y4 { get; set; }
    }
}
