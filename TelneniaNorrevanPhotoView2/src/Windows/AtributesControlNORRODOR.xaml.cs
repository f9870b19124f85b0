using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telnenia.Norrevan.PhotoView2.Windows
{
    public partial class AtributesControlNORRODOR : UserControl
    {
        public AtributesControlNORRODOR()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bubbling event whose source is a bool. No method in this class raises it, and
        /// IsReadyToSendData is never assigned here.
        /// </summary>
        private static readonly RoutedEvent AtributesControlEnabledEvent =
            EventManager.RegisterRoutedEvent("AtributesControlEnabled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AtributesControlNORRODOR));

        public event RoutedEventHandler AtributesControlEnabled
        {
            add { AddHandler(AtributesControlEnabledEvent, value); }
            remove { RemoveHandler(AtributesControlEnabledEvent, value); }
        }

        public bool IsReadyToSendData { get; set; }

        /// <summary>
        /// Registered in XAML, so the method must keep this signature even though the body is
        /// empty.
        /// </summary>
        private void DataOcorrencia_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Index 0 is the placeholder. The trailing "" entry shows up as a blank row that can be
        /// selected.
        /// </summary>
        private void ComboSituacao_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Conformidade",
                "Conformidade com recomendação",
                "Não conformidade",
                "",
            };

            ComboSituacao.ItemsSource = lista;
            ComboSituacao.SelectedIndex = 0;
        }

        /// <summary>
        /// The order of this list sets the index of each type, counting the placeholder at index 0.
        /// </summary>
        private void ComboTipo_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "Talude",
                "Erosão",
                "Bueiro",
                "Sistema de drenagem",
                "Ponte",
                "Fauna",
                "Sinalização",
                "Material Lenhoso",
                "Avanço de Supressão Vegetal",
                "Limite de APP",
                "Vazamento de óleo",
                "Resíduos",
                "Saúde e Segurança",
                "Trecho Sem Intervenção",
            };

            ComboTipo.ItemsSource = lista;
            ComboTipo.SelectedIndex = 0;
        }

        /// <summary>
        /// The entries are not sorted, and the last one is an empty string that can be selected as
        /// a blank row. Keep the placeholder at index 0.
        /// </summary>
        private void ComboIc_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> lista = new List<string>()
            {
                "** Selecione **",
                "001/2008",
                "002/2011",
                "002/2013",
                "003/2014",
                "013/2013",
                "017/2013",
                "018/2013",
                "025/2013",
                "049/2013",
                "070/2014",
                "077/2009",
                "078/2009",
                "079/2009",
                "110/2009",
                "112/2012",
                "115/2009",
                "116/2009",
                "117/2009",
                "118/2009",
                "133/2013",
                "135/2013",
                "136/2013",
                "137/2013",
                "138/2013",
                "139/2013",
                "140/2013",
                "170/2013",
                "172/2013",
                "173/2014",
                "183/2014",
                "236/2013",
                "239/2013",
                "242/2013",
                "247/2013",
                "248/2013",
                "250/2013",
                "251/2013",
                "253/2013",
                "264/2013",
                "265/2013",
                "292/2014",
                "324/2013",
                "325/2013",
                "374/2010",
                "492/2010",
                "493/2010",
                "039/2014",
                "011/2011",
                "198/2014",
                "203/1993",
                "479/2010",
                "312/2014",
                "040/2014",
                "288/2012",
                "509/2010",
                "094/2009",
                "016/2013",
                ""
            };

            ComboIc.ItemsSource = lista;
            ComboIc.SelectedIndex = 0;
        }
    }
}
