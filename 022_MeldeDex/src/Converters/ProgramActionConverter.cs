/*
 * Converts between a program action and its name for WPF bindings. Convert shows the action's
 * Name. ConvertBack looks the name up in ActionFactory.AvailableActions and returns a new action
 * object.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using CalreTec.Actions;
using static CalreTec.FirmwareUpgrader.ProgramConfiguration;
using CalreTec.Logging.ContextData;
using Microsoft.Extensions.Logging;

namespace MeldeDex.Converters
{
    public class ProgramActionConverter : IValueConverter
    {
        private readonly ILogger<ProgramActionConverter> _logger;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is not an ArgumentsActionBase. A null value is
            // logged and converts to null.
            var action = (ArgumentsActionBase)value;
            var contextData = new ContextData(new {message=value}, null, null, null, null);
            if(action==null)
            {
                _logger?.LogError("convertion couldn't happen, the action {@contextData} didn't work ", contextData);
            }
            return action?.Name;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            if (value == null) return null;

            // First throws InvalidOperationException when no available action has this
            // Metadata.Name.
            var action = ActionFactory.AvailableActions.First(p => p.Metadata.Name == (string)value);
            // Each call builds a new action object, so converting back twice gives two distinct
            // instances.
            return action?.NewActionObject();
        }
    }
}
