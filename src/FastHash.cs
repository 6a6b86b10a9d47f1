/*
 * Produces string hashes in three forms. Md5Sum gives the lowercase hex MD5 of the UTF-8 bytes.
 * UniqueFastHash XOR-folds the UTF-16 bytes of the text and of a fixed string into 32 bytes and
 * Base64-encodes them. GenerateFastUniqueHash chooses among these using three local parameters,
 * which it reads from PluginManager once it is ready and caches in static fields. Before that it
 * falls back to plain MD5.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using System.Text;
using BRANODEX.Utils;

public class FastHash : MonoBehaviour {
	
	private static string updateVersionBelow1913;
	private static string updateVersionBelow14;
	private static string useUdidToHash;
	
	public static string GenerateFastUniqueHash(string text){
		// Nothing is cached on this path, so the same text can hash differently before and after
		// PluginManager becomes ready.
		if(!PluginManager.IsPluginManagerReady) return Md5Sum(text);
		
		// A null field means not loaded yet, so each parameter is fetched on the first call after
		// readiness. The field named for 1.9.13 holds USE_ID_FOR_VENDOR.
		if(updateVersionBelow1913 == null ) updateVersionBelow1913 = PluginManager.GetLocalParameter("USE_ID_FOR_VENDOR");
		if(updateVersionBelow14 == null ) updateVersionBelow14 = PluginManager.GetLocalParameter("UPDATE_VERSION_BELOW_1_4");
		if(useUdidToHash == null ) useUdidToHash = PluginManager.GetLocalParameter("USE_UDID_TO_HASH");
		
		
		// The comparison is exact and case-sensitive. Any value other than "FALSE", including an
		// empty one, takes the vendor-id branch below.
		if(updateVersionBelow1913=="FALSE"){
			if(updateVersionBelow14=="TRUE")
				return UniqueFastHash(text);
			else{
				if(useUdidToHash=="TRUE")
					text+="ABBA";
				return Md5Sum(text);
			}
		}
		else{
			// The text is used as a parameter key here. If it maps to a non-empty value, that
			// value is hashed with the vendor id instead of the text.
			string appId=PluginManager.GetLocalParameter(text);
			if(appId!=string.Empty)
				return Md5Sum(appId+PMNativeUtils.GetIdForVendor());
			return Md5Sum(text+PMNativeUtils.GetIdForVendor());
		}
	}
	
	public static string GenerateFastHash(string text){
		return Md5Sum(text);
	}
	
	private static int hashCount=32;
	private static byte[] GetBytes(string str){
		// The array holds two bytes per UTF-16 code unit, copied in the platform's memory byte
		// order.
		byte[] bytes=new byte[str.Length * sizeof(char)];
		Buffer.BlockCopy(str.ToCharArray(),0,bytes,0,bytes.Length);
		return bytes;
	}
	
	private static string UniqueFastHash(string text){
		string extraString="ABBA";
			
		byte[] extra=GetBytes(extraString);
		byte[] normal=GetBytes(text);
		
		// Text and key wrap independently up to the longer length. With "hi" the text has 4 bytes
		// and the key 8, so length is 8 and the text bytes repeat twice.
		int length=extra.Length>normal.Length?extra.Length:normal.Length;
		int extraCount=0;
		int normalCount=0;
		int workCount=0;
		
		// When fewer than 32 bytes are produced, the rest stay zero. In the "hi" example, bytes 8
		// to 31 are zero. Base64 of 32 bytes is always 44 characters.
		byte[] hash=new byte[hashCount];
		for(int i=0; i!=length; i++){
			if(extraCount>=extra.Length)extraCount=0;
			if(normalCount>=normal.Length)normalCount=0;
			if(workCount>=hashCount)workCount=0;
			
			// workCount is i mod 32, so the first 32 positions are assigned and later bytes are
			// XORed back in from the start.
			if(i>=hashCount){
				hash[workCount]^=(byte)(extra[extraCount]^normal[normalCount]);
			}
			else{
				hash[workCount]=(byte)(extra[extraCount]^normal[normalCount]);
			}
			
			
			
			extraCount++;
			normalCount++;
			workCount++;
		}
		
		return Convert.ToBase64String(hash);
	}
	
	/// <summary>
    /// Hashes the passed string with Md5
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hashed bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte is padded to two hex digits, so 0x0a gives "0a". Sixteen MD5 bytes give
            // exactly 32 characters, which makes the final PadLeft a no-op.
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
