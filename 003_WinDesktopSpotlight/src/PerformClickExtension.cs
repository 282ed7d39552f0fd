/*
 * Simulates a button press by raising its Click routed event, so Click handlers run without real
 * mouse input.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinDesktopSpotlight {
    public static class PerformClickExtension {
        public static void PerformClick(this Button btn) {
            btn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
