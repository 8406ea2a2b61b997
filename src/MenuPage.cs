/*
 * Menu page whose tap handlers either push an in-app page onto the navigation stack or hand an
 * external URI, such as a mail address or a social profile, to the platform. Pushed pages return
 * here with the back button, while external URIs open outside the app.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XMLsample
{
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            InitializeComponent();
            // The menu shows no navigation bar; pages pushed from it turn their own bar back on.
            NavigationPage.SetHasNavigationBar(this, false);
        }
        async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
			await Navigation.PushAsync(new XMLsamplePage()); 
		}
        void OnTapGestureRecognizerTapped2(object sender, EventArgs args)
        {
            // The mailto scheme makes the platform open a mail composer addressed to this
            // recipient.
            Device.OpenUri(new Uri("mailto:journalist@maritimewire.example"));
        }
        async void OnTapGestureRecognizerTapped3(object sender, EventArgs args)
        {
            // WebPage takes the address to load and the text it uses as its title.
            await Navigation.PushAsync(new WebPage("http://www.maritimewire.example/events/","Events and Training Courses"));
        }
        async void OnTapGestureRecognizerTapped4(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new WebPage("http://www.maritimewire.example/dnv-gl-maritime-academy-hellas/","DNV GL Maritime Academy Hellas"));
        }
        async void OnTapGestureRecognizerTapped5(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new WebPage("http://www.maritimewire.example/category/videos/","Videos"));
        }
        void FacebookTapped(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://www.facebook.com/MaritimeWire"));
        }
        void GoogleTapped(object sender, EventArgs args)
        {
			Device.OpenUri(new Uri("https://plus.google.com/+MaritimeWire"));
		}
        void LinkedinTapped(object sender, EventArgs args)
        {
			Device.OpenUri(new Uri("https://www.linkedin.com/in/maritimewire/"));
		}
        void TwitterTapped(object sender, EventArgs args)
        {
			Device.OpenUri(new Uri("https://twitter.com/MaritimeWire"));
		}
    }
}
