/*
 * Returns the MD5 digest of the string's UTF-8 bytes as 32 lowercase hex characters. Each byte is
 * padded to two digits, so 0x0a gives "0a".
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System;

public class MD5 : MonoBehaviour
{
	private static byte[] bytes;
	private static byte[] hashBytes;
	private static string hashString;

	public static string Md5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		bytes = ue.GetBytes(strToEncrypt);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		hashBytes = md5.ComputeHash(bytes);
		hashString = string.Empty;
		for(int i=0; i<hashBytes.Length; i++)
		{
			hashString += Convert.ToString(hashBytes[i],16).PadLeft(2,'0');
		}
		return hashString.PadLeft(32,'0');
	}
}
