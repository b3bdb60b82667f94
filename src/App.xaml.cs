using System.Windows;

namespace PvZRHModfied
{
    public partial class App : Application
    {
    }
}
