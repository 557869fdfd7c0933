/*
 * Checks how the score carries between pictures, how the menu and Back reset it, and how it is
 * saved to the high score list. EndGame finds every difference in a given number of pictures,
 * moving on after each one, then waits 90 seconds so the clock ends the game on GameOver, where a
 * name may be typed before Save.
 */
using System.Linq;
using System.Text.RegularExpressions;
using WindowsPhone;
using Xunit;

namespace SpotTheDifference.Tests
{
    public class ScoreTests : PhoneTest
    {
        /// <summary>
        /// Plays a game from the menu: finds all in the given number of pictures, then lets the clock run out.
        /// </summary>
        private static void EndGame(int pictures)
        {
            Phone.Tap("Play");
            for (int i = 0; i < pictures; i++)
            {
                FindAll();
                Phone.Tap("Next Picture");
            }
            Phone.Wait(90);
        }

        [Fact]
        public void TheNextPictureKeepsTheScoreAndTheMenuDropsIt()
        {
            Phone.Tap("Play");
            FindAll();
            Phone.Tap("Next Picture");
            FindAll();
            // Two pictures found at once give 2 × 8900.
            Assert.Contains("  text: 17800", Lines);
            Phone.Tap("Main Menu");
            Assert.Equal(0, State["score"]);
            Phone.Tap("Play");
            FindAll();
            Assert.Contains("  text: 8900", Lines);
            Phone.Back();
            Assert.Equal("MainPage", PageName);
            Assert.Equal(0, State["score"]);
        }

        [Fact]
        public void SavedScoresListHighestFirstAcrossLaunches()
        {
            EndGame(2);
            Phone.Type("Ann");
            Phone.Tap("Save");
            Phone.Tap("Main Menu");
            EndGame(0);
            // No name is typed here, so the list shows this entry as Player.
            Phone.Tap("Save");
            Phone.Tap("Main Menu");
            EndGame(1);
            Phone.Type("Bob");
            Phone.Tap("Save");
            Assert.Equal("HighScore", PageName);
            Assert.Equal(0, State["score"]);
            string[] expected = { "Ann 17800", "Bob 8900", "Player 0" };
            Assert.Equal(expected, Scores());

            // Back on the menu closes the app on an unhandled exception; the saved scores stay.
            Phone.Tap("Main Menu");
            Phone.Back();
            // Launching again without a new install keeps the stored scores, so the list must
            // still match.
            Phone.Launch<App>();
            Phone.Tap("High Scores");
            Assert.Equal(expected, Scores());
        }

        [Fact]
        public void BackOnGameOverSavesNothing()
        {
            EndGame(1);
            Phone.Back();
            Assert.Equal("MainPage", PageName);
            Assert.Equal(0, State["score"]);
            Phone.Tap("High Scores");
            // Back on GameOver returned to the menu without saving, so the list is empty.
            Assert.Contains("  text: No scores saved yet.", Lines);
            Phone.Back();
            Assert.Equal("MainPage", PageName);
        }

        /// <summary>
        /// The names and scores that HighScore lists, in order.
        /// </summary>
        private static string[] Scores()
        {
            // Each entry is read as a name with no spaces, exactly six spaces, then the digits of
            // its score; a name that contains a space would not match.
            return Regex.Matches(Phone.Screen, @"(\S+) {6}(\d+)").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToArray();
        }
    }
}
