/*
 * Starts each test on a picture, using the menu's Play button, and checks scoring, the count of
 * differences found, the countdown penalty, the four-picture game and the Back confirmation. The
 * expected numbers imply a score of 100 points per second left: FindAll waits one second, so
 * finding everything at once gives 8900, and waiting ten seconds first gives 7900.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WindowsPhone;
using Xunit;

namespace SpotTheDifference.Tests
{
    public class PictureTests : PhoneTest
    {
        public PictureTests()
        {
            Phone.Tap("Play");
        }

        [Fact]
        public void FindingAllFourScoresTheSecondsLeft()
        {
            Phone.Wait(10);
            FindAll();
            Assert.Equal("GameComplete", PageName);
            Assert.Equal(7900, State["score"]);
            Assert.Contains("  text: 7900", Lines);
        }

        [Fact]
        public void ADifferenceCountsOnceOnEitherSide()
        {
            List<(int X, int Y)> differences = Differences();
            Phone.Tap(differences[0].X + 30, differences[0].Y + 30);
            // Adding 392 to X taps the same spot on the other half of the picture. The second tap
            // on difference 0 must not count again, so only 2 differences are shown.
            Phone.Tap(differences[0].X + 392 + 30, differences[0].Y + 30);
            Phone.Tap(differences[1].X + 392 + 30, differences[1].Y + 30);
            Phone.Wait(1);
            Assert.Contains("  text: 2", Lines);
        }

        [Fact]
        public void AWrongTapCostsFiveSecondsWhileMoreRemainAndTheClockEndsTheGame()
        {
            FindAll();
            Phone.Tap("Next Picture");
            Phone.Tap(2, 2);
            Phone.Wait(1);
            Assert.Contains("  text: 1:25", Lines);
            Phone.Wait(79);
            Phone.Tap(2, 2);
            Phone.Wait(1);
            Assert.Contains("  text: 0:05", Lines);
            Phone.Wait(4);
            Assert.Equal("GameOver", PageName);
            // Only the first picture scored; the second ended on the clock, so the total stays at
            // 8900.
            Assert.Equal(8900, State["score"]);
        }

        [Fact]
        public void AGameIsFourDifferentPicturesThenGameOver()
        {
            List<string> pictures = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                if (i > 0)
                {
                    Phone.Tap("Next Picture");
                }
                pictures.Add(Picture);
                FindAll();
            }
            Assert.Equal(4, pictures.Distinct().Count());
            Assert.Equal("GameOver", PageName);
            Assert.Equal(4 * 8900, State["score"]);
        }

        [Fact]
        public void BackAsksFirstAndLeavingStopsTheClock()
        {
            string asked = null;
            // Cancel on the confirmation keeps the player on the picture. OK then leaves, and
            // waiting a full 90 seconds afterwards must not move the app on to GameOver.
            Phone.AnswerMessageBox = (caption, text) =>
            {
                asked = caption;
                return MessageBoxResult.Cancel;
            };
            Phone.Back();
            Assert.Equal("Are you sure?", asked);
            Assert.Equal("PicturePage", PageName);
            Phone.AnswerMessageBox = (caption, text) => MessageBoxResult.OK;
            Phone.Back();
            Assert.Equal("MainPage", PageName);
            Phone.Wait(90);
            Assert.Equal("MainPage", PageName);
        }
    }
}
