namespace NorreVel
{
    /// <summary>
    /// Calcul du CRC16 Modbus (polynôme 0xA001, valeur initiale 0xFFFF)
    /// </summary>
    public class CRC16
    {
        /// <summary>
        /// Calcule le CRC des lgTrame premiers octets de la trame (poids faible puis poids fort)
        /// </summary>
        public void calculCRC16(byte[] trame, int lgTrame, ref byte crcPoidsFaible, ref byte crcPoidsFort)
        {
            int crc = 0xFFFF;
            for (int pos = 0; pos < lgTrame; pos++)
            {
                crc ^= trame[pos];
                for (int i = 8; i != 0; i--)
                {
                    bool lsb = (crc & 0x0001) != 0;
                    crc >>= 1;
                    if (lsb)
                        crc ^= 0xA001;
                }
            }
            crcPoidsFaible = (byte)(crc & 0x00FF);
            crcPoidsFort = (byte)(crc >> 8);
        }

        /// <summary>
        /// Vérifie que les deux derniers octets de la trame sont son CRC
        /// </summary>
        public static bool verificationCRC16(byte[] trame, int lgTrame)
        {
            if (trame == null || lgTrame < 3 || lgTrame > trame.Length)
                return false;
            byte crcPoidsFaible = 0, crcPoidsFort = 0;
            new CRC16().calculCRC16(trame, lgTrame - 2, ref crcPoidsFaible, ref crcPoidsFort);
            return crcPoidsFaible == trame[lgTrame - 2] && crcPoidsFort == trame[lgTrame - 1];
        }
    }
}
