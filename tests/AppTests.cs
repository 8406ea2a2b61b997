using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace XMLsample.Tests
{
    /// <summary>
    /// The app's jobs, through new App() on the phone stand-in, with the site stand-in as its proxy.
    /// </summary>
    public class AppTests
    {
        static readonly string nl = Environment.NewLine;
        readonly StringWriter output = new StringWriter();
        readonly Phone phone;

        static AppTests()
        {
            // Port 0 makes the site pick a free port. Start returns that port, and the proxy is
            // built from it.
            HttpClient.DefaultProxy = new WebProxy($"http://127.0.0.1:{Site.Start(0)}");
        }

        public AppTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own output, its own
            // App, and its own menu shown before the test body runs.
            Console.SetOut(output);
            phone = new Phone();
            phone.Show().GetAwaiter().GetResult();
        }

        async Task Tap(string name)
        {
            // The first name starting with the given text wins. If none matches, FindIndex gives
            // -1, so Tap(0) throws an out-of-range error. The following Show renumbers the taps
            // for the new screen.
            await phone.Tap(phone.Names.FindIndex(n => n.StartsWith(name)) + 1);
            await phone.Show();
        }

        /// <summary>
        /// Single throws when the top page holds none or more than one view of type T.
        /// </summary>
        T View<T>() => Phone.Views(phone.Navigation.CurrentPage).OfType<T>().Single();

        List<PostItem> Listed() => ((IEnumerable<PostItem>)View<ListView>().ItemsSource).ToList();

        [Fact]
        public void StartShowsTheMenuInANavigationPageWithoutBar()
        {
            Assert.Same(Application.Current.MainPage, phone.Navigation);
            Assert.IsType<MenuPage>(phone.Navigation.CurrentPage);
            Assert.False(NavigationPage.GetHasNavigationBar(phone.Navigation.CurrentPage));
        }

        [Fact]
        public async Task ContactOpensMail()
        {
            await Tap("Contact");

            // The trailing newline proves that nothing follows the address on that line.
            Assert.Contains($"open mailto:journalist@maritimewire.example{nl}", output.ToString());
        }

        [Fact]
        public async Task MenuWebPagesLoadBehindTheIndicator()
        {
            foreach (var (name, url) in new[]
            {
                ("Events and Training Courses", "http://www.maritimewire.example/events/"),
                ("DNV GL Maritime Academy Hellas", "http://www.maritimewire.example/dnv-gl-maritime-academy-hellas/"),
                ("Videos", "http://www.maritimewire.example/category/videos/"),
            })
            {
                await Tap(name);

                Assert.Equal(name, Assert.IsType<WebPage>(phone.Navigation.CurrentPage).Title);
                Assert.Equal(url, ((UrlWebViewSource)View<WebView>().Source).Url);
                // The indicator is shown before the request and hidden only after the navigated
                // line has been printed.
                Assert.Contains($"[Loading...]{nl}navigated {url} Success{nl}[loading hidden]", output.ToString());
                // Popping and redrawing bring the menu's names back, so the next Tap can find
                // them.
                await phone.Navigation.PopAsync();
                await phone.Show();
            }
        }

        [Fact]
        public async Task SocialLinksOpenTheirUris()
        {
            foreach (var name in new[] { "Facebook", "Google+", "LinkedIn", "Twitter" })
                await Tap(name);

            Assert.Contains("open https://www.facebook.com/MaritimeWire", output.ToString());
            Assert.Contains("open https://plus.google.com/+MaritimeWire", output.ToString());
            Assert.Contains("open https://www.linkedin.com/in/maritimewire/", output.ToString());
            Assert.Contains("open https://twitter.com/MaritimeWire", output.ToString());
        }

        [Fact]
        public async Task NewsListsTheSitemapWithCategoriesAndABanner()
        {
            await Tap("News");

            var items = Listed();
            Assert.Equal(new[] { "Tanker orders rise", "Piraeus container traffic up", "Bulk rates steady", "New course for cadets" }, items.Select(i => i.Title));
            // The date is formatted with "g" in the current culture, so the expected text is built
            // the same way rather than written out.
            Assert.Equal(DateTime.Parse("2026-12-02T11:00:00+02:00").ToString("g"), items[1].publication_date);
            Assert.Equal("http://www.maritimewire.example/images/tanker.jpg", items[0].image);
            Assert.Equal("no_image.jpg", items[1].image);
            Assert.Equal(new[] { "All categories", "Shipping", "Ports", "Training" }, View<Picker>().Items);
            Assert.Contains($"[Loading...]{nl}[loading hidden]", output.ToString());
            // Passes when the banner HTML equals either one of these two anchors.
            Assert.Contains(((HtmlWebViewSource)View<WebView>().Source).Html, new[]
            {
                "<a href=\"https://www.shipyard.example/\">Shipyard</a>",
                "<a href=\"http://www.bunkers.example/offers\">Bunkers</a>",
            });
        }

        [Fact(Timeout = 30000)]
        public async Task NewsHidesTheIndicatorAndTellsWhenTheSiteFails()
        {
            var site = HttpClient.DefaultProxy;
            // Nothing is expected to listen on this loopback port, so every request made while
            // this proxy is set fails.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
            try
            {
                await Tap("News");
            }
            finally
            {
                HttpClient.DefaultProxy = site;
            }

            // The alert must come between showing and hiding the indicator.
            Assert.Matches($@"\[Loading\.\.\.\]{nl}\[Maritime Wire: .+\]{nl}\[loading hidden\]", output.ToString());
        }

        [Fact]
        public async Task PickingACategoryFiltersTheList()
        {
            await Tap("News");
            // This matches the picker item, because no row name starts with "Shipping".
            await Tap("Shipping");

            Assert.Equal(new[] { "Tanker orders rise", "Bulk rates steady" }, Listed().Select(i => i.Title));
            await Tap("All categories");
            Assert.Equal(4, Listed().Count);
        }

        [Fact]
        public async Task TappingARowOpensTheArticleUnderItsCategory()
        {
            await Tap("News");
            // The list is kept because, after the tap, the top page is the article's WebPage.
            var list = View<ListView>();
            await Tap("Piraeus container traffic up");

            Assert.Equal("Ports", Assert.IsType<WebPage>(phone.Navigation.CurrentPage).Title);
            Assert.Contains("navigated http://www.maritimewire.example/news/piraeus-traffic.html Success", output.ToString());
            Assert.Null(list.SelectedItem);
        }

        [Fact]
        public async Task BannerLinksOpenOutsideTheApp()
        {
            await Tap("News");
            // Single also proves that the banner holds exactly one link. Substring(5) drops the
            // "link " prefix.
            var link = phone.Names.Single(n => n.StartsWith("link ")).Substring(5);
            await Tap("link ");

            // The link is handed to the system and then cancelled inside the web view.
            Assert.Contains($"open {link}{nl}cancelled {link}", output.ToString());
            // Navigation to about:blank must not be cancelled, so the web view can still load its
            // own content.
            var blank = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = "about:blank" }, "about:blank");
            View<WebView>().SendNavigating(blank);
            Assert.False(blank.Cancel);
        }
    }
}
