using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telnenia.Norrevan.PhotoView2.Windows
{
    public partial class AtributesControlPmTorvitix : UserControl
    {
        public AtributesControlPmTorvitix()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bubbling event whose source is a bool. No method in this class raises it.
        /// </summary>
        private static readonly RoutedEvent AtributesControlEnabledEvent =
            EventManager.RegisterRoutedEvent("AtributesControlEnabled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AtributesControlPmTorvitix));

        public event RoutedEventHandler AtributesControlEnabled
        {
            add { AddHandler(AtributesControlEnabledEvent, value); }
            remove { RemoveHandler(AtributesControlEnabledEvent, value); }
        }

        /// <summary>
        /// Never assigned in this class, so it stays false.
        /// </summary>
        public bool IsReadyToSendData { get; set; }

        /// <summary>
        /// Every combo loader puts the "** Selecione **" placeholder at index 0 and selects it, so
        /// index 0 always means nothing has been chosen yet.
        /// </summary>
        private void ComboTipo_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Comércio",
                "Serviço",
                "Indústria",
                "Terreno"
            };

            ComboTipo.ItemsSource = lista;
            ComboTipo.SelectedIndex = 0;
        }

        /// <summary>
        /// "Sim" is index 1 and "Não" is index 2. Reordering the list changes what each index means
        /// to any code that reads SelectedIndex.
        /// </summary>
        private void ComboIndicioConstrucao_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Sim",
                "Não",
            };

            ComboIndicioConstrucao.ItemsSource = lista;
            ComboIndicioConstrucao.SelectedIndex = 0;
        }

        private void ComboSituacaoTerreno_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Possui muro",
                "Limpo",
                "Sem Muro",
                "Com calçada",
                "Sem calçada",
                "Cadeira na calçada de bar"
            };

            ComboSituacaoTerreno.ItemsSource = lista;
            ComboSituacaoTerreno.SelectedIndex = 0;
        }

        private void ComboSituacaoCalcada_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Gradil Improvisado",
                "Mercadorias e propagandas na calçada",
                "Rampa acima do nível da calçada",
                "Sem calçada",
            };

            ComboSituacaoCalcada.ItemsSource = lista;
            ComboSituacaoCalcada.SelectedIndex = 0;
        }

        private void ComboAmbulantes_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Sim",
                "Não",
            };

            ComboAmbulantes.ItemsSource = lista;
            ComboAmbulantes.SelectedIndex = 0;
        }

        private void ComboRestaurante_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Sim",
                "Não",
            };

            ComboRestaurante.ItemsSource = lista;
            ComboRestaurante.SelectedIndex = 0;
        }

        /// <summary>
        /// These options are alphabetical, unlike IndicioPublicidadeList in the other panels, so
        /// the same text sits at a different index here.
        /// </summary>
        private void ComboPublicidade_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Anúncio no primeiro andar ou superior",
                "Banner",
                "Cavaletes com anúncio",
                "Faixa na parede do estabelecimento",
                "Publicidade excedente",
                "Publicidade pintada em muro",
                "Toldo fixo",

            };

            ComboPublicidade.ItemsSource = lista;
            ComboPublicidade.SelectedIndex = 0;
        }
    }
}
