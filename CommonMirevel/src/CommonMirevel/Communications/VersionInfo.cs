using System;
using System.Windows.Forms;

namespace CommonMirevel.Communications
{
    // Holds radio Version Info, Returned to the calling program.
    public class VersionInfo
    {
        /// <summary>
        /// Constructors 
        /// </summary>
        public VersionInfo()
        {
            // Construct byte arrays
            SoftwareVersionBuffer = new byte[VersionInfo.SW_VERSION_LENGTH];
            DSPVersionBuffer = new byte[VersionInfo.DSP_VERSION_LENGTH];
            FileVersionBuffer = new byte[VersionInfo.FILE_VERSION_LENGTH];
            BSPVersionBuffer = new byte[VersionInfo.BSP_VERSION_LENGTH];
            // This is a byte, so new byte() gives 0, which BandString reports as "VHF".
            BandEnumeration = new byte();
            PCBRevisionBuffer = new byte[VersionInfo.PCB_REVISION_LENGTH];
            DateOfManufactureBuffer = new byte[VersionInfo.DATE_OF_MANUFACTURE_LENGTH];
            FIPSCOMBootloaderDateCodeBuffer = new byte[VersionInfo.FIPSCOM_DATE_CODE_LENGTH];
            FIPSCOMApplicationDateCodeBuffer = new byte[VersionInfo.FIPSCOM_DATE_CODE_LENGTH];
            ReleaseVersionStringBuffer = new byte[VersionInfo.RELEASE_VERSION_STRING_LENGTH];
        }

        //Defines
        public const byte SW_VERSION_LENGTH = 3;
        public const byte DSP_VERSION_LENGTH = 6;
        public const byte FILE_VERSION_LENGTH = 2;
        public const byte BSP_VERSION_LENGTH = 3;
        public const byte PCB_REVISION_LENGTH = 2;
        public const byte DATE_OF_MANUFACTURE_LENGTH = 4;
        public const byte FIPSCOM_DATE_CODE_LENGTH = 4;
        public const byte RELEASE_VERSION_STRING_LENGTH = 4;

        public byte[] SoftwareVersionBuffer;
        public byte[] DSPVersionBuffer;
        public byte[] FileVersionBuffer;
        public byte[] BSPVersionBuffer;
        // Enumeration constants for returned byte "BandEnumeration".
        public const byte BAND_VHF_CODE = 0x00;
        public const byte BAND_UHF_380_CODE = 0x20;
        public const byte BAND_UHF_HIGH_CODE = 0x40;
        public const byte BAND_700_800_CODE = 0x60;
        public byte BandEnumeration;
        public byte[] PCBRevisionBuffer;
        public byte[] DateOfManufactureBuffer;
        public byte[] FIPSCOMBootloaderDateCodeBuffer;
        public byte[] FIPSCOMApplicationDateCodeBuffer;
        public byte[] ReleaseVersionStringBuffer;

        /// <summary>
        /// Return a version string "x.x.x" from the Software Version.
        /// </summary>
        public string SWVersionString()
        {
            // Each byte is printed in decimal. For example, bytes 2, 10, 5 give "2.10.5".
            return SoftwareVersionBuffer[0].ToString() + "." + SoftwareVersionBuffer[1].ToString() + "." + SoftwareVersionBuffer[2].ToString();
        }

        /// <summary>
        /// Return an integer Major, Minor, or Revision version from the DSP Version.
        /// </summary>
        public UInt16 DSPMajor()
        {
            // Each DSP part is built from two bytes. This is assumed to combine them the same way
            // as the other MakeUInt calls.
            return (UInt16)Common.Util.MakeUInt(DSPVersionBuffer[0], DSPVersionBuffer[1]);
        }
        public UInt16 DSPMinor()
        {
            return (UInt16)Common.Util.MakeUInt(DSPVersionBuffer[2], DSPVersionBuffer[3]);
        }
        public UInt16 DSPRevision()
        {
            return (UInt16)Common.Util.MakeUInt(DSPVersionBuffer[4], DSPVersionBuffer[5]);
        }
        /// <summary>
        /// Return a version string "x.x.x" from the DSP Version.
        /// </summary>
        public string DSPVersionString()
        {
            return DSPMajor().ToString() + "." + DSPMinor().ToString() + "." + DSPRevision().ToString();
        }

