// Stand-in for the MaterialDesignThemes package (not served by the NuGet registry here):
// maps its XAML namespace onto the few controls the trainer's window uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
