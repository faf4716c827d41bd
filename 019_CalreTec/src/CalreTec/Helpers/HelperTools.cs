using System.ComponentModel;
using System.Reflection;

namespace CalreTec.Helpers
{
    public static class HelperTools
    {
        /// <summary>
        /// Finds the enum member whose [Description] (or, without one, whose name) equals the text;
        /// gives default(T) when none does.
        /// </summary>
        public static T GetValueFromDescription<T>(string description)
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var attribute = field.GetCustomAttribute<DescriptionAttribute>();
                if ((attribute != null ? attribute.Description : field.Name) == description)
                    return (T)field.GetValue(null);
            }
            return default(T);
        }
    }
}