        /// <summary>
        /// Return a version string "x.x" from the File Version.
        /// </summary>
        public string FileVersionString()
        {
            return FileVersionBuffer[0].ToString() + "." + FileVersionBuffer[1].ToString();
        }

        /// <summary>
        /// Return a version string "x.x.x" from the BSP Version.
        /// </summary>
        public string BSPVersionString()
        {
            return BSPVersionBuffer[0].ToString() + "." + BSPVersionBuffer[1].ToString() + "." + BSPVersionBuffer[2].ToString();
        }

        /// <summary>
        /// Return a frequency band string from the Frequency Band Enum.
        /// Possible Values: "VHF", "UHF 380", "UHF High", "700/800 MHz" or "Unknown".
        /// </summary>
        public string BandString()
        {
            string bandString;
            switch (BandEnumeration)
            {
                case (VersionInfo.BAND_VHF_CODE):
                    bandString = "VHF";
                    break;
                case (VersionInfo.BAND_UHF_380_CODE):
                    bandString = "UHF 380";
                    break;
                case (VersionInfo.BAND_UHF_HIGH_CODE):
                    bandString = "UHF High";
                    break;
                case (VersionInfo.BAND_700_800_CODE):
                    bandString = "700/800 MHz";
                    break;
                default:
                    bandString = "Unknown";
                    break;
            }
            return bandString;
        }

        /// <summary>
        /// Return a PCB Revision string from the PCB Revision.
        /// </summary>
        public string PCBRevisionString()
        {
            return  ((UInt16)Common.Util.MakeUInt(this.PCBRevisionBuffer[0], this.PCBRevisionBuffer[1])).ToString();
        }

        /// <summary>
        /// Return a date of manufacture string from the date of manufacture values.
        /// M/D/Y
        /// </summary>
        public string DateOfManufactureString()
        {
            // The year comes from bytes 2 to 3 and is formatted as month/day/year.
            UInt16 year = (UInt16)Common.Util.MakeUInt(DateOfManufactureBuffer[2], DateOfManufactureBuffer[3]);
            return DateOfManufactureBuffer[0].ToString() + "/" + DateOfManufactureBuffer[1].ToString() + "/" + year.ToString();
        }

        /// <summary>
        /// Return a version string from the FIPSCOM bootloader date code.
        /// </summary>
        public string FIPSCOMBootloaderString()
        {
            return this.FIPSCOMBootloaderDateCodeBuffer[0].ToString("X") + "." +
                   this.FIPSCOMBootloaderDateCodeBuffer[1].ToString("X") + "." +
                   this.FIPSCOMBootloaderDateCodeBuffer[2].ToString("X") + "." +
                   this.FIPSCOMBootloaderDateCodeBuffer[3].ToString("X");
        }

        /// <summary>
        /// Return a version string from the FIPSCOM application date code.
        /// </summary>
        public string FIPSCOMApplicationString()
        {
            return this.FIPSCOMApplicationDateCodeBuffer[0].ToString("X") + "." +
                   this.FIPSCOMApplicationDateCodeBuffer[1].ToString("X") + "." +
                   this.FIPSCOMApplicationDateCodeBuffer[2].ToString("X") + "." +
                   this.FIPSCOMApplicationDateCodeBuffer[3].ToString("X");
        }
     
        /// <summary>
        /// Return a version string from the Release version string.
        /// </summary>
        public string ReleaseVersionString()
        {
            return this.ReleaseVersionStringBuffer[0].ToString() + "." +
                   this.ReleaseVersionStringBuffer[1].ToString() + "." +
                   this.ReleaseVersionStringBuffer[2].ToString() + "." +
                   this.ReleaseVersionStringBuffer[3].ToString();
        }
    }
}
