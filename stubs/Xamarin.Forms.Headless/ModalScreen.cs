// Stand-in for the Android platform's part of Xamarin.Forms navigation: the screen's stack of modal
// pages, which a new MainPage clears.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms.Headless
{
    class ModalScreen : INavigation
    {
        readonly List<Page> _modals = new List<Page>();

        public IReadOnlyList<Page> ModalStack => _modals.AsReadOnly();

        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public void Clear() => _modals.Clear();

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        public Task PushModalAsync(Page page, bool animated)
        {
            _modals.Add(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var page = _modals[_modals.Count - 1];
            _modals.RemoveAt(_modals.Count - 1);
            return Task.FromResult(page);
        }

        // As on Android, pages are pushed through a NavigationPage or the Shell, not the screen.
        static NotSupportedException Unsupported() =>
            new NotSupportedException("Push and pop pages through a NavigationPage or the Shell.");

        public void InsertPageBefore(Page page, Page before) => throw Unsupported();

        public void RemovePage(Page page) => throw Unsupported();

        public Task PushAsync(Page page) => throw Unsupported();

        public Task PushAsync(Page page, bool animated) => throw Unsupported();

        public Task<Page> PopAsync() => throw Unsupported();

        public Task<Page> PopAsync(bool animated) => throw Unsupported();

        public Task PopToRootAsync() => throw Unsupported();

        public Task PopToRootAsync(bool animated) => throw Unsupported();
    }
}
