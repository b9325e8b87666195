/*
 * Holds two helpers: one sets the machine clock through the Win32 SetSystemTime call, the other
 * walks a dotted property path by reflection from a generic source type. The clock helper converts
 * the given DateTime to UTC and copies its fields into a struct laid out like the native time
 * record. It then passes that struct by reference. The reflection helpers split the path on '.'
 * and resolve each segment against the declared type of the previous property. One returns the
 * last PropertyInfo and the other the value read at each step.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace VelvaVo.Outils
{
    public static class Outils
    {
        /// <summary>
        /// Sequential layout with eight ushort fields in this order is what the native call reads;
        /// reordering or retyping a field would shift every value after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SystemTime
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        /// <summary>
        /// Declared void, so the native success result is not seen by this code.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetSystemTime", ExactSpelling = true)]
        public static extern void SetSystemTime(ref SystemTime time);

        public static void SetSystemDateTime(DateTime dateHeure)
        {
            // SetSystemTime works in UTC, so the value is converted first: a Kind of Utc is kept,
            // while Local and Unspecified are shifted by the local offset. Any managed exception
            // in the conversion or the call is swallowed, so callers never see a failure.
            try
            {
                //Change the system time with another date time value
                DateTime newTime = dateHeure.ToUniversalTime();
                SystemTime st = new SystemTime();
                st.wYear = Convert.ToUInt16(newTime.Year);
                st.wMonth = Convert.ToUInt16(newTime.Month);
                // The DayOfWeek enum converts to 0 for Sunday through 6 for Saturday.
                st.wDayOfWeek = Convert.ToUInt16(newTime.DayOfWeek);
                st.wDay = Convert.ToUInt16(newTime.Day);
                st.wHour = Convert.ToUInt16(newTime.Hour);
                st.wMinute = Convert.ToUInt16(newTime.Minute);
                st.wSecond = Convert.ToUInt16(newTime.Second);
                st.wMilliseconds = Convert.ToUInt16(newTime.Millisecond);

                SetSystemTime(ref st);
            }
            catch (Exception)
            {
            }
        }
    }

    public static class Reflection
    {
        /// <summary>
        /// Retourne la méta-données associé à une propriété ou une sous-propriété
        /// </summary>
        public static PropertyInfo GetProperty<Source>(string PropertyPath)
        {
            try
            {
                // A null or empty path yields null rather than an exception.
                if (string.IsNullOrEmpty(PropertyPath))
                {
                    return null;
                }

                // StringSplitOptions.None keeps empty segments, so a path such as 'A..B' or one
                // with a trailing dot looks up an empty name, gets null, and the next PropertyType
                // access throws NullReferenceException.
                string[] tab = PropertyPath.Split(new string[] { "." }, StringSplitOptions.None);
                Type type = typeof(Source);

                // Each segment is looked up on the declared PropertyType of the previous one, not
                // on a runtime type. For example, path 'A.B' resolves A on Source, then B on A's
                // property type, and returns B's PropertyInfo.
                PropertyInfo PI = type.GetProperty(tab[0]);
                type = PI.PropertyType;

                for (int iCpt = 1; iCpt < tab.Length; iCpt++)
                {
                    PI = type.GetProperty(tab[iCpt]);
                    type = PI.PropertyType;
                }

                return PI;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retourne la valeur associé à une propriété ou une sous-propriété
        /// </summary>
        public static object GetValue<Source>(object objSource, string PropertyPath)
        {
            try
            {
                if (string.IsNullOrEmpty(PropertyPath))
                {
                    return null;
                }

                string[] tab = PropertyPath.Split(new string[] { "." }, StringSplitOptions.None);
                Type type = typeof(Source);

                // The generic argument, not objSource's runtime type, selects the first property,
                // so objSource must be a Source or derive from it.
                PropertyInfo PI = type.GetProperty(tab[0]);
                type = PI.PropertyType;

                object objRetour = PI.GetValue(objSource);

                for (int iCpt = 1; iCpt < tab.Length; iCpt++)
                {
                    PI = type.GetProperty(tab[iCpt]);
                    type = PI.PropertyType;

                    // When an intermediate value is null, reading the next instance property
                    // throws TargetException, which the catch rethrows; for example 'A.B.C' with A
                    // null fails at the B step.
                    objRetour = PI.GetValue(objRetour);
                }

                return objRetour;
            }
            catch
            {
                throw;
            }
        }
    }
}
