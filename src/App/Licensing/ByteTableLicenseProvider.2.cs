/*
 * Builds a machine fingerprint string from up to six hardware identifiers for this license
 * provider. Slots are filled in a fixed order: board, first serial, MAC address, system identity,
 * disk serial, system UUID. Each enabled slot MD5-hashes its identifier read as UTF-16 text and
 * appends two bytes of the hash, each formatted with a loaded format string. A disabled slot
 * instead hashes the text built so far and takes two other byte positions, so the result depends
 * on both the flags and the earlier slots. The whole build runs under HashLock.
 */
using Payload.Core;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;

namespace App.Licensing
{
    internal partial class ByteTableLicenseProvider : LicenseProvider
    {
        internal static string ComputeHardwareFingerprint(bool useFirstSerial, bool useMacAddress, bool useSystemIdentity, bool useDiskSerial, bool useBoardIdentity, bool useSystemUuid)
        {
            // Holding HashLock for the whole build means concurrent callers produce their
            // fingerprints one at a time.
            lock (HashLock)
            {
                string result;
                string text = "";
                // One MD5 instance serves all six hashes in this call; each ComputeHash call
                // hashes its input independently.
                MD5 md5 = new MD5CryptoServiceProvider();
                if (useBoardIdentity)
                {
                    // Encoding.Unicode is UTF-16 little-endian, so each character adds two bytes
                    // to the hashed input. Only bytes 3 and 11 of the 16-byte hash reach the
                    // output.
                    byte[] boardHash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadBoardIdentity()));
                    text = boardHash[3].ToString(PayloadLoader.LoadConfigString(362686));
                    text = text + boardHash[11].ToString(PayloadLoader.LoadConfigString(362694)) + PayloadLoader.LoadConfigString(362702);
                }
                else
                {
                    // With the board slot off, the text starts as one loaded string with no hash
                    // bytes, so the next filler hash, if used, covers only that string.
                    text = PayloadLoader.LoadConfigString(362708);
                }
                if (useFirstSerial)
                {
                    byte[] serialHash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadFirstSerial()));
                    text += serialHash[3].ToString(PayloadLoader.LoadConfigString(362722));
                    text = text + serialHash[11].ToString(PayloadLoader.LoadConfigString(362730)) + PayloadLoader.LoadConfigString(362738);
                }
                else
                {
                    // The filler is a hash of the accumulated text, so it is deterministic. The
                    // same flags and identifiers always yield the same fingerprint, and turning
                    // off any slot changes every later filler.
                    byte[] serialFillerHash = md5.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += serialFillerHash[6].ToString(PayloadLoader.LoadConfigString(362744));
                    text = text + serialFillerHash[7].ToString(PayloadLoader.LoadConfigString(362752)) + PayloadLoader.LoadConfigString(362760);
                }
                if (useMacAddress)
                {
                    byte[] macHash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadMacAddress()));
                    text += macHash[3].ToString(PayloadLoader.LoadConfigString(362766));
                    text = text + macHash[11].ToString(PayloadLoader.LoadConfigString(362774)) + PayloadLoader.LoadConfigString(362782);
                }
                else
                {
                    // The MAC filler takes bytes 15 and 7, while the real MAC path takes bytes 3
                    // and 11.
                    byte[] macFillerHash = md5.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += macFillerHash[15].ToString(PayloadLoader.LoadConfigString(362788));
                    text = text + macFillerHash[7].ToString(PayloadLoader.LoadConfigString(362796)) + PayloadLoader.LoadConfigString(362804);
                }
                if (useSystemIdentity)
                {
                    byte[] systemHash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadSystemIdentity()));
                    text += systemHash[3].ToString(PayloadLoader.LoadConfigString(362810));
                    text = text + systemHash[11].ToString(PayloadLoader.LoadConfigString(362818)) + PayloadLoader.LoadConfigString(362826);
                }
                else
                {
                    // The system-identity filler uses bytes 2 and 14.
                    byte[] systemFillerHash = md5.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += systemFillerHash[2].ToString(PayloadLoader.LoadConfigString(362832));
                    text = text + systemFillerHash[14].ToString(PayloadLoader.LoadConfigString(362840)) + PayloadLoader.LoadConfigString(362848);
                }
                if (useDiskSerial)
                {
                    byte[] diskHash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadPhysicalDiskSerial()));
                    text += diskHash[3].ToString(PayloadLoader.LoadConfigString(362854));
                    text = text + diskHash[11].ToString(PayloadLoader.LoadConfigString(362862)) + PayloadLoader.LoadConfigString(362870);
                }
                else
                {
                    // The disk filler uses bytes 1 and 9.
                    byte[] diskFillerHash = md5.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += diskFillerHash[1].ToString(PayloadLoader.LoadConfigString(362876));
                    text = text + diskFillerHash[9].ToString(PayloadLoader.LoadConfigString(362884)) + PayloadLoader.LoadConfigString(362892);
                }
                // The UUID slot is last, so both of its paths append the two formatted bytes with
                // no trailing loaded string and return at once.
                if (useSystemUuid)
                {
                    byte[] uuidHash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadSystemUuid()));
                    text += uuidHash[3].ToString(PayloadLoader.LoadConfigString(362898));
                    text += uuidHash[11].ToString(PayloadLoader.LoadConfigString(362906));
                    result = text;
                    return result;
                }
                // The UUID filler uses bytes 6 and 8 of a hash over everything built so far.
                byte[] uuidFillerHash = md5.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += uuidFillerHash[6].ToString(PayloadLoader.LoadConfigString(362914));
                text += uuidFillerHash[8].ToString(PayloadLoader.LoadConfigString(362922));
                result = text;
                return result;
            }
        }
    }
}
