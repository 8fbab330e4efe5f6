/*
 * Lets the user pick a folder, fetches a zip archive from Google Drive into it, unpacks it into a
 * Downloader subfolder, deletes the zip, opens the folder in Explorer and then shuts the
 * application down after a pause. The window implements INotifyPropertyChanged and is its own
 * DataContext, so StatusText and SelectedPath bind directly in XAML. DownloadAndExtract first
 * resolves a direct link through DownloadGoogleDrivezip, then streams the file through the
 * Downloader type, whose progress events update the status and title. The cancel button fades
 * controls out in sequence before shutting down.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace RenmeVan
{
    public partial class DownloadOption2 : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string _statusText;
        private string _selectedPath;

        public DownloadOption2()
        {
            InitializeComponent();
            // Pointing DataContext at the window itself is what lets the XAML bindings reach
            // StatusText and SelectedPath.
            DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void MainBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is held down, so the press is checked
            // first.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void downloadBtn_click(object sender, RoutedEventArgs e)
        {
            // DownloadAndExtract catches its own errors and reports them through StatusText, so
            // the handler only starts it.
            DownloadAndExtract();
        }
        private void selectpathBtn_click(object sender, MouseButtonEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Going through the property raises change notification and writes "Selected: ..."
                // to the status. A cancelled dialog keeps the previous path.
                SelectedPath = folderBrowserDialog.SelectedPath;
            }
        }

        private async Task<string> DownloadGoogleDrivezip()
        {
            using (var httpClient = new HttpClient())
            {
                string fileId = "YOUR_FILE_ID"; // ID FILE GDrive to download
                string url = $"https://drive.google.com/uc?export=download&id={fileId}";
                string response = await httpClient.GetStringAsync(url);

                // The greedy (.*) cannot cross a line break, so it captures from the marker to the
                // last "a>" on that line. Only the first href inside that text is used.
                string pattern = "/uc-download-link\">(.*)a>";
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                System.Text.RegularExpressions.Match m = r.Match(response);
                string href = m.Groups[1].Value;

                // Robustly grab href="..." (handles quotes/entities)
                var hrefRegex = new System.Text.RegularExpressions.Regex(
                    @"href=[""']([^""']+)[""']",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                string downloadHost = "https://drive.usercontent.google.com";
                System.Text.RegularExpressions.Match hrefMatch = hrefRegex.Match(href);
                // The page HTML-encodes ampersands inside attributes. Replacing &amp; restores the
                // real query separators.
                string downloadLink = downloadHost + hrefMatch.Groups[1].Value.Replace("&amp;", "&");
                return downloadLink;
            }
        }

        private async Task DownloadAndExtract()
        {
            // Without a target folder, none of the paths below can be built.
            if (string.IsNullOrEmpty(SelectedPath))
            {
                MessageBox.Show("Please Selected Current Path Installation.", "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The buttons stay disabled for the whole run and are re-enabled in the finally block,
            // whichever catch runs.
            SetButtonsEnabled(false);

            string savePath = Path.Combine(SelectedPath, "PelbeFen-v2.1.0.zip");
            string extractTo = Path.Combine(SelectedPath, "Downloader");
            StatusText = "DOWNLOADING FILES...";

            try
            {
                string downloadUrl = await DownloadGoogleDrivezip();
                // The extraction folder is created before the download. CreateDirectory does
                // nothing if the folder already exists.
                Directory.CreateDirectory(extractTo);

                using (var download = new DownloadOption1.Downloader(null))
                {
                    download.DownloadProgressChanged += Downloader_ProgressChanged;
                    await download.DownloadWithProgressAsync(downloadUrl, savePath);
                }

                StatusText = "UNZIP FILES!";

                try
                {
                    using (ZipArchive archive = ZipFile.OpenRead(savePath))
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            string fullPath = Path.Combine(extractTo, entry.FullName);

                            // An entry with an empty Name is a directory entry (its FullName ends
                            // in a slash), so only the folder is created.
                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                Directory.CreateDirectory(fullPath);
                            }
                            else
                            {
                                if (File.Exists(fullPath))
                                    File.Delete(fullPath);

                                // Parent folders are created here because an archive may list a
                                // file before its folder, or have no folder entries at all.
                                Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                                entry.ExtractToFile(fullPath, true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    StatusText = $"Error: Another File Working" + ex.Message;
                    // Rethrowing passes the error to the outer catches. They overwrite this status
                    // with their own message and re-enable the buttons.
                    throw;
                }

                // Waits 2.5 seconds after the archive is closed before the zip is deleted.
                await Task.Delay(2500);

                if (File.Exists(savePath))
                    File.Delete(savePath);

                Process.Start("explorer.exe", extractTo);
                StatusText = "Removed used file";
                StatusText = $"Opened and remove used file";

                string newPath = Path.Combine(extractTo, "Info Download.txt");

                // Both branches end the same way, with a 10-second pause that leaves the status
                // visible and then a shutdown. They differ only in the message and in whether the
                // info text file is opened.
                if (File.Exists(newPath))
                {
                    Process.Start(newPath);
                    StatusText = $"Opened Info";
                    await Task.Delay(10000);
                    Application.Current.Shutdown();
                }
                else
                {
                    StatusText = "Ready Used!";
                    await Task.Delay(10000);
                    Application.Current.Shutdown();
                }
            }
            catch (HttpRequestException ex)
            {
                // The catches are checked in order. HttpRequestException comes from fetching the
                // page or the file, IOException and UnauthorizedAccessException come from file
                // work, and anything else falls to the last one.
                StatusText = "Error: Network error! " + ex.Message;
            }
            catch (IOException ex)
            {
                StatusText = "Error: File error! " + ex.Message;
            }
            catch (UnauthorizedAccessException ex)
            {
                StatusText = "Error: Access denied! " + ex.Message;
            }
            catch (Exception ex)
            {
                StatusText = $"Error: Account error!" + ex.Message;
            }
            finally
            {
                SetButtonsEnabled(true);
            }
        }

        private void SetButtonsEnabled(bool enabled)
        {
            downloadBtn.IsEnabled = enabled;
            selectpathBtn.IsEnabled = enabled;
        }

        private async void cancelBtn_click(object sender, RoutedEventArgs e)
        {
            // Each Fade call is started without waiting for its 0.3 duration. The short delays
            // stagger the elements, and the values passed drop from 1.0 down to 0.0.
            UIElementExtensions.Fade(this, new[] { "MainBorder" }, 1.0, 0.3);
            await Task.Delay(200);
            UIElementExtensions.Fade(this, new[] { "TextBox1" }, 0.7, 0.3);
            await Task.Delay(100);
            UIElementExtensions.Fade(this, new[] { "TextBox2" }, 0.5, 0.3);
            await Task.Delay(100);
            UIElementExtensions.Fade(this, new[] { "selectpathBtn" }, 0.2, 0.3);
            await Task.Delay(100);
            UIElementExtensions.Fade(this, new[] { "downloadBtn" }, 0.0, 0.3);
            await Task.Delay(100);
            Application.Current.Shutdown();
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string StatusText
        {
            get => _statusText;
            // The setter notifies on every assignment, even when the text is unchanged.
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }
        public string SelectedPath
        {
            get => _selectedPath;
            set
            {
                // Notification and the status update happen only when the value actually changes,
                // so picking the same folder again leaves the status as it is.
                if (_selectedPath != value)
                {
                    _selectedPath = value;
                    OnPropertyChanged(nameof(SelectedPath));
                    StatusText = $"Selected: {_selectedPath}";
                }
            }
        }

        // Progress from your Downloader class
        private void Downloader_ProgressChanged(object sender, int progress)
        {
            // The value is shown as a plain percentage in both the status and the title, so 42
            // gives "42%".
            StatusText = $"{progress}%";
            titleselectText.Text = $"Download The PelbeFen V2.0 - {progress}%";
        }
    }
}
