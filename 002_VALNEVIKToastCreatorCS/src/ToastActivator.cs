using System.Runtime.InteropServices;
using Microsoft.Toolkit.Uwp.Notifications;

namespace VALNEVIKToastCreatorCS
{
    /// <summary>
    /// The COM activator that DesktopNotificationManagerCompat requires before it creates a
    /// toast notifier.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(NotificationActivator.INotificationActivationCallback))]
    [Guid("8e4c2822-113f-46fd-af69-357212b90464")]
    [ComVisible(true)]
    public class ToastActivator : NotificationActivator
    {
        public override void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId)
        {
            // The arguments (action=...&Template_Id=...) are for the app that appID names; this program has ended by then.
        }
    }
}
