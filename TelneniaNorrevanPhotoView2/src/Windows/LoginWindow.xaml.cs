using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telnenia.Norrevan.Sync.Lib;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace Telnenia.Norrevan.PhotoView2.Windows
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow
    {
        #region Propriedades

        private readonly MainWindow _parentWindow;

        private bool _loading;

        /// <summary>
        /// Setting this shows or hides the parent's loading overlay and locks the form, so every
        /// path that sets it must also clear it.
        /// </summary>
        protected bool IsLoading
        {
            get { return _loading; }
            set
            {
                _loading = value;
                if (value)
                {
                    _parentWindow.ShowLoading(true, "Autenticando no Norrevan",
                                              "Verificando a autenticidade do login e senha informados!");
                    mainGrid.IsEnabled = false;
                }
                else
                {
                    _parentWindow.ShowLoading(false);
                    mainGrid.IsEnabled = true;
                }
            }
        }

        public int ClientId { get; set; }

        #endregion

        #region Construtor

        public LoginWindow(MainWindow parentWindow)
        {
            InitializeComponent();
            // Esc closes the window, subject to OnClosing.
            PreviewKeyDown += HandleEsc;
            _parentWindow = parentWindow;
        }

        #endregion

        #region Eventos

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // While a login check is running the window refuses to close, so neither Esc nor the
            // close button can drop the pending result.
            e.Cancel = IsLoading;
        }

        /// <summary>
        /// Credentials are checked only when both fields are filled. A ClientId of zero or less
        /// leaves the dialog open, and this code shows no message.
        /// </summary>
        private async void BtnLogin_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                //Valida dados antes de efetuar o login
                if (string.IsNullOrWhiteSpace(txtLogin.Text))
                {
                    MessageBox.Show("Login é obrigatório!");
                    return;
                }
                if (string.IsNullOrWhiteSpace(txtPassword.Password))
                {
                    MessageBox.Show("Senha é obrigatória!");
                    return;
                }

                //Ativa a tela de loading
                IsLoading = true;

                //Tenta realizar o login
                ClientId = await SyncManager.VerifyAuthenticationParams(txtLogin.Text, txtPassword.Password);

                //Desativa a tela de loading
                IsLoading = false;

                //Caso tenha conseguido realizar o login, fecha o dialog
                if (ClientId > 0)
                    DialogResult = true;
            }
            catch (Exception ex)
            {
                //Desativa a tela de loading
                IsLoading = false;

                //Lança uma mensagem de erro
                var message = ex.Message;
                switch (message)
                {
                    // The service reports a bad login with this exact message text. Any other
                    // message is shown as is.
                    case "GC_INVALID_LOGIN_OR_PASSWORD":
                        MessageBox.Show("Login ou Senha inválidos!");
                        break;
                    default:
                        MessageBox.Show(ex.Message);
                        break;
                }
            }
        }

        #endregion
    }
}
