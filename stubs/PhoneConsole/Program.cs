// Stand-in for the Windows Phone 7 device: the console phone. It launches the app, prints what the page
// shows, and reads the user's actions, one a line, until the app closes or the input ends.
using System;
using System.Windows;
using SpotTheDifference;
using WindowsPhone;

namespace PhoneConsole
{
    public static class Program
    {
        public static void Main()
        {
            Phone.AnswerMessageBox = Ask;
            Phone.Launch<App>();
            Console.WriteLine(Phone.Screen);
            string line;
            while (Phone.IsRunning && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 2);
                string rest = words.Length == 2 ? words[1] : string.Empty;
                string[] point = rest.Split(' ');
                try
                {
                    if (words[0] == "tap" && point.Length == 2 && double.TryParse(point[0], out double x) && double.TryParse(point[1], out double y))
                    {
                        Phone.Tap(x, y);
                    }
                    else if (words[0] == "tap")
                    {
                        Phone.Tap(rest);
                    }
                    else if (words[0] == "type")
                    {
                        Phone.Type(rest);
                    }
                    else if (words[0] == "back")
                    {
                        Phone.Back();
                    }
                    else if (words[0] == "wait")
                    {
                        // On a real phone the clock runs by itself, but here time passes only
                        // through wait, so DispatcherTimer ticks happen only while Phone.Wait
                        // advances the clock.
                        Phone.Wait(double.Parse(rest));
                    }
                    else
                    {
                        Console.WriteLine("Actions: tap TEXT, tap X Y, type TEXT, back, wait N");
                        continue;
                    }
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException)
                {
                    Console.WriteLine(e.Message);
                    continue;
                }
                Console.WriteLine(Phone.Screen);
            }
        }

        /// <summary>
        /// Shows a message box and reads the answer, ok or cancel.
        /// </summary>
        private static MessageBoxResult Ask(string caption, string text)
        {
            while (true)
            {
                Console.WriteLine("[" + caption + "] " + text + " (ok or cancel)");
                string answer = Console.ReadLine()?.Trim();
                if (answer == null || answer == "cancel")
                {
                    return MessageBoxResult.Cancel;
                }
                if (answer == "ok")
                {
                    return MessageBoxResult.OK;
                }
            }
        }
    }
}
