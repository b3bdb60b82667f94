// Stand-in for the MaterialDesignThemes package: the icon kinds the trainer's window uses.
// Each name is a Material Design icon that PackIcon draws from the Material.Icons package.
namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        Pin,
        PinOff,
        WindowMinimize,
        WindowMaximize,
        WindowRestore,
        Close
    }
}
