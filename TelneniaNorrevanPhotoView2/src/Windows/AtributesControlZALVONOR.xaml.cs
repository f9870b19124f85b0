using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telnenia.Norrevan.PhotoView2.Windows
{
    public partial class AtributesControlZALVONOR : UserControl
    {
        /// <summary>
        /// Becomes true only for "Terrenos Baldios" or for a non-placeholder choice in comboDados.
        /// </summary>
        public bool IsReadyToSendData { get; set; }

        public AtributesControlZALVONOR()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All three lists start with the "-- Selecione --" placeholder at index 0, which
        /// ComboDados_OnSelectionChanged treats as not ready.
        /// </summary>
        private static readonly List<string> PeriodoList = new List<string>()
        {
            "-- Selecione --",
            "Diurno",
            "Noturno",
        };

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


        private void ComboIdentificacao_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Ambulante",
                "Bar e Restaurantes",
                "Calçadas",
                "Publicidade",
                "Terrenos Baldios"
            };

            ComboIdentificacao.ItemsSource = lista;
            ComboIdentificacao.SelectedIndex = 0;
        }

        private static readonly RoutedEvent AtributesControlEnabledEvent =
            EventManager.RegisterRoutedEvent("AtributesControlEnabled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AtributesControlZALVONOR));

        public event RoutedEventHandler AtributesControlEnabled
        {
            add { AddHandler(AtributesControlEnabledEvent, value); }
            remove { RemoveHandler(AtributesControlEnabledEvent, value); }
        }

        /// <summary>
        /// The placeholder at index 0 and "Terrenos Baldios" disable comboDados. The other types
        /// load a sub-list and require a choice from it.
        /// </summary>
        private void ComboIdentificacao_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;

            IsReadyToSendData = false;

            switch (comboBox.SelectedIndex)
            {
                case 0:
                    labelDados.IsEnabled = false;
                    comboDados.IsEnabled = false;

                    RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, false));
                    break;
                case 1:
                    //Ambulante
                    labelDados.IsEnabled = true;
                    labelDados.Content = "Período:";
                    comboDados.IsEnabled = true;
                    comboDados.ItemsSource = PeriodoList;

                    // Raises true as soon as a type is picked, before a sub-item is chosen. The
                    // reset at the end of this method then raises false again through
                    // ComboDados_OnSelectionChanged when the selection actually changes.
                    RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, true));
                    break;
                case 2:
                    //Bar e Restaurantes
                    labelDados.IsEnabled = true;
                    labelDados.Content = "Período:";
                    comboDados.IsEnabled = true;
                    comboDados.ItemsSource = PeriodoList;

                    RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, true));
                    break;
                case 3:
                    //Calçadas
                    labelDados.IsEnabled = true;
                    labelDados.Content = "Indício:";
                    comboDados.IsEnabled = true;
                    comboDados.ItemsSource = IndicioCalcadaList;

                    RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, true));
                    break;
                case 4:
                    //Publicidade
                    labelDados.IsEnabled = true;
                    labelDados.Content = "Indício:";
                    comboDados.IsEnabled = true;
                    comboDados.ItemsSource = IndicioPublicidadeList;

                    RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, true));
                    break;
                case 5:

                    //terrenos baldios
                    labelDados.IsEnabled = false;
                    comboDados.IsEnabled = false;
                    comboDados.SelectedIndex = 0;
                    // Waste ground needs no sub-item, so it is ready at once.
                    IsReadyToSendData = true;

                    RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, true));
                    break;
            }

            // Runs after the switch. Case 5 keeps comboDados' previous ItemsSource but has already
            // reset its index to 0 before setting the true values, so nothing fires here for it.
            comboDados.SelectedIndex = 0;
        }

        private void ComboDados_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also fires when ItemsSource is replaced and the selection becomes -1, which counts
            // as ready because -1 is not 0.
            IsReadyToSendData = comboDados.SelectedIndex != 0;

            RaiseEvent(new RoutedEventArgs(AtributesControlEnabledEvent, comboDados.SelectedIndex != 0));
        }
    }
}
