/*
 * Starts the app on a menu page inside a navigation stack, which later pages are pushed onto; the
 * lifecycle hooks are empty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XMLsample
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new MenuPage());
		}

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
