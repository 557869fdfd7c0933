/*
 * Checks the app's state just after a fresh install is launched, and that Back on the menu ends
 * the app through an unhandled exception rather than a normal exit.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Controls;
using WindowsPhone;
using Xunit;

namespace SpotTheDifference.Tests
{
    public class MenuTests : PhoneTest
    {
        [Fact]
        public void LaunchOpensTheMenuInTheRootFrame()
        {
            Assert.Equal("MainPage", PageName);
            Assert.Equal(0, State["pageCounter"]);
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(false, State["isLoaded" + i]));
            Assert.Same(Phone.Page, ((PhoneApplicationFrame)Application.Current.RootVisual).Content);
        }

        [Fact]
        public void BackOnTheMenuEndsTheAppThroughTheUnhandledExceptionPath()
        {
            Exception unhandled = null;
            // The handler is attached before Back so that the exception raised by Back is
            // captured; the phone is then expected to have stopped.
            Application.Current.UnhandledException += (sender, e) => unhandled = e.ExceptionObject;
            Phone.Back();
            Assert.NotNull(unhandled);
            Assert.False(Phone.IsRunning);
        }
    }
}
