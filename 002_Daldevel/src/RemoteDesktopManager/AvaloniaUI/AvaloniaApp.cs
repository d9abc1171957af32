using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;
using Daldevel.RemoteDesktopManager.AvaloniaUI.Interfaces;

namespace Daldevel.AvaloniaUI
{
    /// <summary>
    /// The Avalonia application that GTK hosts: the Fluent theme, and views found for their view
    /// models.
    /// </summary>
    public class AvaloniaApp : Avalonia.Application
    {
        public override void Initialize()
        {
            Styles.Add(new FluentTheme());
            // The font that AvaloniaProgram reads from GTK, followed when it changes.
            Styles.Add(new Style(x => x.Is<TemplatedControl>())
            {
                Setters =
                {
                    new Setter(TemplatedControl.FontFamilyProperty, new DynamicResourceExtension("DefaultFontFamily")),
                    new Setter(TemplatedControl.FontSizeProperty, new DynamicResourceExtension("DefaultFontSize"))
                }
            });
            DataTemplates.Add(new ViewLocator());
        }
    }

    public static class ViewLocatorInitializer
    {
        public static void Initialize(IViewPresenter presenter, IEnumerable<Assembly> assemblies)
        {
            ViewLocator.Presenter = presenter;
            ViewLocator.Assemblies = new[] { typeof(ViewLocator).Assembly }.Concat(assemblies).Distinct().ToArray();
        }
    }

    /// <summary>
    /// Finds the view of a view model by name: "X.ViewModels.NameViewModel" or
    /// "X.ViewModels.NameParameters" is shown by "X.Views.NameView", in the program or a module.
    /// </summary>
    public class ViewLocator : IDataTemplate
    {
        public static IViewPresenter Presenter { get; set; }

        public static Assembly[] Assemblies { get; set; } = { typeof(ViewLocator).Assembly };

        public Control Build(object data)
        {
            var viewType = FindViewType(data);
            if (viewType == null)
                return new TextBlock { Text = "No view for " + data?.GetType().FullName };

            var view = (Control)Activator.CreateInstance(viewType);
            view.DataContext = data;
            return view;
        }

        public bool Match(object data)
        {
            return FindViewType(data) != null;
        }

        private static Type FindViewType(object data)
        {
            var name = data?.GetType().FullName;
            if (name == null || !name.Contains(".ViewModels."))
                return null;

            name = name.Replace(".ViewModels.", ".Views.");
            name = name.EndsWith("ViewModel", StringComparison.Ordinal) ? name[..^"Model".Length]
                : name.EndsWith("Parameters", StringComparison.Ordinal) ? name[..^"Parameters".Length] + "View"
                : null;

            return name == null ? null : Assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null && typeof(Control).IsAssignableFrom(t));
        }
    }
}

namespace Daldevel.RemoteDesktopManager.AvaloniaUI.Interfaces
{
    /// <summary>
    /// Shows the program's Avalonia views.
    /// </summary>
    public interface IViewPresenter
    {
        /// <summary>
        /// Shows the window and returns once it is closed.
        /// </summary>
        void ShowDialog(Avalonia.Controls.Window window);
    }
}
