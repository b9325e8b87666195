/*
 * One key of a ConfigurationFile shown in the wizard. Its value is read once when the object is
 * built, and setting Value only stores it and raises a change notification.
 */
using EvbeRel.MVVM;
using VelroFen.Enums;

namespace VelroFen.Models
{
    public class ConfigurationProperty : Notify
    {
        private string _Value;

        public ConfigurationFile Configuration { get; }
        public string Key { get; }
        public Operation Operation { get; }
        public string Value
        {
            get { return _Value; }
            set { _Value = value; Raise("Value"); }
        }

        public ConfigurationProperty(ConfigurationFile configuration, string key, Operation operation)
        {
            Configuration = configuration;
            Key = key;
            Operation = operation;
            _Value = configuration.GetValue(key, operation);
        }
    }
}
