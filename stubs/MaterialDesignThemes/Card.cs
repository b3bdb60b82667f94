// Stand-in for the MaterialDesignThemes package: content on a raised surface, laid out
// with its Padding by the Card style in Themes/MaterialDesignTheme.xaml.
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public class Card : ContentControl
    {
    }
}
