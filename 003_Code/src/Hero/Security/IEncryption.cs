/*
 * Contract for password-based string encryption, where decryption reports failure through its
 * return value.
 */
using System;

namespace Hero.Security
{
    public interface IEncryption
    {
        String Encrypt(String plainText, String password);

        Boolean TryDecrypt(String cipherText, String password, out String plainText);
    }
}
