// Stand-in for the phone that hosts the app: a console program, not a phone. It does the host's part:
// Xamarin.Forms' platform services, new App(), the top page shown as text, taps typed as numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XMLsample;

namespace Stubs
{
    /// <summary>
    /// Acts as the host platform for the app. The constructor installs itself as Xamarin.Forms'
    /// platform services before it creates App, so that App's constructor can use them, and it then
    /// keeps the NavigationPage that App sets as its main page. Main reads one typed line at a
    /// time. A number taps the matching entry, b pops a page, q or end of input quits, and an empty
    /// line only redraws. Show does the redrawing: it raises Appearing and Disappearing when the
    /// top page changes, loads URL web views, waits for the loading indicator to hide, and
    /// renumbers what can be tapped, which Tap then indexes.
    /// </summary>
    public class Phone : IPlatformServices, ISystemResourcesProvider, IIsolatedStorageFile
    {
        static readonly HttpClient http = new HttpClient();
        readonly List<Func<Task>> taps = new List<Func<Task>>();
        Page shown;

        public NavigationPage Navigation { get; }

        /// <summary>
        /// What each numbered tap of the screen last shown is, by its number less one.
        /// </summary>
        public List<string> Names { get; } = new List<string>();

        public Phone()
        {
            Device.PlatformServices = this;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            var app = new App();
            app.SendStart();
            Navigation = (NavigationPage)app.MainPage;
        }

        static async Task Main()
        {
            var phone = new Phone();
            await phone.Show();
            for (var line = Console.ReadLine(); line != null && line != "q"; line = Console.ReadLine())
            {
                if (line == "b")
                    await phone.Navigation.PopAsync();
                else if (int.TryParse(line, out var number) && number >= 1 && number <= phone.taps.Count)
                    await phone.Tap(number);
                else if (line != "")
                {
                    Console.WriteLine($"no tap {line}: type a number, b, q or an empty line");
                    continue;
                }
                await phone.Show();
            }
        }

        /// <summary>
        /// Shows the page on top of the navigation stack, as a phone does, and numbers what can be tapped.
        /// </summary>
        public async Task Show()
        {
            var top = Navigation.CurrentPage;
            if (top != shown)
            {
                shown?.SendDisappearing();
                shown = top;
                top.SendAppearing();
                foreach (var web in Views(top).OfType<WebView>().Where(w => w.Source is UrlWebViewSource))
                    await Navigate(web, ((UrlWebViewSource)web.Source).Url);
            }
            while (UserDialogs.Instance.IsShowing)
                await Task.Delay(50);
            taps.Clear();
            Names.Clear();
            Console.WriteLine($"== {top.Title} ==");
            foreach (var view in Views(top))
            {
                if (view is Label label)
                {
                    var tap = label.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap == null)
                        Console.WriteLine(label.Text);
                    else
                        Add(label.Text, () => tap.SendTapped(label));
                }
                else if (view is Picker picker)
                {
                    Console.WriteLine($"{picker.Title}: {picker.SelectedItem}");
                    for (var i = 0; i < picker.Items.Count; i++)
                    {
                        var index = i;
                        Add(picker.Items[i], () => picker.SelectedIndex = index);
                    }
                }
                else if (view is ListView list)
                {
                    for (var i = 0; i < list.TemplatedItems.Count; i++)
                    {
                        var index = i;
                        var cell = (ImageCell)list.TemplatedItems[i];
                        Add($"{cell.Text} | {cell.Detail} | {cell.ImageSource}", () => list.NotifyRowTapped(index, null));
                    }
                }
                else if (view is WebView web && web.Source is HtmlWebViewSource html)
                {
                    Console.WriteLine($"web: {html.Html}");
                    foreach (Match link in Regex.Matches(html.Html ?? "", "href=\"([^\"]*)\""))
                        Add($"link {link.Groups[1].Value}", () => Navigate(web, link.Groups[1].Value));
                }
                else if (view is WebView page && page.Source is UrlWebViewSource url)
                    Console.WriteLine($"web: {url.Url}");
            }
        }

        /// <summary>
        /// Taps what the screen last shown numbers so.
        /// </summary>
        public Task Tap(int number) => taps[number - 1]();

        void Add(string name, Action tap)
        {
            Add(name, () =>
            {
                tap();
                return Task.CompletedTask;
            });
        }

        void Add(string name, Func<Task> tap)
        {
            taps.Add(tap);
            Names.Add(name);
            Console.WriteLine($"[{taps.Count}] {name}");
        }

        /// <summary>
        /// Loads a URL in a web view as a phone's web view does, unless a Navigating handler cancels it.
        /// </summary>
        public static async Task Navigate(WebView web, string url)
        {
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            web.SendNavigating(navigating);
            if (navigating.Cancel)
            {
                Console.WriteLine($"cancelled {url}");
                return;
            }
            web.Source = source;
            var result = WebNavigationResult.Success;
            try
            {
                (await http.GetAsync(url)).EnsureSuccessStatusCode();
            }
            catch (HttpRequestException)
            {
                result = WebNavigationResult.Failure;
            }
            Console.WriteLine($"navigated {url} {result}");
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
        }

        public static IEnumerable<Element> Views(Element element)
        {
            return new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Views));
        }

        public void OpenUriAction(Uri uri) => Console.WriteLine($"open {uri}");

        /// <summary>
        /// Runs the action at once on the calling thread. A real platform queues it on the UI
        /// thread instead.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // The callback runs on a thread-pool thread. Xamarin.Forms platforms call it on the
            // main thread.
            timer = new Timer(_ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null, interval, interval);
        }

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string RuntimePlatform => "Phone";

        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        /// <summary>
        /// Every named size is 14 here, whatever the size and element type. Real platforms give
        /// different sizes for each.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => Color.Default;

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        public Ticker CreateTicker() => throw new NotImplementedException();

        public string GetHash(string input) => throw new NotImplementedException();

        public string GetMD5Hash(string input) => throw new NotImplementedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => this;

        static string Stored(string path) => Path.Combine(Path.GetTempPath(), "XMLsample.Phone", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Stored(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Stored(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Stored(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Stored(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.None);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Stored(path), mode, access, share));

        public void QuitApplication() => throw new NotImplementedException();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotImplementedException();
    }
}
