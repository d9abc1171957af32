/*
 * Picks the Avalonia view for a view model by naming convention and builds it. FindViewType turns
 * the data's full type name into a view type name, and Build creates that view and sets the data
 * as its DataContext. Presenter and Assemblies are static and are set by ViewLocatorInitializer
 * before views are built.
 */
using System;
using System.Linq;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Daldevel.RemoteDesktopManager.AvaloniaUI.Interfaces;

namespace Daldevel.AvaloniaUI
{
    /// <summary>
    /// Finds the view of a view model by name: "X.ViewModels.NameViewModel" or
    /// "X.ViewModels.NameParameters" is shown by "X.Views.NameView", in the program or a module.
    /// </summary>
    public class ViewLocator : IDataTemplate
    {
        /// <summary>
        /// Shows the built windows; stays null until ViewLocatorInitializer runs.
        /// </summary>
        public static IViewPresenter Presenter { get; set; }

        public static Assembly[] Assemblies { get; set; } = { typeof(ViewLocator).Assembly };

        public Control Build(object data)
        {
            var viewType = FindViewType(data);
            if (viewType == null)
                return new TextBlock { Text = "No view for " + data?.GetType().FullName };

            // The view type needs a public parameterless constructor.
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
            // For example, A.ViewModels.LoginPromptParameters becomes
            // A.Views.LoginPromptParameters, then A.Views.LoginPromptView;
            // A.ViewModels.FooViewModel becomes A.Views.FooView.
            name = name.EndsWith("ViewModel", StringComparison.Ordinal) ? name[..^"Model".Length]
                : name.EndsWith("Parameters", StringComparison.Ordinal) ? name[..^"Parameters".Length] + "View"
                : null;

            // The first assembly in order that holds a Control type of that name wins.
            return name == null ? null : Assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null && typeof(Control).IsAssignableFrom(t));
        }
    }
}
