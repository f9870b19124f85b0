using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telnenia.Norrevan.PhotoView2.Windows
{
    public partial class AtributesControlTorvitixAdm : UserControl
    {
        /// <summary>
        /// Set to false on every identification change. Nothing in this panel ever sets it to true,
        /// so it stays false after any selection.
        /// </summary>
        public bool IsReadyToSendData { get; set; }

        public AtributesControlTorvitixAdm()
        {
            InitializeComponent();

        }

        /// <summary>
        /// The two static lists are not bound to any control in this panel.
        /// </summary>
        private static readonly List<string> IndicioPublicidadeList = new List<string>()
        {
            "-- Selecione --",
            "Faixa na parede do estabelecimento",
            "Banner",
            "Publicidade pintada em muro",
            "Publicidade excedente",
            "Cavaletes com anúncio",
            "Toldo fixo",
            "Anúncio no primeiro andar ou superior",
        };

        private static readonly List<string> IndicioCalcadaList = new List<string>()
        {
            "-- Selecione --",
            "Demarcação irregular de garagem",
            "Material e resíduo de construção",
            "Mercadorias e mostruários",
            "Propaganda na calçada",
            "Defensa ou gradil improvisados",
            "Desnível irregular",
            "Caçambas na calçada",
            "Árvores e plantas"
        };

        /// <summary>
        /// Bubbling event. The RoutedEventArgs source carries a bool that says whether the
        /// surrounding window should enable its send controls.
        /// </summary>
        private static readonly RoutedEvent AtributesControlEnabledEvent =
            EventManager.RegisterRoutedEvent("AtributesControlEnabled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AtributesControlTorvitixAdm));

        public event RoutedEventHandler AtributesControlEnabled
        {
            add { AddHandler(AtributesControlEnabledEvent, value); }
            remove { RemoveHandler(AtributesControlEnabledEvent, value); }
        }


        /// <summary>
        /// Index 0 is the "** Selecione **" placeholder. Setting SelectedIndex to 0 fires
        /// SelectionChanged, which collapses the field group and raises the event with false.
        /// </summary>
        private void ComboIdentificacao_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Ponto de PGV",
                "Ponto de Imóvel"
            };

            ComboIdentificacao.ItemsSource = lista;
            ComboIdentificacao.SelectedIndex = 0;
        }

        private void ComboIdentificacao_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;

            // The flag is cleared before the switch, so any index the switch doesn't handle leaves
            // it false.
            IsReadyToSendData = false;

            switch (comboBox.SelectedIndex)
            {
                case 0:
                    GrupoCampos.Visibility = Visibility.Collapsed;
                    RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, false));
                    break;
                case 1:
                    GrupoCampos.Visibility = Visibility.Visible;
                    LabelNome.Content = "Nome:";
                    RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, true));
                    break;
                case 2:
                    GrupoCampos.Visibility = Visibility.Visible;
                    LabelNome.Content = "Inscrição:";
                    // Both points raise true. The flag still stays false, so a listener must read
                    // the event source and not IsReadyToSendData.
                    RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, true));
                    break;
            }
        }

    }
}
