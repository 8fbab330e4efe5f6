/*
 * Downloads a GitHub repository archive and unpacks it into a local folder, reporting progress
 * through the bound StatusText property. When the window loads, Install first asks the releases
 * API for the latest tag. The nested Downloader then streams the zipball for that tag into the
 * temp folder, raising percent events that update StatusText. The archive is then extracted entry
 * by entry under the path that FileSystem.GetAbsolutePath returns, and App.Session supplies the
 * token passed to Downloader.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.IO;
using System.Net.Http.Headers;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace RenmeVan
{
    public partial class DownloadOption1 : Window, INotifyPropertyChanged
    {
        private string _statusText;

        /// <summary>
        /// The setter raises PropertyChanged, so window bindings refresh whenever a status is
        /// assigned, including from the progress handler.
        /// </summary>
        public string StatusText
        {
            get => _statusText;
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        public DownloadOption1()
        {
            InitializeComponent();
            // The window is its own binding source, so XAML bindings resolve against StatusText.
            DataContext = this;
        }

        private async Task<string> GetLatestTag()
        {
            StatusText = "Downloading latest release...";

            using var client = new HttpClient();
            client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("FrostInstaller", "1.0"));
            string url = "https://api.github.com/repos/Belmevo/PelbeFen/releases/latest";

            try
            {
                string json = await client.GetStringAsync(url);
                // Takes the first tag_name value from the raw JSON with a regex; if nothing
                // matches, Groups[1].Value is an empty string and the zipball URL ends with an
                // empty tag.
                return Regex.Match(json, "\"tag_name\"\\s*:\\s*\"([^\"]+)\"").Groups[1].Value;
            }
            catch (Exception ex)
            {
                // Any request failure is wrapped with a readable prefix, and the original is kept
                // as the inner exception.
                throw new Exception("Failed to fetch release data: " + ex.Message, ex);
            }
        }

        private async Task Install()
        {
            try
            {
                string tag = await GetLatestTag();
                string repo = "Belmevo/PelbeFen";

                // The file name is fixed, so each run overwrites the previous download because
                // Downloader opens it with FileMode.Create.
                string zipPath = Path.Combine(Path.GetTempPath(), "PelbeFen.zip");
                string finalPath = FileSystem.GetAbsolutePath("PelbeFen");

                // App.Session is cast to string; a null or empty value means Downloader sends no
                // Authorization header.
                using (var d = new Downloader((string)App.Session))
                {
                    d.DownloadProgressChanged += Downloader_DownloadProgressChanged;
                    await d.DownloadWithProgressAsync(
                        $"https://api.github.com/repos/{repo}/zipball/{tag}",
                        zipPath);
                }

                using (ZipArchive archive = ZipFile.OpenRead(zipPath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string fullPath = Path.Combine(finalPath, entry.FullName);
                        // The parent folder is created before the empty-name check, so directory
                        // entries (whose Name is empty) still produce their folder.
                        Directory.CreateDirectory(Path.GetDirectoryName(fullPath)!);
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            continue;
                        }
                        try
                        {
                            entry.ExtractToFile(fullPath, true);
                        }
                        catch (IOException ex) when (ex.Message.Contains("same file"))
                        {
                            // An IOException whose message mentions "same file" ends Install
                            // entirely, and later entries are not extracted.
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The status is set first so the message appears in the window before the
                // exception is rethrown.
                StatusText = "Failed to load project' data: " + ex.Message;
                throw new Exception(StatusText, ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Install is started without awaiting, so the drag handler is attached right away
            // while the download runs.
            Install();
            MainBorder.MouseLeftButtonDown += MainBorder_MouseLeftButtonDown;
        }

        private void MainBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be moved by dragging its main border.
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void Downloader_DownloadProgressChanged(object sender, int percent)
        {
            StatusText = string.Format("Downloading... {0}%", percent);
        }

        public class Downloader : IDisposable
        {
            private readonly HttpClient _client;
            public event EventHandler<int>? DownloadProgressChanged;

            /// <summary>
            /// Every request carries the user agent and the GitHub v3 media type; a token is sent
            /// with the "token" authorization scheme.
            /// </summary>
            public Downloader(string token)
            {
                _client = new HttpClient();
                _client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("FrostInstaller", "1.0"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/vnd.github.v3+json"));
                if (!string.IsNullOrEmpty(token))
                {
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token", token);
                }
            }

            public void Dispose()
            {
                _client?.Dispose();
            }

            public async Task DownloadWithProgressAsync(string url, string destinationPath)
            {
                using HttpResponseMessage response = await _client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                // A non-success status throws here, before the destination file is created.
                response.EnsureSuccessStatusCode();

                // -1 marks an unknown length, which turns off progress reporting below.
                long totalBytes = response.Content.Headers.ContentLength ?? -1L;
                using Stream responseStream = await response.Content.ReadAsStreamAsync();
                using FileStream fileStream = new FileStream(destinationPath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true);

                long totalRead = 0L;
                byte[] buffer = new byte[8192];
                bool reading = true;
                // Copies the stream in 8 KB chunks until ReadAsync returns 0 at end of stream.
                while (reading)
                {
                    int read = await responseStream.ReadAsync(buffer, 0, buffer.Length);
                    if (read == 0)
                    {
                        reading = false;
                    }
                    else
                    {
                        await fileStream.WriteAsync(buffer, 0, read);
                        totalRead += read;

                        if (totalBytes > 0L)
                        {
                            // Multiplying before dividing keeps integer precision; for example,
                            // 4,096 of 16,384 bytes gives 409,600 / 16,384 = 25 percent.
                            int percent = (int)(totalRead * 100L / totalBytes);
                            DownloadProgressChanged?.Invoke(this, percent);
                        }
                    }
                }
            }
        }
        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
