using System;

namespace EvbeRel.API
{
    /// <summary>
    /// Exception analysée par ExceptionManager : message à afficher et s'il faut l'afficher
    /// </summary>
    public class ExceptionContainer
    {
        public Exception Exception { get; set; }

        public Type ExceptionType { get; set; }

        public string Message { get; set; }

        public bool NeedMessageBox { get; set; }

        public object OriginalObject { get; set; }
    }
}
