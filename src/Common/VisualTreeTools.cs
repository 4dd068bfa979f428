/*
 * Searches the visual tree below or above an element. The downward searches recurse depth-first,
 * checking a child and then its descendants before the next sibling, so the first match in that
 * order wins. The upward searches follow GetParent one step at a time. No search tests the
 * starting element itself, and each returns null, or an empty list, when nothing matches.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Common
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class VisualTreeTools
    {
        /// <summary>
        /// Returns the first Panel marked IsItemsHost in depth-first order, such as the panel an
        /// ItemsControl places its items in.
        /// </summary>
        public static Panel FindItemsHost(DependencyObject obj)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is Panel && ((Panel)child).IsItemsHost)
                {
                    return (Panel)child;
                }

                var panel = FindItemsHost(child);
                if (panel != null)
                {
                    return panel;
                }
            }

            return null;
        }

        /// <summary>
        /// Climbs visual parents until a TParent is found. Reaching stopAtParent ends the walk
        /// without testing it, so stopAtParent is never returned.
        /// </summary>
        public static TParent TryFindParent<TParent>(FrameworkElement child, FrameworkElement stopAtParent)
            where TParent : FrameworkElement
        {
            TParent foundParent = null;

            var currentParent = VisualTreeHelper.GetParent(child);
            while (currentParent != null && currentParent != stopAtParent)
            {
                foundParent = currentParent as TParent;

                if (foundParent != null)
                {
                    break;
                }

                currentParent = VisualTreeHelper.GetParent(currentParent);
            }

            return foundParent;
        }

        public static TParent TryFindLogicalParent<TParent>(FrameworkElement child, FrameworkElement stopAtParent)
            where TParent : FrameworkElement
        {
            TParent foundParent = null;

            // Where the visual chain ends, each step falls back to the logical parent, so the walk
            // continues past elements that have no visual parent.
            var currentParent = VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child);

            while (currentParent != null && currentParent != stopAtParent)
            {
                foundParent = currentParent as TParent;

                if (foundParent != null)
                {
                    break;
                }

                currentParent = VisualTreeHelper.GetParent(currentParent) ?? LogicalTreeHelper.GetParent(currentParent);
            }

            return foundParent;
        }

        public static T FindChildByDataContext<T>(DependencyObject obj, object dataContext)
                where T : FrameworkElement
        {
            if (obj == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                // DataContext is compared with == on object, which is by reference. An equal but
                // separate object, or a separately boxed value, does not match.
                if (child != null && child is T && ((T)child).DataContext == dataContext)
                {
                    return (T)child;
                }

                var childOfChild = FindChildByDataContext<T>(child, dataContext);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }

        public static T FindChild<T>(DependencyObject obj) where T : FrameworkElement
        {
            if (obj == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }

                var childOfChild = FindChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// A matched child is added but not searched further, so a T nested inside another T is
        /// left out.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(DependencyObject obj) where T : FrameworkElement
        {
            List<T> array = new List<T>();
            if (obj == null)
            {
                return array;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    array.Add((T)child);
                }
                else
                {
                    array.AddRange(FindChildren<T>(child));
                }
            }

            return array;
        }

        /// <summary>
        /// Recursive walk that returns the nearest visual ancestor of type T, or null at the root.
        /// </summary>
        public static T FindParent<T>(DependencyObject obj) where T : FrameworkElement
        {
            if (obj == null)
            {
                return null;
            }

            var actual = VisualTreeHelper.GetParent(obj);
            if (actual == null)
            {
                return null;
            }

            if (actual is T)
            {
                return actual as T;
            }

            return FindParent<T>(actual);
        }
    }
}
