/*
 * Flattens an exception and its whole inner-exception chain into one string, one numbered message
 * per CRLF-separated line, outermost first.
 */
using System;
using System.Data.SqlClient;


namespace EvbeRel.API
{
    public static class ExceptionReflect
    {
        public static string get(Exception e)
        {
            Exception exception = e;

            int exceptionLevel = 1;
            string message = string.Format("{0} : {1}", exceptionLevel, e.Message);
            // Walks down the chain until no inner exception remains, so an outer "A" wrapping "B"
            // yields "1 : A", CRLF, "2 : B".
            while (exception.InnerException != null)
            {
                exceptionLevel++;
                message += string.Format("{0}{1} : {2}", "\r\n", exceptionLevel, exception.InnerException.Message);
                exception = exception.InnerException;

            }

            return message;
        }
        public static string getInner(this Exception e )
        {
            return get(e);
        }


    }
}
