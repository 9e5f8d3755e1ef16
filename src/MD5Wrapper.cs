using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Provide MD5 utilities.
/// </summary>
public static class MD5Wrapper
{
    //
    //For MD5 compute..
    //
    public static string Md5Sum(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        // Text is hashed as UTF-8 bytes; a null string makes GetBytes throw.
        byte[] bytes = ue.GetBytes(strToEncrypt);
         
        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);
         
        // Convert the hash bytes to a string (base 16)
        string hashString = "";
         
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, e.g. 10 gives "0a".
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
         
        // 16 hash bytes always give 32 characters.
        return hashString.PadLeft(32, '0');
    }
}
