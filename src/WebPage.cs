/*
 * Shows one web address in a WebView under the given title, with a loading indicator that stays up
 * until a navigation in the view finishes.
 */
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XMLsample
{
    public partial class WebPage : ContentPage
    {
        public WebPage(string url,string category)
        {
            InitializeComponent ();
            this.Title = category;
            UserDialogs.Instance.ShowLoading("Loading");
            NavigationPage.SetHasNavigationBar(this, true);
            this.webcontrol.Source = url;
            webcontrol.Navigated += (sender, e) =>
            {
                UserDialogs.Instance.HideLoading();
            };
		}
	}
}
