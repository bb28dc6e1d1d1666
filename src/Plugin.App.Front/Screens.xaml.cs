/*
 * Code-behind that loads the Screens XAML markup through InitializeComponent.
 */
namespace Plugin.App.Front
{
    public partial class Screens
    {
        public Screens()
        {
            InitializeComponent();
        }
    }
}
