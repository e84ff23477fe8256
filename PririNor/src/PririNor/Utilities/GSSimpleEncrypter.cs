/*
 * Encodes a string character by character with XOR against a key that starts at the given number,
 * 7 by default, and rises by one for each character. Because XOR with the same key sequence undoes
 * itself, Decrypt simply runs Encrypt again.
 */
using System;

namespace PririNor.Utilities
{
    // Encriptador simples não seguro colocado para a aplicação
    public class GSSimpleEncrypter
    {
        public static String Encrypt(String sValue)
        {
            return Encrypt(sValue, 7);
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException for a non-numeric key, before any character is
        /// processed.
        /// </summary>
        public static String Encrypt(String sValue, String sKey)
        {
            int iPublicKey = Convert.ToInt32(sKey);
            return Encrypt(sValue, iPublicKey);
        }

        private static String Encrypt(String sValue, int iPublicKey)
        {
            int iActualKey = iPublicKey;
            char cValue;
            String sReturn = "";

            // Example with key 7: "AB" gives 65 XOR 7 = 70 ('F') and 66 XOR 8 = 74 ('J'), so the
            // result is "FJ". The output can contain control characters.
            for (int i = 0; i < sValue.Length; i++)
            {
                cValue = sValue[i];

                // Obtém o caractere avaliado
                int iPos = (int)cValue;

                // Gera o número do caractere codificado
                int iEncripter = iPos ^ iActualKey;

                // Concatena o caractere final
                sReturn += (char)iEncripter;

                // Incrementa uma posição na chave pública
                iActualKey++;
            }
            return sReturn;
        }

        public static String Decrypt(String sValue)
        {
            return Decrypt(sValue, 7);
        }

        public static String Decrypt(String sValue, String sKey)
        {
            int iPublicKey = Convert.ToInt32(sKey);
            return Decrypt(sValue, iPublicKey);
        }

        /// <summary>
        /// Needs the same starting key as the encryption, so Decrypt("FJ", 7) returns "AB".
        /// </summary>
        private static String Decrypt(String sValue, int iPublicKey)
        {
            return Encrypt(sValue, iPublicKey);
        }
    }
}
