/*
 * Sets the presenter and the search list that ViewLocator reads statically. Its own assembly stays
 * first, so it is searched before any module, and Distinct drops repeats.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager.AvaloniaUI.Interfaces;

namespace Daldevel.AvaloniaUI
{
    public static class ViewLocatorInitializer
    {
        public static void Initialize(IViewPresenter presenter, IEnumerable<Assembly> assemblies)
        {
            ViewLocator.Presenter = presenter;
            ViewLocator.Assemblies = new[] { typeof(ViewLocator).Assembly }.Concat(assemblies).Distinct().ToArray();
        }
    }
}
