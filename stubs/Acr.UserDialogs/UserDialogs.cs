// Stand-in for Acr.UserDialogs, which no registry here serves: the phone's modal loading indicator,
// printed as a line when it shows and when it hides, and its alert, printed as a line. Only what the app calls.
using System;

namespace Acr.UserDialogs
{
    public interface IProgressDialog : IDisposable
    {
    }

    public class UserDialogs : IProgressDialog
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// Whether the loading indicator shows; the phone takes no taps while it does.
        /// </summary>
        public bool IsShowing { get; private set; }

        public void ShowLoading(string title)
        {
            IsShowing = true;
            Console.WriteLine($"[{title}...]");
        }

        public void HideLoading()
        {
            IsShowing = false;
            Console.WriteLine("[loading hidden]");
        }

        public void Alert(string message, string title)
        {
            Console.WriteLine($"[{title}: {message}]");
        }

        public IProgressDialog Loading(string title)
        {
            ShowLoading(title);
            return this;
        }

        public void Dispose()
        {
            HideLoading();
        }
    }
}
