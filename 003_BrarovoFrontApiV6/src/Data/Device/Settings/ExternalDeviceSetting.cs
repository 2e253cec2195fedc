/*
 * Abstract base for named, labelled device settings; the XmlInclude list lets XmlSerializer write
 * and read the derived setting types through a base-typed reference.
 */
using System;
using System.Xml.Serialization;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
    [Serializable]
    [XmlInclude(typeof(ExternalDeviceCustomEnumSetting))]
    [XmlInclude(typeof(ExternalDeviceNumberSetting))]
    [XmlInclude(typeof(ExternalDeviceNumberSettingKind))]
    [XmlInclude(typeof(ExternalDeviceStringSetting))]
    [XmlInclude(typeof(ExternalDeviceBooleanSetting))]
    [XmlInclude(typeof(ExternalDeviceCustomEnumSettingValue))]
    public abstract class ExternalDeviceSetting
    {
        private string name;
        private string label;



        public string Name
        {
            get => this.name;
            set => this.name = value;
        }


        public string Label
        {
            get => this.label;
            set => this.label = value;
        }
        

        
        /// <summary>
        /// Both constructors can only run from derived types, since the class is abstract; this one
        /// leaves name and label null.
        /// </summary>
        public ExternalDeviceSetting() {}
        
        
        public ExternalDeviceSetting(string name, string label)
        {
            this.name = name;
            this.label = label;
        }
    }
}
