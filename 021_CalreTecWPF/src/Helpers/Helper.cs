/*
 * Searches the WPF visual tree for descendants of a given type. It uses that search to set the
 * expanded state of an Expander, found by name, inside the container generated for each item of an
 * ItemsControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace CalreTec.WPF.Helpers
{
    public static class Helper
    {
        /// <summary>
        /// This is a depth-first, pre-order search. The first child is checked, then its whole
        /// subtree, before the second child is looked at, so the first match in that order is
        /// returned.
        /// </summary>
        public static T GetObjectOfTypeInVisualTree<T>(DependencyObject dpob)
            where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(dpob);
            for (int i = 0; i < count; i++)
            {
                DependencyObject dpobChild = VisualTreeHelper.GetChild(dpob, i);
                T found = dpobChild as T;
                if (found != null) return found;
                found = GetObjectOfTypeInVisualTree<T>(dpobChild);
                if (found != null) return found;
            }
            // Gives null when no descendant matches, including when the start object has no visual
            // children.
            return default(T);
        }

        public static void ExpandCollapseAll(bool isExpand, string expanderName, ItemsControl itemsControl, string templateName, ResourceDictionary resources)
        {
            foreach (object item in itemsControl.Items)
            {
                // Items whose container has not been generated come back null here and are
                // skipped.
                DependencyObject dpob = itemsControl.ItemContainerGenerator.ContainerFromItem(item);
                if (dpob != null)
                {
                    ContentPresenter template = GetObjectOfTypeInVisualTree<ContentPresenter>(dpob);
                    // This returns from the whole method, so the items after this one keep their
                    // current state.
                    if (template == null) return;
                    var defTemplate = (DataTemplate)resources[templateName];
                    // FindName resolves the name inside the template as applied to this
                    // ContentPresenter.
                    var expander = (Expander)defTemplate.FindName(expanderName, template);
                    expander.IsExpanded = isExpand;
                }
            }
        }
    }
}
