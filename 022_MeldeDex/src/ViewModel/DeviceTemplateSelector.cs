/*
 * Chooses a device DataTemplate from the simple name of the item's runtime type and looks the
 * template up by resource key from the container. It returns null for other types, a null item, or
 * a container that is not a FrameworkElement.
 */
using System.Windows;
using System.Windows.Controls;

namespace MeldeDex.ViewModel
{
    public class DeviceTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CfuDeviceTemplate
        {
            get; set;
        }
        
        public DataTemplate AiODeviceTemplate
        {
            get; set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return null;

            var itemType = item.GetType();
            
            if (container is FrameworkElement element)
            {
                // The template found is also stored in the matching property before it is
                // returned. FindResource throws if the key is not found from this element upward.
                if (itemType.Name == "AiODeviceViewModel")
                    return AiODeviceTemplate = element.FindResource("AiODeviceTemplate") as DataTemplate;
                else if (itemType.Name == "CfuDeviceViewModel")
                    return CfuDeviceTemplate = element.FindResource("CfuDeviceTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
