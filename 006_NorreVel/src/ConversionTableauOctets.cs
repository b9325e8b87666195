namespace NorreVel
{
    /// <summary>
    /// Conversions entre entiers et tableaux d'octets au format des registres Modbus (poids fort en tête)
    /// </summary>
    public static class ConversionTableauOctets
    {
        public static uint ToUInt32(byte[] tableau, int debut)
        {
            return ((uint)tableau[debut] << 24) | ((uint)tableau[debut + 1] << 16) | ((uint)tableau[debut + 2] << 8) | tableau[debut + 3];
        }

        public static int ToInt32(byte[] tableau, int debut)
        {
            return unchecked((int)ToUInt32(tableau, debut));
        }

        public static void GetBytes(ref byte[] tableau, int debut, int valeur)
        {
            tableau[debut] = (byte)(valeur >> 24);
            tableau[debut + 1] = (byte)(valeur >> 16);
            tableau[debut + 2] = (byte)(valeur >> 8);
            tableau[debut + 3] = (byte)valeur;
        }
    }
}
