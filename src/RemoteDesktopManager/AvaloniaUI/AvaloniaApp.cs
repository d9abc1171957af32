using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;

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
}
