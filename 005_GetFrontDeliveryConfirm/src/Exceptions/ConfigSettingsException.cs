/*
 * Signals bad plugin settings so startup can log them and shut the plugin down.
 */
using System;

namespace Get.Front.DeliveryConfirm.Exceptions
{
    internal class ConfigSettingsException : Exception
    {
        public ConfigSettingsException(): base()
        {
        }

        public ConfigSettingsException(string message) : base(message)
        {
        }
    }
}
