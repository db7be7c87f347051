/*
 * Acts as a licence provider that grants no licence, and keeps helpers that read identity values
 * from the machine. GetLicense takes LicenseLock and clears the shared isValidated flag, then
 * either throws or returns null. The Read helpers return strings taken from DMI files under
 * /sys/class/dmi/id, from the machine name, or from the first adapter that is not a loopback
 * adapter. The class also binds Win32 and IP Helper entry points for window, process, file and
 * adapter calls.
 */
namespace App.Licensing
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Net.NetworkInformation;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;

    [DesignTimeVisible(false)]
    internal partial class ByteTableLicenseProvider : LicenseProvider
    {
        private uint bytesWritten;
        private uint fileHandle;
        private uint processHandle;
        private uint adapterCount;
        private uint lastError;
        /// <summary>
        /// GetLicense locks this object, so callers that take the same lock see the flag reset and
        /// the result together.
        /// </summary>
        internal static object LicenseLock = new object();
        internal static object HashLock = new object();
        private static SortedList cachedValues;
        private static SortedList pendingValues;
        private static bool isInitialized = false;
        private static bool isValidated = false;
        private const uint SeedOne = 842502087;
        private const uint SeedTwo = 3579807591;
        private const uint SeedThree = 273326509;
        private const uint Bit30 = 0x40000000;
        private const uint Bit31 = 0x80000000;
        private const uint StateReady = 1;
        private const uint StateActive = 2;
        private const uint StatePending = 1;
        private const uint StateGranted = 2;
        private const uint StateRevoked = 3;
        private const uint StateBlocked = 4;
        private const double InverseTwoPow31 = 4.6566128730773926E-10;
        private const double InverseTwoPow32 = 2.3283064365386963E-10;
        internal static byte[] KeyMaterial;
        internal static byte[] PublicKey;
        internal static byte[] Signature;
        internal static string LicenseKey;
        private static string machineId;
        internal static string ProductName;
        internal static string ProductVersion;
        private static string licenseeName;
        private static bool hasLicensee = false;
        private static string expiryDate;
        private static bool hasExpiry = false;
        private static string hostName;
        private static bool hasHostName = false;
        private static string macAddress;
        private static bool hasMacAddress = false;
        private static string serialNumber;
        private static bool hasSerialNumber = false;
        private static string activationToken;
        private static bool hasActivationToken = false;
        private static string checksum;
        private static bool hasChecksum = false;

        /// <summary>
        /// No licence key ships with the program and none is made, so no licence is granted.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            lock (LicenseLock)
            {
                // The flag is cleared on each call, before either outcome, so a true value set
                // earlier does not outlive this call.
                isValidated = false;
                // With allowExceptions false the caller gets null, and must treat null as having
                // no licence.
                if (allowExceptions)
                {
                    // The message uses type.FullName; for a type App.Widget it reads "No valid
                    // licence was found for App.Widget.".
                    throw new LicenseException(type, instance, "No valid licence was found for " + type.FullName + ".");
                }
                return null;
            }
        }

        private static string ReadBoardIdentity()
        {
            // The board serial comes from DMI through ReadMachineFile, so an unreadable file gives
            // an empty string rather than an error.
            return ReadMachineFile("/sys/class/dmi/id/board_serial");
        }

        private static string ReadFirstSerial()
        {
            return ReadMachineFile("/sys/class/dmi/id/product_serial");
        }

        private static string ReadMacAddress()
        {
            // Adapters are checked in the order GetAllNetworkInterfaces returns them, and the
            // first adapter that is not loopback wins, whether or not it is up; with loopback then
            // eth0, eth0's address is used.
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    // PhysicalAddress.ToString gives hex digits with no separators, such as
                    // "001122AABBCC", and an empty string for an adapter with no address.
                    return adapter.GetPhysicalAddress().ToString();
                }
            }
            // This is reached when there are no adapters or every adapter is loopback.
            return string.Empty;
        }

        private static string ReadSystemIdentity()
        {
            // Nothing here catches errors, unlike the helpers that read files.
            return Environment.MachineName;
        }

        private static string ReadPhysicalDiskSerial()
        {
            // Reads the DMI chassis serial file.
            return ReadMachineFile("/sys/class/dmi/id/chassis_serial");
        }

        private static string ReadSystemUuid()
        {
            return ReadMachineFile("/sys/class/dmi/id/product_uuid");
        }

        /// <summary>
        /// Any exception is caught, whether from a missing file, denied access or a platform
        /// without sysfs, and becomes an empty string. Callers therefore cannot tell a missing
        /// value from an empty file.
        /// </summary>
        private static string ReadMachineFile(string path)
        {
            try
            {
                // Trim drops the trailing newline that sysfs values end with, so "ABC123\n"
                // becomes "ABC123".
                return System.IO.File.ReadAllText(path).Trim();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// These imports are bound on their first call, so on a platform without these DLLs a call
        /// fails then, not when the class loads.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(IntPtr p0, bool p1);
        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError=true)]
        public static extern uint GetModuleFileName([In] IntPtr p0, [Out] StringBuilder p1, [In, MarshalAs(UnmanagedType.U4)] int p2);
        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet=CharSet.Auto, SetLastError=true)]
        internal static extern bool TerminateProcess(IntPtr p0, int p1);
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet=CharSet.Ansi, SetLastError=true)]
        internal static extern IntPtr GetCurrentProcess();
        [DllImport("kernel32", EntryPoint = "GetFileSize", SetLastError=true)]
        private static extern uint GetFileSize(uint p0, IntPtr p1);
        [DllImport("kernel32", EntryPoint = "ReadFile", SetLastError=true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);
        [DllImport("kernel32", EntryPoint = "CreateFile", SetLastError=true)]
        private static extern uint CreateFile(string p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6);
        /// <summary>
        /// This overload returns IntPtr and does not set SetLastError, so Marshal.GetLastWin32Error
        /// after it does not show its failure, unlike the uint overload above.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern IntPtr CreateFile(string p0, uint p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6);
        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError=true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError=true)]
        private static extern bool CloseHandle(uint p0);
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet=CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr p0, ref long p1);
    }
}
