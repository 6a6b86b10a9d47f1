using System;
using System.IO;
using System.Security.Cryptography;
using PM.Utils;

namespace PM.Utils
{
    public class PMSecurityUtils
    {
        public PMSecurityUtils()
        {
            ;
        }
    
        public static string GetPubKey()
        {
            return string.Empty;
        }

        public static bool VerifyRSADataWithSHA256(byte[] data, byte[] signature, string pubKey)
        {
            RSACryptoServiceProvider provider = PMSecurityUtils.GetPublicKey(pubKey);
            // Returns the verification result. GetPublicKey returns null for a key it cannot
            // parse, and this call then throws.
            bool retVal = provider.VerifyData(data, "SHA256", signature);
            return retVal;
        }

        private static bool CompareBytearrays(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return false;
            int i = 0;
            foreach (byte c in a)
            {
                if (c != b[i])
                    return false;
                i++;
            }
            return true;
        }

        // Reads an RSA public key from a base64 encoded X.509 SubjectPublicKeyInfo blob
        static RSACryptoServiceProvider GetPublicKey(string publicKeyString)
        {

            // encoded OID sequence for  PKCS #1 rsaEncryption szOID_RSA_RSA = "1.2.840.113549.1.1.1"
            byte[] SeqOID = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };
            byte[] seq = new byte[15];
            // ---------  Set up stream to read the asn.1 encoded SubjectPublicKeyInfo blob  ------
            byte[] x509key = System.Convert.FromBase64String(publicKeyString);
            int len = x509key.Length;
            MemoryStream ms = new MemoryStream(x509key);
            BinaryReader binr = new BinaryReader(ms);    //wrap Memory Stream with BinaryReader for easy reading

            byte bt = 0;
            ushort twobytes = 0;

            try
            {
                twobytes = binr.ReadUInt16();
                // BinaryReader reads little-endian, so the ASN.1 bytes 30 81 arrive as 0x8130.
                // Long-form lengths of one or two bytes are skipped.
                if (twobytes == 0x8130)	//data read as little endian order (actual data order for Sequence is 30 81)
                    binr.ReadByte();	//advance 1 byte
                else if (twobytes == 0x8230)
                    binr.ReadInt16();	//advance 2 bytes
                else
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 1");
                    return null;
                }
                seq = binr.ReadBytes(15);     //read the Sequence OID
                // Only keys with this exact 15-byte algorithm identifier are accepted.
                if (!PMSecurityUtils.CompareBytearrays(seq, SeqOID))	//make sure Sequence for OID is correct
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 1.5");
                    return null;
                }

                twobytes = binr.ReadUInt16();
                if (twobytes == 0x8103)	//data read as little endian order (actual data order for Bit String is 03 81)
                    binr.ReadByte();	//advance 1 byte
                else if (twobytes == 0x8203)
                    binr.ReadInt16();	//advance 2 bytes
                else
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 2");
                    return null;
                }

                bt = binr.ReadByte();
                // The bit string must have zero unused bits.
                if (bt != 0x00)		//expect null byte next
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 3");
                    return null;
                }

                twobytes = binr.ReadUInt16();
                if (twobytes == 0x8130)	//data read as little endian order (actual data order for Sequence is 30 81)
                    binr.ReadByte();	//advance 1 byte
                else if (twobytes == 0x8230)
                    binr.ReadInt16();	//advance 2 bytes
                else
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 4");
                    return null;
                }

                twobytes = binr.ReadUInt16();
                byte lowbyte = 0x00;
                byte highbyte = 0x00;

                // The modulus length is rebuilt from its one or two big-endian length bytes.
                // Example: 02 82 01 01 gives 257.
                if (twobytes == 0x8102)	//data read as little endian order (actual data order for Integer is 02 81)
                    lowbyte = binr.ReadByte();	// read next bytes which is bytes in modulus
                else if (twobytes == 0x8202)
                {
                    highbyte = binr.ReadByte();	//advance 2 bytes
                    lowbyte = binr.ReadByte();
                }
                else
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 5");
                    return null;
                }
                byte[] modint = { lowbyte, highbyte, 0x00, 0x00 };   //reverse byte order since asn.1 key uses big endian order
                int modsize = BitConverter.ToInt32(modint, 0);

                int firstbyte = binr.PeekChar();
                // A leading zero byte keeps the DER integer positive. It is not part of the key,
                // so it is dropped: 257 bytes become a 256-byte modulus.
                if (firstbyte == 0x00)
                {	//if first byte (highest order) of modulus is zero, don't include it
                    binr.ReadByte();	//skip this null byte
                    modsize -= 1;	//reduce modulus buffer size by 1
                }

                byte[] modulus = binr.ReadBytes(modsize);	//read the modulus bytes

                if (binr.ReadByte() != 0x02)			//expect an Integer for the exponent data
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 6");
                    return null;
                }
                // The exponent length is read as a single short-form byte, so only exponents up to
                // 127 bytes are handled.
                int expbytes = (int)binr.ReadByte();		// should only need one byte for actual exponent data (for all useful values)
                byte[] exponent = binr.ReadBytes(expbytes);

                // ------- create RSACryptoServiceProvider instance and initialize with public key -----
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSAParameters RSAKeyInfo = new RSAParameters();
                RSAKeyInfo.Modulus = modulus;
                RSAKeyInfo.Exponent = exponent;
                RSA.ImportParameters(RSAKeyInfo);

                return RSA;
            }

            finally { binr.Close(); }
        }
    }
}
