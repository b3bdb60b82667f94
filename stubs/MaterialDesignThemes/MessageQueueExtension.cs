// Stand-in for the MaterialDesignThemes package: {materialDesign:MessageQueue} in XAML
// gives a Snackbar a new, empty message queue.
using System;
using System.Windows.Markup;

namespace MaterialDesignThemes.Wpf
{
    public class MessageQueueExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider) => new SnackbarMessageQueue();
    }
}
