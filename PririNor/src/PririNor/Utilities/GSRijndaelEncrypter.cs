using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace PririNor.Utilities
{
    // Encriptador Seguro padrão Rijndael
    public class GSRijndaelEncrypter
    {
        /// <summary>
        /// Output can only be read through Decrypt with the same key.
        /// </summary>
        public static String Encrypt(String sValue)
        {
            String sKey = "<ENCRYPTION_KEY>";
            return Encrypt(sValue, sKey);
        }

        public static String Encrypt(String sValue, String sKey)
        {
            // These values must match those in Decrypt(String, String) exactly. Any difference
            // derives different key bytes, and decryption fails or returns wrong text.
            String sSaltValue = "<SALT_VALUE>";
            String sHashAlgorithm = "SHA1";
            int iPasswordIterations = 2;
            // Rijndael's default 128-bit block needs a 16-byte IV. This ASCII string is 16
            // characters, so it gives 16 bytes.
            String sInitVector = "@1B2c3D4e5F6g7H8";
            // 256 bits gives GetBytes(256 / 8) = 32 key bytes.
            int iKeySize = 256;

            return Encrypt(sValue,
                            sKey,
                            sSaltValue,
                            sHashAlgorithm,
                            iPasswordIterations,
                            sInitVector,
                            iKeySize);
        }

        private static String Encrypt(String plainText,
                                    String passPhrase,
                                    String saltValue,
                                    String hashAlgorithm,
                                    int passwordIterations,
                                    String initVector,
                                    int keySize)
        {
            // Converte as strings em array de bytes
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
            // The plain text is UTF-8 encoded, so Decrypt must decode with UTF-8 as well.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // Deriva um array de bytes com o salt a partir do password
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes,
                                                                    hashAlgorithm, passwordIterations);
            // Gera a chave escondida a partir do PasswordDeriveBytes
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Inicializa a Rijndael encriptando a chave
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // Modo de criptografia usado para a operação de encriptação
            symmetricKey.Mode = CipherMode.CBC;

            // Gera o encriptador passando a chave secreta escondida
            // e o initialization vector (IV)
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

            // Cria um memory stream para guardar e reter a memória do código
            MemoryStream memoryStream = new MemoryStream();

            // Cria um crypostream encriptado utilizando o memorystream e a encriptação
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            // Inicia a encriptação
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

            // Libera, flush, o encriptador
            cryptoStream.FlushFinalBlock();

            // FlushFinalBlock must run before ToArray, or the final padded block is missing. With
            // PKCS7 padding, 5 bytes become 16 and 16 bytes become 32. Sixteen bytes encode to 24
            // Base64 characters.
            byte[] cipherTextBytes = memoryStream.ToArray();

            // Faz o release de serviços
            memoryStream.Close();
            cryptoStream.Close();

            // Converte o array de bytes cifrado para string
            String cipherText = Convert.ToBase64String(cipherTextBytes);

            return cipherText;
        }

        /// <summary>
        /// Pairs with Encrypt(String) and uses the same built-in key.
        /// </summary>
        public static String Decrypt(String sValue)
        {
            String sKey = "<ENCRYPTION_KEY>";
            return Decrypt(sValue, sKey);
        }

        public static String Decrypt(String sValue, String sKey)
        {
            // Must stay identical to the parameters in Encrypt(String, String).
            String sSaltValue = "<SALT_VALUE>";
            String sHashAlgorithm = "SHA1";
            int iPasswordIterations = 2;
            String sInitVector = "@1B2c3D4e5F6g7H8";
            int iKeySize = 256;

            return Decrypt(sValue,
                            sKey,
                            sSaltValue,
                            sHashAlgorithm,
                            iPasswordIterations,
                            sInitVector,
                            iKeySize);
        }

        private static String Decrypt(string cipherText,
                                        string passPhrase,
                                        string saltValue,
                                        string hashAlgorithm,
                                        int passwordIterations,
                                        string initVector,
                                        int keySize)
        {
            // Converte as strings em um array de bytes
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
            // Input that is not valid Base64 throws FormatException.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

            // Deriva um array de bytes com o salt a partir do password
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes,
                                                                    hashAlgorithm, passwordIterations);

            // Gera a chave escondida a partir do PasswordDeriveBytes
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Inicializa a Rijndael encriptando a chave
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // Modo de criptografia usado para a operação de encriptação
            symmetricKey.Mode = CipherMode.CBC;

            // Gera o desencriptador passando a chave secreta escondida
            // e o initialization vector (IV)
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

            // Cria um memory stream para guardar e reter a memória do código
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

            // Cria um crypostream desencriptado utilizando o memorystream e a desencriptação
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            // Na desencriptação sempre possuímos um texto maior do que o que vai sair
            // no decorrer do processo e aí selecionamos a porção real que é o plainText 
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            // Desencriptamos e obtemos a quantidade desencriptada
            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

            // Faz o release de serviços
            memoryStream.Close();
            cryptoStream.Close();

            // Only decryptedByteCount bytes are decoded. Plain text is always shorter than the
            // cipher text, since padding adds 1 to 16 bytes.
            string plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

            return plainText;
        }
    }
}
