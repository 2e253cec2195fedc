/*
 * Class-only attribute carrying an integer license module id; because Inherited is false,
 * subclasses do not get it from a marked base class.
 */
using System;

namespace Brarovo.Front.Api.Attributes
{
    /// <summary>
    /// Модуль лицензии, под которым загружается плагин.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
