using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Phone.Shell;
using WindowsPhone;
using Xunit;

// The phone is one, so the tests take turns with it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpotTheDifference.Tests
{
    /// <summary>
    /// Each test starts on a newly installed app's menu, and plays it through the phone as a user would.
    /// </summary>
    public abstract class PhoneTest
    {
        protected PhoneTest()
        {
            Phone.Launch<App>(newInstall: true);
        }

        protected static IDictionary<string, object> State => PhoneApplicationService.Current.State;

        protected static string PageName => Phone.Page.GetType().Name;

        protected static string[] Lines => Phone.Screen.Split('\n');

        /// <summary>
        /// The faked image of the picture on the screen.
        /// </summary>
        protected static string Picture => Regex.Match(Phone.Screen, @"image: Images/(\S+)").Groups[1].Value;

        /// <summary>
        /// The top-left corners of the picture's four differences, from Configuration.xml in the app's folder.
        /// </summary>
        protected static List<(int X, int Y)> Differences()
        {
            XElement config = XDocument.Load("Configuration.xml").Descendants("config").Single(c => (string)c.Element("fakedimagename") == Picture);
            return Enumerable.Range(1, 4).Select(i => ((int)config.Element("x" + i), (int)config.Element("y" + i))).ToList();
        }

        /// <summary>
        /// Taps the middle of each difference on the faked side, then lets a second pass.
        /// </summary>
        protected static void FindAll()
        {
            foreach ((int x, int y) in Differences())
            {
                Phone.Tap(x + 30, y + 30);
            }
            Phone.Wait(1);
        }
    }
}
