namespace Telnenia.Norrevan.PhotoView2
{
    ///	<summary>
    ///	    Interação lógica para App.xaml
    ///	</summary>
    public partial class App
    {
    }
}
