/*
 * Maps a configuration section to three typed values: an on/off switch, a minimum net weight as
 * decimal and a maximum hour count as int. The static descriptors are built once. Each constructor
 * call rebuilds the shared static collection from them, and the Properties override hands that
 * collection to the configuration system so it can parse the section's attributes. The getters
 * read through the base indexer using the same attribute names. A read-only flag shared by all
 * instances is cleared whenever the runtime object is produced.
 */
using System.Configuration;


namespace VelvaVo.ModeAutonome
{
    public sealed class CustomSectionReconstruction : ConfigurationSection
    {

        /// <summary>
        /// Shared by every instance and replaced by each constructor call, so all instances return
        /// the collection built by the most recent construction.
        /// </summary>
        private static ConfigurationPropertyCollection _Properties;
        /// <summary>
        /// Each descriptor is marked IsRequired, so the configuration system raises an error when
        /// the section omits that attribute.
        /// </summary>
        private static readonly ConfigurationProperty _AutomatiqueActive =
        new ConfigurationProperty("automatiqueActive",
                                   typeof(bool),
                                   "true",
                                   ConfigurationPropertyOptions.IsRequired);
        private static readonly ConfigurationProperty _PoidsNetMinimum =
        new ConfigurationProperty("poidsNetMinimum",
                                   typeof(decimal),
                                   100.0m,
                                   ConfigurationPropertyOptions.IsRequired); 
        private static readonly ConfigurationProperty _NbHeuresMaximum =
        new ConfigurationProperty("nbHeuresMaximum",
                                   typeof(int),
                                   24,
                                   ConfigurationPropertyOptions.IsRequired);

        /// <summary>
        /// Static, so one flag governs every instance of the section.
        /// </summary>
        private static bool _ReadOnly;

        public CustomSectionReconstruction()
        {
            
            _Properties = new ConfigurationPropertyCollection();
            _Properties.Add(_AutomatiqueActive);
            _Properties.Add(_PoidsNetMinimum);
            _Properties.Add(_NbHeuresMaximum);
        }
        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                return _Properties;
            }
        }

        private bool IsReadOnly
        {
            get
            {
                return _ReadOnly;
            }
        }

        /// <summary>
        /// Throws ConfigurationErrorsException naming the property when the shared flag is set;
        /// only the AutomatiqueActive setter calls it, so the other two setters write regardless.
        /// </summary>
        private void ThrowIfReadOnly(string propertyName)
        {
            if (IsReadOnly)
                throw new ConfigurationErrorsException("The property " + propertyName + " is read only.");
        }

        /// <summary>
        /// Clears the shared flag before delegating, so setter calls made after the runtime object
        /// is obtained pass the check.
        /// </summary>
        protected override object GetRuntimeObject()
        {
            _ReadOnly = false;
            object result = base.GetRuntimeObject();
            return result;
        }


        public bool AutomatiqueActive
        {
            get
            {
                return (bool)this["automatiqueActive"];
            }
            set
            {
                ThrowIfReadOnly("AutomatiqueActive");
                this["automatiqueActive"] = value;
            }
        }

        public decimal PoidsNetMinimum
        {
            get
            {                
                return (decimal)this["poidsNetMinimum"];
            }
            set
            {
                this["poidsNetMinimum"] = value;
            }
        }

        /// <summary>
        /// Declares an accepted range of 0 to 1 000 000 inclusive, since ExcludeRange is false.
        /// </summary>
        [IntegerValidator(
        MinValue = 0,
        MaxValue = 1000000,
        ExcludeRange = false)]        
        public int NbHeuresMaximum
        {
            get
            {
                return (int)this["nbHeuresMaximum"];
            }
            set
            {
                this["nbHeuresMaximum"] = value;
            }
        }
    }
}
