/*
 * Runs the installer's start window. The window can be dragged by its main border, and on load it
 * plays a timed sequence of status messages before showing TextBox1 and TextBox2. Each of the
 * three buttons first shows the same warning popup. Two of them then open a download-option window
 * and close this one, and the third ends the process.
 */
using System;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Media.Animation;

namespace RenmeVan
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Dragging is wired after InitializeComponent because MainBorder only exists once the
            // XAML has been loaded.
            this.MainBorder.MouseLeftButtonDown += delegate(object sender, MouseButtonEventArgs e)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    // DragMove works only while the left button is held, which is why the handler
                    // checks ChangedButton first.
                    base.DragMove();
                }
            };
        }

        private void Button_Click(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Event handlers must be async void to use await. After each await the code resumes on the
        /// thread that owns the controls, so the text and visibility changes stay on the UI thread.
        /// </summary>
        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.ConnectTextblock.Visibility = Visibility.Visible;
            this.loadingGif.Visibility = Visibility.Visible;
            // The three delays add up to 5.7 seconds (5 + 0.2 + 0.5) before the controls are
            // hidden. Fade is not awaited, so its effect overlaps these delays.
            await Task.Delay(5000);
            this.ConnectTextblock.Text = "Connecting to PelbeFen Servers...";
            this.Fade(new string[]
            {
                "ConnectTextblock"
            }, 0.5, 0.3, null);
            await Task.Delay(200);
            this.ConnectTextblock.Text = "Optimizing Experience...";
            this.Fade(new string[]
            {
                "ConnectTextblock"
            }, 0.7, 0.3, null);
            await Task.Delay(500);
            this.ConnectTextblock.Text = "";
            this.Fade(new string[]
            {
                "ConnectTextblock"
            }, 1.0, 0.3, null);
            this.TextBox1.Opacity = 100;
            this.TextBox2.Opacity = 100;
            // Hidden keeps the layout space of these controls, unlike Collapsed, so the
            // surrounding elements do not shift.
            this.ConnectTextblock.Visibility = Visibility.Hidden;
            this.loadingGif.Visibility = Visibility.Hidden;
        }

        private async void currentDownloadBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The popup's return value is not checked, so DownloadOption1 opens after the popup
            // returns whatever it returned.
            bool dialogResult = WindowsWarningPopup.ShowWarning("Hello! I am Sam Rowe, not an official member of PelbeFen. I was personally hired by PelbeFen to create the next generation installer. I’m very lucky to have this role and I want you to know that I dedicate a lot of my time to this project. Release Date (Pre-Release v1.0.0-pre) is March 2nd, 2025, and released under AGPLv3 Free and Open Source Software (F/OSS). I’m here just to explain that the Installer is possibly the public's very first look at PelbeFen's New V3 Beta, i cant wait for you to experience the Beta!");
            DownloadOption1 downloadOption1 = new DownloadOption1();
            downloadOption1.Show();
            // The next window is shown before this one closes.
            base.Close();
        }

        private async void customDownloadBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // This follows the same flow as the other download button but opens DownloadOption2.
            bool dialogResult = WindowsWarningPopup.ShowWarning("Hello! I am Sam Rowe, not an official member of PelbeFen. I was personally hired by PelbeFen to create the next generation installer. I’m very lucky to have this role and I want you to know that I dedicate a lot of my time to this project. Release Date (Pre-Release v1.0.0-pre) is March 2nd, 2025, and released under AGPLv3 Free and Open Source Software (F/OSS). I’m here just to explain that the Installer is possibly the public's very first look at PelbeFen's New V3 Beta, i cant wait for you to experience the Beta!");
            DownloadOption2 downloadOption2 = new DownloadOption2();
            downloadOption2.Show();
            base.Close();
        }

        private async void exitBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            bool dialogResult = WindowsWarningPopup.ShowWarning("Hello! I am Sam Rowe, not an official member of PelbeFen. I was personally hired by PelbeFen to create the next generation installer. I’m very lucky to have this role and I want you to know that I dedicate a lot of my time to this project. Release Date (Pre-Release v1.0.0-pre) is March 2nd, 2025, and released under AGPLv3 Free and Open Source Software (F/OSS). I’m here just to explain that the Installer is possibly the public's very first look at PelbeFen's New V3 Beta, i cant wait for you to experience the Beta!");
            // Environment.Exit ends the process at once with exit code -1, bypassing the normal
            // WPF window shutdown.
            Environment.Exit(-1);
        }
    }
}
