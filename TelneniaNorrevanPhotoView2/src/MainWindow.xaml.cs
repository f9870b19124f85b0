/*
 * Plays the videos of a chosen folder next to a map page hosted in an Awesomium browser, and moves
 * a map marker along the GPX track that belongs to the current video. Opening a folder fills the
 * video combo and sends every GPX track under the folder's parent to the page. Selecting a video
 * loads the media; once it opens, LoadGpx builds a coordinate list with about one entry per second
 * and sends the route. The 200 ms timer, the step buttons and the seek bar drag all go through
 * timer_Tick, which turns the playback second into an index in _coordinates and calls
 * updatePosition in the page. The page calls back through the "jsobject" global, bound once the
 * document is ready, to show a loading overlay or to log in and upload for a clicked map point.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Deployment.Application;
using System.IO;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Awesomium.Core;
using Newtonsoft.Json;
using Ookii.Dialogs.Wpf;
using Telnenia.Norrevan.PhotoView2.Models;
using Telnenia.Norrevan.PhotoView2.Tools;
using Telnenia.Norrevan.PhotoView2.Windows;

namespace Telnenia.Norrevan.PhotoView2
{
    ///	<summary>
    ///	    Interação lógica para MainWindow.xaml
    ///	</summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Runs only between VideoPlay and VideoPause, or until a new folder stops it; its handler
        /// is also called directly after every manual position change.
        /// </summary>
        private readonly DispatcherTimer _timer;
        private string _videoPosition = "00:00:00";
        private string _videoDuration = "00:00:00";
        /// <summary>
        /// Playback position in seconds, read back from the seek bar, that UpdateMarker maps to an
        /// index in _coordinates.
        /// </summary>
        private double _currentposition;
        /// <summary>
        /// Null until a GPX file loads and again after a failed load; UpdateMarker's catch absorbs
        /// the exception this causes.
        /// </summary>
        private List<LatLng> _coordinates;
        /// <summary>
        /// Together with _endTime this bounds the time range spread over _coordinates; _endTime
        /// holds the video length truncated to whole seconds.
        /// </summary>
        private const int StartTime = 0;
        private int _endTime;
        /// <summary>
        /// Cached credentials: an empty value makes callAddPhotoNET ask again through LoginWindow,
        /// and once set they are kept for the life of the window.
        /// </summary>
        private string _login = "";
        private string _password = "";
        /// <summary>
        /// Seconds restored when a video is opened or switched, and passed to UploadWindow as the
        /// frame time; paused at 42.5 s, a switch opens the other file at 42.5 s.
        /// </summary>
        private double _lastVideoPosition;
        private int _clientId;
        /// <summary>
        /// While true, timer_Tick leaves the seek bar alone so the thumb follows the user's drag.
        /// </summary>
        private bool _isDragging;

        /// <summary>
        /// Counts nested DisableMainScope(true) calls, so the grid is enabled again only when every
        /// caller has released it.
        /// </summary>
        private int _disableQueue;
        private System.Version AssemblyVersion
        {
            get { return ApplicationDeployment.CurrentDeployment.CurrentVersion; }
        }

        public MainWindow()
        {
            this.InitializeComponent();

            // Evita de chamar no modo "Running"
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                Title += AssemblyVersion.ToString(4);
            }

            IsPlaying(false);

            // Stays disabled until WebBrowserOnDocumentReady has bound jsobject, because opening a
            // folder already calls into the page.
            btnOpen.IsEnabled = false;
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(200)
            };
            _timer.Tick += timer_Tick;


            // Subscribed before Source is set so the first DocumentReady cannot be missed; the
            // handler unsubscribes itself.
            WebBrowser.DocumentReady += WebBrowserOnDocumentReady;
            WebBrowser.Source =
                new Uri(ConfigurationManager.AppSettings["urlMapa"]);
        }

        /// <summary>
        /// Enables or disables the step buttons, the play button and the seek bar together.
        /// </summary>
        private void IsPlaying(bool bValue)
        {
            btnMoveBackward.IsEnabled = bValue;
            btnMoveForward.IsEnabled = bValue;
            btnPlay.IsEnabled = bValue;
            seekBar.IsEnabled = bValue;
        }

        #region Media

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            IsPlaying(true);
            // The button label is the play state: "Play" means paused or stopped.
            if (btnPlay.Content.ToString() == "Play")
            {
                VideoPlay();
            }
            else
            {
                VideoPause();
            }
        }

        private void VideoPlay()
        {
            MediaEL.Play();
            btnPlay.Content = "Pause";

            _timer.Start();
        }


        private void VideoPause()
        {
            MediaEL.Pause();
            btnPlay.Content = "Play";

            _timer.Stop();
            // Saving the pause position lets a later video switch resume at the same second and
            // gives the upload its frame time.
            _lastVideoPosition = MediaEL.Position.TotalSeconds;
        }


        private void btnMoveForward_Click(object sender, RoutedEventArgs e)
        {
            // The direct timer_Tick call refreshes the seek bar, label and marker even while
            // paused, when the timer is not running.
            MediaEL.Position += TimeSpan.FromSeconds(1);

            timer_Tick(null, null);
        }

        private void btnMoveBackward_Click(object sender, RoutedEventArgs e)
        {
            MediaEL.Position -= TimeSpan.FromSeconds(1);

            timer_Tick(null, null);
        }
        #endregion

        #region eventos

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            var vistFolderDialog = new VistaFolderBrowserDialog();

            vistFolderDialog.ShowDialog();
            // A dialog closed without a chosen path leaves nothing to load.
            if (string.IsNullOrWhiteSpace(vistFolderDialog.SelectedPath)) return;
            var folderSplited = vistFolderDialog.SelectedPath.Split('\\');
            // Needs at least five backslash-separated parts: "C:\a\b\c\d" gives five, and the
            // button then shows the last three, "b \ c \ d".
            if (folderSplited.Length < 5) return;

            btnOpen.Content = "    " + folderSplited[folderSplited.Length - 3] + " \\ " +
                              folderSplited[folderSplited.Length - 2] + " \\ " + folderSplited[folderSplited.Length - 1] +
                              "   ...    ";

            var videoList = new VideoList(Directory.GetFiles(vistFolderDialog.SelectedPath)).List;
            comboVideo.ItemsSource = videoList;
            comboVideo.IsEnabled = videoList.Count > 0;


            // Tracks are searched from the parent of the chosen folder, not the folder itself.
            LoadAllTracks(vistFolderDialog.SelectedPath);


            // Resets playback so the previous folder's video and position do not carry over.
            if (MediaEL.Source != null)
            {
                MediaEL.Stop();
                MediaEL.Source = null;
                _lastVideoPosition = 0;
                seekBar.Value = _lastVideoPosition;
                _timer.Stop();
            }

            lbVideoStatus.Content = "00:00:00 / 00:00:00";

            btnPlay.Content = "Play";
            IsPlaying(false);
        }

        private void comboVideo_SelectionChanged(object sender, EventArgs e)
        {
            var item = comboVideo.SelectedItem as VideoItem;
            // SelectionChanged also fires when ItemsSource is replaced and nothing is selected.
            if (item == null) return;
            _timer.Stop();
            // Keeps the current second, so the newly chosen file opens at the same moment.
            if (MediaEL.Source != null)
            {
                _lastVideoPosition = MediaEL.Position.TotalSeconds;
            }

            MediaEL.Source = new Uri(item.Path);
            // Starts loading the new source but leaves it paused, matching the "Play" label.
            MediaEL.Play();
            MediaEL.Pause();
            btnPlay.Content = "Play";
            MediaEL.Position = TimeSpan.FromSeconds(_lastVideoPosition);
            timer_Tick(null, null);
            IsPlaying(true);
        }

        private void MediaEL_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Applies the remembered position again now that the media is actually open.
            MediaEL.Position = TimeSpan.FromSeconds(_lastVideoPosition);
            var item = comboVideo.SelectedItem as VideoItem;
            var videoDurationSeconds = MediaEL.NaturalDuration.TimeSpan.TotalSeconds;
            // Formats the length with the current culture's long time pattern; 125 s becomes the
            // time of day 00:02:05.
            _videoDuration = new DateTime(TimeSpan.FromSeconds(videoDurationSeconds).Ticks).ToString("T");
            // Loads the GPX for this video, padded to its length so that an index equals a second.
            LoadGpx(item.Path, videoDurationSeconds);

            if (MediaEL.NaturalDuration.HasTimeSpan)
            {
                var ts = MediaEL.NaturalDuration.TimeSpan;
                seekBar.Maximum = ts.TotalSeconds;
                seekBar.SmallChange = 1;
                // A large step is one tenth of the length, capped at 10 s: a 60 s clip gives 6, a
                // 5 min clip gives 10.
                seekBar.LargeChange = Math.Min(10, ts.TotalSeconds / 10);
                _endTime = (int) MediaEL.NaturalDuration.TimeSpan.TotalSeconds;
            }

            timer_Tick(null, null);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (_isDragging) return;
            // Position goes through the seek bar, so the marker uses the same value the bar shows.
            seekBar.Value = MediaEL.Position.TotalSeconds;
            _currentposition = seekBar.Value;
            _videoPosition = new DateTime(TimeSpan.FromSeconds(_currentposition).Ticks).ToString("T");
            UpdateMarker();
        }

        private void UpdateMarker()
        {
            try
            {
                lbVideoStatus.Content = _videoPosition + " / " + _videoDuration;

                var actualTime = _currentposition;

                // Maps seconds linearly onto indices: before StartTime gives 0, after _endTime
                // gives the last index. With 301 coordinates and _endTime 300, t = 150 gives
                // round(300 * 150 / 300) = 150.
                var pos =
                    Convert.ToInt32((actualTime < StartTime)
                        ? 0
                        : actualTime > _endTime
                            ? (_coordinates.Count - 1)
                            : Math.Round((_coordinates.Count - 1) *
                                         ((actualTime - StartTime) / (_endTime - StartTime))));

                UpdateJSMarker(_coordinates[pos].Lat, _coordinates[pos].Lng);
            }
            catch (Exception ex)
            {
                // Any failure only writes to the console; the marker stays where it was.
                Console.WriteLine(ex.Message);
            }
        }

        private void seekBar_DragStarted(object sender, DragStartedEventArgs e)
        {
            _isDragging = true;
        }

        private void seekBar_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            _isDragging = false;
            // The value the thumb was dropped at becomes both the playback position and the resume
            // position.
            _lastVideoPosition = seekBar.Value;
            MediaEL.Position = TimeSpan.FromSeconds(_lastVideoPosition);
            timer_Tick(null, null);
        }

        private void LoadGpx(string gpxFile, double videoDuration)
        {
            try
            {
                List<double> verticesEsp = new List<double>();
                // The GPX path is the whole video path in upper case with ".MP4" replaced:
                // "C:\Rec\clip.mp4" becomes "C:\REC\CLIP.gpx", which the case-insensitive Windows
                // file system resolves.
                var obj = Utils.DeserializeGPX(File.ReadAllText(gpxFile.ToUpper().Replace(".MP4", ".gpx")));
                if (obj != null && obj.trk.Length > 0)
                    foreach (var trk in obj.trk)
                    {
                        // Reset for each trk, so with several tracks only the last stays in
                        // _coordinates, while verticesEsp collects the points of every track.
                        _coordinates = new List<LatLng>();

                        foreach (var trkseg in trk.trkseg)
                        {
                            LatLng previosPos = null;
                            var previosTime = 0.0;
                            var horaGpx = new DateTime();

                            // Thins and fills the points to about one per second: points less than
                            // 0.1 s after the last one are dropped, and gaps over 1 s repeat the
                            // previous position.
                            foreach (var trkpt in trkseg.trkpt)
                            {
                                if (previosPos == null)
                                {
                                    horaGpx = trkpt.time;
                                    previosTime = 0;
                                }
                                else
                                {
                                    var lastTime = previosTime;
                                    previosTime = (trkpt.time - horaGpx).TotalSeconds;
                                    var diferenca = previosTime - lastTime;
                                    // previosTime has already moved on, so the next gap is
                                    // measured from this dropped point.
                                    if (diferenca < 0.1) continue;
                                    if (diferenca > 1)
                                    {
                                        var previosLng = previosPos.Lng;
                                        var previosLat = previosPos.Lat;

                                        // A 3.0 s gap runs for i = 3 and 2, adding two copies plus
                                        // the new point, so three entries for three seconds; a 1.5
                                        // s gap adds one copy.
                                        for (var i = diferenca; i > 1; i--)
                                        {
                                            verticesEsp.Add(previosLat);
                                            verticesEsp.Add(previosLng);
                                            _coordinates.Add(new LatLng(previosLat, previosLng));
                                        }
                                    }
                                }

                                previosPos = new LatLng(trkpt.lat, trkpt.lon);
                                _coordinates.Add(previosPos);
                                verticesEsp.Add(previosPos.Lat);
                                verticesEsp.Add(previosPos.Lng);
                            }
                        }
                        // Repeats the first point at the front until the list outnumbers the
                        // video's seconds: 250 points for a 300 s video get 51 copies, 301 entries
                        // in all.
                        var i1 = _coordinates.Count - 1;
                        while (i1 < videoDuration)
                        {
                            i1++;
                            var p = new LatLng(_coordinates[0].Lat, _coordinates[0].Lng);
                            _coordinates.Insert(0, p);
                            // Lng goes in before Lat at index 0, so the flat list keeps its lat,
                            // lng order.
                            verticesEsp.Insert(0, p.Lng);
                            verticesEsp.Insert(0, p.Lat);
                        }
                    }
                // The page receives a flat [lat, lng, lat, lng, ...] array, empty if no track was
                // read.
                UpdateJSGPX(verticesEsp);
            }
            catch (Exception ex)
            {
                // The previous video's route must not move the marker.
                _coordinates = null;
                Console.WriteLine(ex.Message);
            }
        }

        private void LoadAllTracks(string selectedPath)
        {
            // Looks for *.GPX in the parent of the chosen folder and in all of its subfolders.
            var gpxFiles = Directory.GetFiles(selectedPath.Substring(0, selectedPath.LastIndexOf("\\")), "*.GPX",
                SearchOption.AllDirectories);

            var tracks = new List<List<double>>();
            foreach (var gpxFile in gpxFiles)
            {
                var track = new List<double>();
                try
                {
                    var obj = Utils.DeserializeGPX(File.ReadAllText(gpxFile));
                    if (obj != null && obj.trk.Length > 0)
                        foreach (var trk in obj.trk)
                            foreach (var trkseg in trk.trkseg)
                                foreach (var trkpt in trkseg.trkpt)
                                {
                                    track.Add(trkpt.lat);
                                    track.Add(trkpt.lon);
                                }
                }
                catch (Exception)
                {
                    // A file that cannot be read or parsed is skipped, and so is a track with no
                    // points.
                    continue;
                }
                if (track.Count != 0) tracks.Add(track);
            }
            ReloadJSTracks(tracks);
        }

        #endregion

        #region JS Calls

        private void UpdateJSMarker(double lat, double lng)
        {
            // Evaluating "window" returns the page's global object; the call is skipped when it
            // returns null.
            var window = (JSObject) WebBrowser.ExecuteJavascriptWithResult("window");
            if (window == null) return;
            using (window)
            {
                var args = new JSValue[]
                {
                    lat,
                    lng
                };

                // InvokeAsync does not wait for the page to finish the update.
                window.InvokeAsync("updatePosition", args);
            }
        }

        private void UpdateJSGPX(List<double> vertices)
        {
            JSObject window = (JSObject) WebBrowser.ExecuteJavascriptWithResult("window");
            if (window == null) return;
            using (window)
            {
                // Each double is copied into a JSValue so the page gets a real JavaScript array.
                var coords = new JSValue[vertices.Count];
                for (var i = 0; i < vertices.Count; i++)
                {
                    coords[i] = vertices[i];
                }

                JSValue dynArray = coords;
                window.InvokeAsync("loadGPXRoute", dynArray);
            }
        }

        private void ReloadJSTracks(List<List<double>> tracks)
        {
            JSObject window = (JSObject) WebBrowser.ExecuteJavascriptWithResult("window");
            if (window == null) return;
            using (window)
            {
                // All tracks go to the page as one JSON string of nested arrays, [[lat, lng, ...],
                // ...].
                JSValue json = JsonConvert.SerializeObject(tracks);
                window.InvokeAsync("reloadTracks", json);
            }
        }

        private void WebBrowserOnDocumentReady(object sender, UrlEventArgs urlEventArgs)
        {
            // Setup runs once; removing the handler keeps later page loads from binding again.
            WebBrowser.DocumentReady -= WebBrowserOnDocumentReady;
            JSObject jsObject = (JSObject) WebBrowser.CreateGlobalJavascriptObject("jsobject");
            // Each handler is bound under its method name, which is what the page calls on
            // jsobject.
            jsObject.Bind(new JavascriptMethodHandler(callAddPhotoNET));
            jsObject.Bind(new JavascriptMethodHandler(callShowLoading));

            btnOpen.IsEnabled = true;
        }

        private void DisableMainScope(bool value)
        {
            if (value)
                _disableQueue++;
            else
            {
                if (_disableQueue > 0) _disableQueue--;
            }
            if (_disableQueue > 0)
            {
                mainGrid.IsEnabled = false;
                mainGrid.Opacity = 0.5;
            }
            else
            {
                mainGrid.IsEnabled = true;
                mainGrid.Opacity = 1;
            }
        }

        /// <summary>
        /// Sets both texts even when hiding, so a later show without text clears the old ones.
        /// </summary>
        public void ShowLoading(bool show, string message = "", string submessage = "")
        {
            txtMessage.Text = message;
            txtSubMessage.Text = submessage;
            loadingGrid.Visibility = show ? Visibility.Visible : Visibility.Hidden;
        }

        private JSValue callShowLoading(object sender, JavascriptMethodEventArgs args)
        {
            // Expects show, message and submessage in that order; bool.Parse accepts "true" or
            // "false" in any case and throws on other text.
            var show = bool.Parse(args.Arguments[0].ToString());
            var message = args.Arguments[1].ToString();
            var submessage = args.Arguments[2].ToString();
            ShowLoading(show, message, submessage);
            return null;
        }

        private JSValue callAddPhotoNET(object sender, JavascriptMethodEventArgs args)
        {
            // Every modal below is wrapped in DisableMainScope so the main grid is dimmed and
            // locked while it is open.
            if (MediaEL.Source == null)
            {
                DisableMainScope(true);
                MessageBox.Show("Escolha um Vídeo primeiro!");
                DisableMainScope(false);
                return null;
            }

            VideoPause();

            // An empty first argument, the latitude, is reported as a connection problem.
            if (string.IsNullOrWhiteSpace(args.Arguments[0].ToString()))
            {
                DisableMainScope(true);
                MessageBox.Show("PROBLEMA AO CONECTAR A INTERNET: Verifique a sua conexão e contate o suporte se persistir!");
                DisableMainScope(false);
                return null;
            }

            if (string.IsNullOrEmpty(_login) || string.IsNullOrEmpty(_password))
            {
                var loginWindow = new LoginWindow(this);
                DisableMainScope(true);
                loginWindow.ShowDialog();
                DisableMainScope(false);
                // A cancelled or closed login leaves the credentials empty, so the next request
                // asks again.
                if (!loginWindow.DialogResult.HasValue || !loginWindow.DialogResult.Value) return null;

                _login = loginWindow.txtLogin.Text;
                _password = loginWindow.txtPassword.Password;
                _clientId = loginWindow.ClientId;
            }
            var latitude = args.Arguments[0];
            var longitude = args.Arguments[1];

            var filePath1 = "";
            var filePath2 = "";
            var usingPath1 = false;
            var videoList = (List<VideoItem>) comboVideo.ItemsSource;
            // Videos are handled as pairs, items 0 and 1 or items 2 and 3, and usingPath1 tells
            // whether the selected video comes first in its pair. SelectedIndex 3 uses items 2 and
            // 3 with usingPath1 false.
            if (comboVideo.SelectedIndex < 2)
            {
                filePath1 = videoList[0].Path;
                try
                {
                    // With only one video in the pair, filePath2 stays empty.
                    filePath2 = videoList[1].Path;
                }
                catch (Exception)
                {
                }
                usingPath1 = comboVideo.SelectedIndex == 0;
            }
            else
            {
                filePath1 = videoList[2].Path;
                try
                {
                    filePath2 = videoList[3].Path;
                }
                catch (Exception)
                {
                }

                usingPath1 = comboVideo.SelectedIndex == 2;
            }
            DisableMainScope(true);
            // Longitude is passed before latitude, in the order the constructor takes them.
            var uploadWindow = new UploadWindow(this, _login, _password, _clientId, longitude.ToString(), latitude.ToString(),
                filePath1, filePath2, usingPath1, _lastVideoPosition);
            uploadWindow.ShowDialog();
            DisableMainScope(false);

            // The page gets no return value from this call.
            return null;
        }

        #endregion
    }
}
