// Stand-in for the MaterialDesignThemes package: the queue a Snackbar shows its messages
// from. The trainer's window enqueues none, so it holds no member.
namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue
    {
    }
}
