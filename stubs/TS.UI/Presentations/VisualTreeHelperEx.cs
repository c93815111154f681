// Stand-in for the outside UI library TS.UI: finds the nearest ancestor or descendant of a type in
// the visual tree (the logical tree where an element has no visual parent).
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TS.UI.Presentations
{
    public static class VisualTreeHelperEx
    {
        public static T GetParentObject<T>(this DependencyObject obj) where T : DependencyObject
        {
            DependencyObject parent = GetParent(obj);
            while (parent != null)
            {
                if (parent is T found)
                    return found;
                parent = GetParent(parent);
            }
            return null;
        }

        public static T GetChildObject<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj == null)
                return null;
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                T found = child as T ?? GetChildObject<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject obj)
        {
            if (obj == null)
                return null;
            DependencyObject parent = obj is Visual || obj is Visual3D ? VisualTreeHelper.GetParent(obj) : null;
            return parent ?? LogicalTreeHelper.GetParent(obj);
        }
    }
}
