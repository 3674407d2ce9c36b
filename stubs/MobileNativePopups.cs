// Stand-in for the native dialog plug-in (TheNextFlow.UnityPlugins.MobileNativePopups): the phone's
// dialog is a device. It prints the dialog and reads the answer line from the console: the ok button's
// label picks ok; any other line, or none, cancel.
using System;

namespace TheNextFlow.UnityPlugins
{
    public static class MobileNativePopups
    {
        public static void OpenAlertDialog(string title, string message, string ok, string cancel, Action onOk, Action onCancel)
        {
            Console.WriteLine("[dialog] " + title + " " + message.Replace("\n", " ") + " [" + ok + "] [" + cancel + "]");
            if (Console.ReadLine()?.Trim() == ok)
                onOk();
            else
                onCancel();
        }
    }
}
