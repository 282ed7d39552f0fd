/*
 * Searches the WPF visual tree depth-first. FindChild returns the first descendant whose exact
 * runtime type is T and whose Name matches. FindVisualChildren lazily yields every descendant
 * assignable to T, listing a parent before its own children.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace WinDesktopSpotlight {
    public static class FindChildExtension {
        public static T FindChild<T>(this FrameworkElement obj, string name) {
            T returnVal = default(T);
            if (obj != null) {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++) {
                    var childVisual = VisualTreeHelper.GetChild(obj, i) as FrameworkElement;
                    // The type test is exact, so a subclass of T with the right name does not
                    // match here and the search goes on into its children.
                    if (childVisual?.GetType() == typeof(T) && childVisual.Name == name) {
                        returnVal = (T)(object)childVisual;
                        break;
                    } else {
                        // A child that is not a FrameworkElement arrives here as null; the
                        // recursive call returns default for it, so the loop moves on to the next
                        // sibling.
                        returnVal = FindChild<T>(childVisual, name);
                        if (returnVal != null)
                            break;
                    }
                }
            }
            return returnVal;
        }

        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
                        where T : DependencyObject {
            if (depObj != null) {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++) {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T) {
                        yield return (T)child;
                    }

                    // Recursion runs whether or not the child itself matched, so matches nested
                    // inside a match are also yielded.
                    foreach (T childOfChild in FindVisualChildren<T>(child)) {
                        yield return childOfChild;
                    }
                }
            }
        }
    }
}
