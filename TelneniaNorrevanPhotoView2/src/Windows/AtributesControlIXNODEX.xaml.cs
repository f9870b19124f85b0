using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telnenia.Norrevan.PhotoView2.Windows
{
    public partial class AtributesControlIXNODEX : UserControl
    {
        public AtributesControlIXNODEX()
        {
            InitializeComponent();
        }

        private static readonly RoutedEvent AtributesControlEnabledEvent =
            EventManager.RegisterRoutedEvent("AtributesControlEnabled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AtributesControlIXNODEX));

        public event RoutedEventHandler AtributesControlEnabled
        {
            add { AddHandler(AtributesControlEnabledEvent, value); }
            remove { RemoveHandler(AtributesControlEnabledEvent, value); }
        }

        public bool IsReadyToSendData { get; set; }

        /// <summary>
        /// Returns the labels of the checked boxes joined by commas, with no spaces. The order
        /// follows the checks in this method, not the XAML order, so "Outro" always comes last.
        /// Example: Buraco and Ponte caída checked gives "buraco,ponte caída". With nothing checked
        /// it returns an empty string.
        /// </summary>
        public string GetTipoList()
        {
            var tipoList = new List<string>();

            // IsChecked is nullable. Checking for null first keeps a three-state checkbox in the
            // indeterminate state from throwing on Value.
            if (ckBuraco.IsChecked != null)
                if (ckBuraco.IsChecked.Value)
                    tipoList.Add("buraco");

            if (ckFaltaSinalizacao.IsChecked != null)
                if (ckFaltaSinalizacao.IsChecked.Value)
                    tipoList.Add("falta de sinalização");

            if (ckDesmoronamento.IsChecked != null)
                if (ckDesmoronamento.IsChecked.Value)
                    tipoList.Add("desmoronamento");

            if (ckPerdaCamadaAsfaltica.IsChecked != null)
                if (ckPerdaCamadaAsfaltica.IsChecked.Value)
                    tipoList.Add("perda de camada asfaltica");

            if (ckPonteManutencao.IsChecked != null)
                if (ckPonteManutencao.IsChecked.Value)
                    tipoList.Add("ponte com problema de manutenção");

            if (ckPonteCaida.IsChecked != null)
                if (ckPonteCaida.IsChecked.Value)
                    tipoList.Add("ponte caída");

            if (ckViaInterrompida.IsChecked != null)
                if (ckViaInterrompida.IsChecked.Value)
                    tipoList.Add("via interrompida");

            if (ckOutro.IsChecked != null)
                if (ckOutro.IsChecked.Value)
                    tipoList.Add("Outro");


            int totalCount = tipoList.Count;
            string result = string.Empty;

            if (totalCount > 0)
            {
                for (int i = 0; i < totalCount; i++)
                {
                    result += tipoList[i];

                    // Puts a comma between items and none after the last one.
                    if (i != totalCount - 1)
                    {
                        result += ",";
                    }
                }
            }

            return result;
        }

    }
}
