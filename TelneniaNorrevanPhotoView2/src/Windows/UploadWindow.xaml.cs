using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Telnenia.Norrevan.Sync.Lib;
using Telnenia.Norrevan.PhotoView2.Models;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace Telnenia.Norrevan.PhotoView2.Windows
{
    /// <summary>
    /// Interaction logic for UploadWindow.xaml
    /// </summary>
    public partial class UploadWindow
    {
        #region Propriedades

        private readonly string _login;

        private readonly bool _usingPath1;

        private readonly string _password;

        private readonly string _longitude;

        private readonly string _latitude;

        private readonly string _filePath1;

        private readonly string _filePath2;

        private readonly double _videoPosition;

        private readonly List<PhotoItem> _photoList;

        private readonly MainWindow _parentWindow;

        private bool _loading;

        /// <summary>
        /// Upload stage: 0 encodes frames, 1 creates the point, 2 uploads, and anything higher
        /// closes the dialog. A failed stage leaves this unchanged, so pressing Enviar again
        /// resumes there.
        /// </summary>
        private int _uploadStep;

        private List<string> _tempPathList;

        /// <summary>
        /// Photo Ids start at 1 and only grow, so a removed Id is not reused.
        /// </summary>
        private int _sequence = 1;

        /// <summary>
        /// Starts as two zeros and is replaced by the identifiers CreateNorrevanPoint returns.
        /// Every photo upload sends it, which is why the point is created before any upload.
        /// </summary>
        private List<int> _norrevanIdentifiers = new List<int> {0, 0};

        private AtributesControlIXNODEX _controlIxnodex;
        private AtributesControlNORRODOR _controlNorrodor;
        private AtributesControlZALVONOR _controlZalvonor;
        private AtributesControlPmTorvitix _controlPmTorvitix;
        private AtributesControlTorvitixAdm _controlTorvitixAdm;

        protected bool IsLoading
        {
            get { return _loading; }
            set
            {
                _loading = value;
                if (value)
                {
                    _parentWindow.ShowLoading(true);
                    mainGrid.IsEnabled = false;
                }
                else
                {
                    _parentWindow.ShowLoading(false);
                    mainGrid.IsEnabled = true;
                }
            }
        }

        private readonly int _clientId;

        #endregion

        #region Construtor

        public UploadWindow(MainWindow parentWindow, string login, string password, int clientId,
                            string longitude, string latitude,
                            string filePath1, string filePath2,
                            bool usingPath1, double videoPosition)
        {
            InitializeComponent();
            _parentWindow = parentWindow;
            _login = login;
            _password = password;
            _clientId = clientId;
            _longitude = longitude;
            _latitude = latitude;
            _filePath1 = filePath1;
            _filePath2 = filePath2;
            _usingPath1 = usingPath1;
            _videoPosition = videoPosition;
            PreviewKeyDown += HandleEsc;

            #region PhotoList

            _photoList = new List<PhotoItem>();
            lstPhoto.ItemsSource = _photoList;
            // The list always starts with one photo at the current video position. Remove stays
            // disabled while only one is left, so the UI never empties it.
            BtnAdd_OnClick(null, null);

            #endregion

            LoadDataFields(clientId);
        }

        #endregion

        #region Eventos

        //Carrega os campos pelo client_Id (TEMPORÁRIO)
        private void LoadDataFields(int clientId)
        {
            // Each listed client id adds one attributes control. Any other id adds none.
            switch (clientId)
            {
                case 11:
                    _controlIxnodex = new AtributesControlIXNODEX();
                    this.StackPanel.Children.Add(_controlIxnodex);
                    break;


                case 42:
                    _controlZalvonor = new AtributesControlZALVONOR();
                    this.StackPanel.Children.Add(_controlZalvonor);
                    break;

                case 432:
                    _controlNorrodor = new AtributesControlNORRODOR();
                    this.StackPanel.Children.Add(_controlNorrodor);
                    break;

                case 459:
                    _controlTorvitixAdm = new AtributesControlTorvitixAdm();
                    this.StackPanel.Children.Add(_controlTorvitixAdm);
                    break;

                case 461:
                    _controlPmTorvitix = new AtributesControlPmTorvitix();
                    this.StackPanel.Children.Add(_controlPmTorvitix);
                    break;
            }
        }

        private void ControlZalvonorOnAtributesControlEnabled(object sender, RoutedEventArgs routedEventArgs)
        {
        }


        private void HandleEsc(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                Close();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = IsLoading;
        }

        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            var added = new PhotoItem
            {
                Id = _sequence++,
                IsFrontal = _usingPath1,
                Path = _usingPath1 ? _filePath1 : _filePath2,
                Position = _videoPosition,
            };

            _photoList.Add(added);
            lstPhoto.Items.Refresh();
            btnRem.IsEnabled = _photoList.Count > 1;
            lstPhoto.SelectedIndex = _photoList.Count - 1;
        }

        private void BtnRem_OnClick(object sender, RoutedEventArgs e)
        {
            var idx = lstPhoto.SelectedIndex;
            _photoList.RemoveAt(idx);
            lstPhoto.Items.Refresh();
            btnRem.IsEnabled = _photoList.Count > 1;
            // Selects the previous item, or the first one when the first was removed.
            lstPhoto.SelectedIndex = Math.Max(idx - 1, 0);
        }

        private void LstPhoto_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A refresh or removal can leave nothing selected. Setting index 0 raises this event
            // again with an item, and the handlers below need that because they cast SelectedItem
            // without a null check.
            if (lstPhoto.SelectedIndex < 0)
            {
                lstPhoto.SelectedIndex = 0;
                return;
            }
            var selectedItem = (PhotoItem)lstPhoto.SelectedItem;
            lstPhoto.ScrollIntoView(selectedItem);
            LoadVideoSettings(selectedItem);
            // Checking a radio button that was unchecked runs its Checked handler, which sets Path
            // for that camera and reloads the video.
            if (selectedItem.IsFrontal)
                rdbFrontal.IsChecked = true;
            else
                rdbDiagonal.IsChecked = true;
        }


        private void btnVideoBackward_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = (PhotoItem)lstPhoto.SelectedItem;
            // Steps 0.2 s back, clamped to 0 and, once the duration is known, to its end; e.g. 0.1
            // becomes 0.
            var position = Math.Max(selectedItem.Position - 0.2, 0);
            if (videoPlayer.NaturalDuration.HasTimeSpan)
            {
                position = Math.Min(videoPlayer.NaturalDuration.TimeSpan.TotalSeconds, position);
            }
            selectedItem.Position = position;
            videoPlayer.Position = TimeSpan.FromSeconds(position);
            lstPhoto.Items.Refresh();
        }

        private void btnVideoForward_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = (PhotoItem)lstPhoto.SelectedItem;
            // Steps 0.2 s forward, clamped to the video length when known; e.g. 29.9 in a 30.0 s
            // video becomes 30.0.
            var position = Math.Max(selectedItem.Position + 0.2, 0);
            if (videoPlayer.NaturalDuration.HasTimeSpan)
            {
                position = Math.Min(videoPlayer.NaturalDuration.TimeSpan.TotalSeconds, position);
            }
            selectedItem.Position = position;
            videoPlayer.Position = TimeSpan.FromSeconds(position);
            lstPhoto.Items.Refresh();
        }

        private void RdbFrontal_OnChecked(object sender, RoutedEventArgs e)
        {
            var selectedItem = (PhotoItem)lstPhoto.SelectedItem;
            selectedItem.IsFrontal = true;
            selectedItem.Path = _filePath1;
            LoadVideoSettings(selectedItem);
            lstPhoto.Items.Refresh();
        }

        private void RdbDiagonal_OnChecked(object sender, RoutedEventArgs e)
        {
            var selectedItem = (PhotoItem)lstPhoto.SelectedItem;
            selectedItem.IsFrontal = false;
            selectedItem.Path = _filePath2;
            LoadVideoSettings(selectedItem);
            lstPhoto.Items.Refresh();
        }

        private void LoadVideoSettings(PhotoItem photo)
        {
            // With manual loading, Play then Pause opens the media and leaves it paused, so the
            // seek below shows a still frame. The stored position is then read back from the
            // player.
            videoPlayer.Source = new Uri(photo.Path);
            videoPlayer.Play();
            videoPlayer.Pause();
            videoPlayer.Position = TimeSpan.FromSeconds(photo.Position);
            photo.Position = videoPlayer.Position.TotalSeconds;
        }

        private async void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Blocks a second start while a run is in progress.
            if (IsLoading) return;

            //verificar se o campo banco de dados esta preenchido
            if (_controlZalvonor != null)
            {
                if (!_controlZalvonor.IsReadyToSendData)
                {
                    System.Windows.MessageBox.Show("Existe uma opção não selecionada. Tente novamente.");
                    return;
                }
                _controlZalvonor.comboDados.IsEnabled = false;

            }

            // These stay disabled even after a failure, so the photo list and positions are fixed
            // once the first attempt starts.
            btnAdd.IsEnabled = false;
            btnRem.IsEnabled = false;
            rdbFrontal.IsEnabled = false;
            rdbDiagonal.IsEnabled = false;
            btnVideoBackward.IsEnabled = false;
            btnVideoForward.IsEnabled = false;
            IsLoading = true;

            try
            {
                // Authentication runs on every attempt, before resuming at the current step.
                await SyncManager.Authenticate(_login, _password);
                ExecuteNextStep();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                IsLoading = false;
            }
        }

        private void ExecuteNextStep()
        {
            switch (_uploadStep)
            {
                case 0:
                    // Re-entering step 0 clears the list, so all frames are encoded again.
                    _tempPathList = new List<string>();
                    EncodeNextImage();
                    break;
                case 1:
                    GenerateNorrevanPoint();
                    break;
                case 2:
                    UploadNextPhoto();
                    break;
                default:
                    IsLoading = false;
                    DialogResult = true;
                    break;
            }
        }

        private async void UploadNextPhoto()
        {
            try
            {
                var idx = 0;
                var count = _tempPathList.Count;

                while (true)
                {
                    // Entries are nulled once sent, so a retry after a failure skips the photos
                    // already uploaded.
                    while (idx < count)
                    {
                        if (!string.IsNullOrEmpty(_tempPathList[idx])) break;
                        idx++;
                    }

                    if (idx == count)
                    {
                        _uploadStep++;
                        ExecuteNextStep();
                        return;
                    }

                    // Progress counts over the whole list, e.g. "Enviando foto 3/4".
                    _parentWindow.ShowLoading(true, "Enviando fotos", "Enviando foto " + (idx + 1) + "/" + count);

                    // The photo name is the current culture's short date, a dash and the 1-based
                    // position, e.g. the third photo ends in -3.
                    await SyncManager.UploadPhoto(this._norrevanIdentifiers, _tempPathList[idx],
                                                  DateTime.Now.ToString("d") + "-" + (idx + 1));
                    _tempPathList[idx] = null;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                IsLoading = false;
            }
        }

        private async void GenerateNorrevanPoint()
        {
            // Exactly one branch runs, chosen by the control LoadDataFields created. Each moves on
            // to the upload step only after the point is created.
            if (_controlZalvonor != null)
            {
                try
                {
                    var dateString = DateTime.Now.ToString("d");

                    var registers = new List<object> { dateString };
                    // At index 5 of ComboIdentificacao the comboDados value is left out, so only
                    // the date is sent.
                    if (_controlZalvonor.ComboIdentificacao.SelectedIndex != 5)
                    {
                        registers.Add(_controlZalvonor.comboDados.SelectedItem as string);
                    }

                    var type = _controlZalvonor.ComboIdentificacao.SelectedItem as string;
                    this._norrevanIdentifiers = await SyncManager.CreateNorrevanPoint(_longitude, _latitude, type,
                                                                                      registers, _clientId);

                    _uploadStep++;
                    ExecuteNextStep();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                    IsLoading = false;
                }
            }
            else if (_controlIxnodex != null)
            {
                try
                {
                    var registers = new List<object>
                    {
                        _controlIxnodex.GetTipoList(),
                        _controlIxnodex.txDescricao.Text
                    };


                    this._norrevanIdentifiers = await SyncManager.CreateNorrevanPoint(_longitude, _latitude, "Demanda",
                                                                                      registers, _clientId);

                    _uploadStep++;
                    ExecuteNextStep();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    IsLoading = false;
                }
            }
            else if (_controlNorrodor != null)
            {
                try
                {
                    // An unset date gives an empty string, since Nullable.ToString returns that
                    // when there is no value.
                    List<object> registers = new List<object>
                    {
                        _controlNorrodor.ComboTipo.SelectedItem as string,
                        _controlNorrodor.ComboSituacao.SelectedItem as string,
                        _controlNorrodor.TxDescricao.Text,
                        _controlNorrodor.DataOcorrencia.SelectedDate.ToString(),
                        _controlNorrodor.ComboIc.SelectedItem as string

                    };

                    this._norrevanIdentifiers = await SyncManager.CreateNorrevanPoint(_longitude, _latitude, "Ocorrência",
                                                                                      registers, _clientId);

                    _uploadStep++; ExecuteNextStep();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    IsLoading = false;
                }
            }
            else if (_controlPmTorvitix != null)
            {
                try
                {
                    List<object> registers = new List<object>
                    {
                        _controlPmTorvitix.ComboTipo.SelectedItem as string,
                        _controlPmTorvitix.ComboIndicioConstrucao.SelectedItem as string,
                        _controlPmTorvitix.ComboSituacaoCalcada.SelectedItem as string,
                        _controlPmTorvitix.ComboSituacaoTerreno.SelectedItem as string,
                        _controlPmTorvitix.ComboPublicidade.SelectedItem as string,
                        _controlPmTorvitix.ComboRestaurante.SelectedItem as string,
                        _controlPmTorvitix.ComboAmbulantes.SelectedItem as string
                    };

                    this._norrevanIdentifiers = await SyncManager.CreateNorrevanPoint(_longitude, _latitude, "Ponto de Interesse",
                                                                                      registers, _clientId);

                    _uploadStep++; ExecuteNextStep();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    IsLoading = false;
                }
            }
            else if (_controlTorvitixAdm != null)
            {
                try
                {
                    // Falls back to today's short date when no date is picked.
                    var date = _controlTorvitixAdm.DataRegistro.SelectedDate?.ToString("d") ?? DateTime.Now.ToString("d");
                    List<object> registers = new List<object>
                    {
                        _controlTorvitixAdm.TxNome.Text,
                        date,
                        _controlTorvitixAdm.TxObs.Text
                    };

                    var type = _controlTorvitixAdm.ComboIdentificacao.SelectedItem as string;
                    this._norrevanIdentifiers = await SyncManager.CreateNorrevanPoint(_longitude, _latitude, type,
                                                                                      registers, _clientId);

                    _uploadStep++;
                    ExecuteNextStep();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    IsLoading = false;
                }
            }

        }

        private void EncodeNextImage()
        {


            // The number of encoded files is the index of the next photo.
            // ScreenshotPlayer_OnMediaOpened appends a file and calls back here, which is how
            // encoding continues.
            var idx = _tempPathList.Count;
            if (idx == _photoList.Count)
            {
                _uploadStep++;
                ExecuteNextStep();
                return;
            }
            _parentWindow.ShowLoading(true, "Gerando fotos", "Encodando foto " + (idx + 1) + "/" + _photoList.Count);
            var photo = _photoList[idx];
            // Clearing Source first makes a new Uri with the same path count as a change. That way
            // MediaOpened fires again when consecutive photos come from one video.
            screenshotPlayer.Source = null;
            screenshotPlayer.Source = new Uri(photo.Path);
            screenshotPlayer.Play();
            screenshotPlayer.Pause();
            screenshotPlayer.Position = TimeSpan.FromSeconds(photo.Position);
        }

        private async Task<bool> TakeANap(int delay)
        {
            await Task.Delay(delay);
            return true;
        }

        private async void ScreenshotPlayer_OnMediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                var wait = 0;
                // Waits for layout to give the player a height, polling every 100 ms and failing
                // after about 10 s.
                while (screenshotPlayer.ActualHeight < 1)
                {
                    if (wait > 10000) throw new Exception("Timeout do carregamento do video");
                    wait += 100;
                    await TakeANap(100);
                }
                // Capture waits a fixed 1.5 s after layout. Nothing else here waits for the seek
                // set in EncodeNextImage to show.
                await TakeANap(1500);
                // Native over displayed height, e.g. 1080 / 540 gives 2.
                var ratio = screenshotPlayer.NaturalVideoHeight / screenshotPlayer.ActualHeight;

                // Each frame goes to a new, randomly named .jpg in the temp folder.
                var filePath = Path.GetTempPath() + Path.GetRandomFileName() + ".jpg";
                var screenShot = ScreenShot.GetScreenShot(screenshotPlayer, ratio, 90);
                var binWriter = new BinaryWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite));
                binWriter.Write(screenShot);
                binWriter.Close();
                _tempPathList.Add(filePath);
                EncodeNextImage();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // On failure the step stays the same, so if it was 0 the next attempt re-encodes
                // from the first photo.
                IsLoading = false;
            }
        }

        #endregion
    }
}
