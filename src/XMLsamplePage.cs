/*
 * Lists articles read from a remote news sitemap and shows a random banner from a second remote
 * XML file. On the first appearance, OnAppearing runs ReadXml and then GetBanners behind a loading
 * dialog, and any exception either one throws is shown as an alert. ReadXml fills items and cats,
 * which the picker handler uses to filter the list. Tapping a row opens its link in WebPage.
 */
using System;
using System.Xml.Linq;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Acr.UserDialogs;

namespace XMLsample
{
    public partial class XMLsamplePage : ContentPage
    {
        List<PostItem> items = new List<PostItem>();
        List<string> cats = new List<string>();
        List<string> bannersList = new List<string>();
		/// <summary>
		/// This field is static, so the last picked index is shared by every instance of this page;
		/// the picker handler sets it before reading it.
		/// </summary>
		static int SelectedCategoryIndex = -1;
        
        bool loaded = false;

        public XMLsamplePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            this.Title = "Maritime Wire";

            listView.ItemTapped += async (sender, e) => {
                var item = (PostItem)e.Item;
                await Navigation.PushAsync(new WebPage(item.Link,item.Keywords)); 
                ((ListView)sender).SelectedItem = null; // de-select the row
            };

            catpicker.SelectedIndexChanged += (sender, e) =>
            {
                var picker = sender as Picker;
                SelectedCategoryIndex = picker.SelectedIndex;
				// Index 0 is the "All categories" entry added first in ReadXml, so it shows every
				// item; any other index N is matched against cats[N], so index 2 shows items whose
				// Keywords equal the second distinct keyword.
				if (picker.SelectedIndex == 0)
					listView.ItemsSource = items;
				else
					listView.ItemsSource = items.Where(x => x.Keywords == cats[SelectedCategoryIndex]);
            };

            webView.Navigating += (sender, e) => {
                // Any URL starting with http, which also covers https, is handed to the platform
                // and the in-view navigation is cancelled, so banner links open outside the app.
                if (e.Url.StartsWith("https", StringComparison.CurrentCultureIgnoreCase) || e.Url.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
                {
                    Device.OpenUri(new Uri(e.Url));
                    e.Cancel = true;
                }
            };
        }

        async Task ReadXml()
        {

            await Task.Yield();
            await Task.Delay(1000); //give some extra time to UI so that hideloading won't interfere and give us hour glass effect

            // XDocument.Load blocks while it fetches the URL, so it runs on a worker thread; the
            // namespaces below build element names in the {namespace}name form.
            XDocument contentXml = await Task.Run(() => XDocument.Load("http://www.maritimewire.example/sitemap-news.xml"));
            var sm = "http://www.sitemaps.org/schemas/sitemap/0.9";
            var news_ns = @"http://www.google.com/schemas/sitemap-news/0.9";
            var xml_image = "http://www.google.com/schemas/sitemap-image/1.1";

            // Each url element becomes one PostItem. Single throws if an entry lacks or repeats a
            // news title, keywords or publication_date, and that fails the whole load. Keywords
            // keeps only the text before the first comma, with a fixed label removed, so "A,B"
            // gives "A". The image falls back to "no_image.jpg" when there is no image loc.
            items = contentXml.Descendants($"{{{sm}}}url").Select(feed =>
            {
                return new PostItem
                {
                    Link = feed.Element($"{{{sm}}}loc").Value,
                    Title = feed.Descendants($"{{{news_ns}}}title").Single().Value,
                    Keywords = feed.Descendants($"{{{news_ns}}}keywords").Single().Value.Split(new char[] { ',' })[0].Replace("ΠρώτηΣελιδα", string.Empty),
                    publication_date = DateTime.Parse(feed.Descendants($"{{{news_ns}}}publication_date").Single().Value).ToString("g"),
                    image = feed.Descendants($"{{{xml_image}}}loc").FirstOrDefault().ElementValueNull()
                };
            }).ToList();

            cats.Add("All categories");
            cats.AddRange(items.Select(x => x.Keywords).Distinct().ToList());
            foreach (var cat in cats)
            {
                catpicker.Items.Add(cat);
            }
            catpicker.SelectedIndex = 0;
        }

        protected override async void OnAppearing()
        {
			if (!loaded  ) { 
                IProgressDialog view = UserDialogs.Instance.Loading("Loading");
                try
                {
                    await Task.Delay(1500);

                    await ReadXml();

                    await GetBanners();
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.Alert(ex.Message, Title);
                }
                finally
                {
                    if (view != null)
                        view.Dispose();
                }
			}
            loaded = true;
            base.OnAppearing();
        }

        async Task GetBanners()
        {
            using (HttpClient client = new HttpClient())
            {
                string response = await client.GetStringAsync("http://www.maritimewire.example/application/banners.xml");


                XDocument contentXml = XDocument.Parse(response);

                foreach (XElement feed in contentXml.Root.Elements("banner"))
                {
                    bannersList.Add(feed.Value);
                }
                //Remove first blank
                if (bannersList.Count < 2)
                    return;
                // The first banner element is dropped; with fewer than two there is nothing left,
                // so the WebView keeps its source. Next(0, Count) with three remaining banners
                // picks index 0, 1 or 2.
                bannersList.RemoveAt(0);
                var rnd = new Random();
                webView.Source = new HtmlWebViewSource
                {
                    Html = bannersList[rnd.Next(0,bannersList.Count)],
                };
            }
        }

    }

    /// <summary>
    /// Holds one sitemap entry as strings; publication_date is text already formatted with the "g"
    /// pattern, not a DateTime.
    /// </summary>
    public class PostItem
    {
        public PostItem()
        {
        }

        public string Link { get; set; }
        public string Title { get; set; }
        public string Keywords { get; set; }
        public string publication_date { get; set; }
        public string image { get; set; }

        public override string ToString()
        {
            return $"[Keywords={Keywords}]";
        }
    }
}
