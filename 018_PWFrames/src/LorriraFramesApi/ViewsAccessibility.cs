/*
 * Maps a view model back to the open WPF window whose DataContext equals it, by scanning
 * Application.Current.Windows inside the helper's constructor.
 */
using System;
using System.Linq;
using System.Windows;

namespace PW.Frames.LorriraFramesApi
{
    public static class ViewsAccessibility
    {
        public static Window GetCorresponingWindow(object viewModel)
        {
            var windowAccess = new WindowAccessibility(viewModel);

            return windowAccess.CorrespondanteWindow;
        }
        private class WindowAccessibility
        {
            public Window CorrespondanteWindow { get; private set; }

            public WindowAccessibility(Object viewModel)
            {
                var openingWindows = Application.Current.Windows.OfType<Window>();
                // First throws when no open window matches.
                CorrespondanteWindow = openingWindows.Where(window => window.DataContext != null && window.DataContext.Equals(viewModel)).First();
            }
        }
        
    }
}
