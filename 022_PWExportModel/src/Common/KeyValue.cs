/*
 * Generic holder grouping a key, a value and a message, where each setter stores its value and
 * then calls the inherited Raise with that property's name. The non-generic KeyValue supplies New,
 * which fills all three properties through an object initializer, so Raise runs once per property
 * while the object is built.
 */
using EvbeRel.MVVM;

namespace PWExportModel.Common
{
    public class KeyValue : Notify
    {
        /// <summary>
        /// Type arguments are inferred from the arguments, so New(1, "a", true) yields a
        /// KeyValue&lt;int, string, bool&gt;.
        /// </summary>
        public static KeyValue<R, S, T> New<R, S, T>(R key, S value, T message)
        {
            return new KeyValue<R, S, T>
           {
                Key = key,
                Value = value,
                Message = message
            };
        }
    }

    public class KeyValue<R, S, T> : KeyValue
    {
        #region Key

        private R _Key;
        public R Key
        {
            get
            {
                return _Key;
            }

            set
            {
                // Raise is called even when the new value equals the old one.
                _Key = value;
                Raise("Key");
            }
        }

        #endregion //Key

        #region Value

        private S _Value;
        public S Value
        {
            get
            {
                return _Value;
            }

            set
            {
                _Value = value;
                Raise("Value");
            }
        }

        #endregion //Value

        #region Message

        private T _Message;
        public T Message
        {
            get
            {
                return _Message;
            }

            set
            {
                _Message = value;
                Raise("Message");
            }
        }

        #endregion //Message
    }
}
