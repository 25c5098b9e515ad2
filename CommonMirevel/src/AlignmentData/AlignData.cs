/*
 * Holds one radio's alignment block as typed packet fields and converts it to and from a tagged
 * byte stream. ParseRawData walks RawData: first a 6-byte header, then records of two tag bytes, a
 * big-endian 2-byte length and a payload. It loads each record it recognises into the matching
 * field. MakeRawData goes the other way: it resizes RawData to DataLength() bytes, writes all
 * fields in a fixed order and stores a checksum at offset 5. The SetupDefault methods fill every
 * field with per-model values without parsing. The Initialize, Validate and AdjustPostParsing
 * methods overwrite chosen fields, so they must run between ParseRawData and MakeRawData for their
 * changes to reach the output.
 */
using System;

namespace AlignmentData
{
    /// <summary>
    /// Each of the 36 Category tags maps to exactly one packet field, and MakeRawData writes all 36
    /// in declaration order. Adding a field therefore means changing the two enums, the
    /// constructor, SetupDefaultFile, the ParseRawData switch, MakeRawData and DataLength together.
    /// </summary>
    public class AlignData
    {
        /// <summary>
        /// Set only by SetupDefaultFile; parsing does not change it.
        /// </summary>
        public bool IsValidData;

        /// <summary>
        /// Serves as both the input of ParseRawData and the output of MakeRawData. Array.Resize in
        /// MakeRawData assigns a new array whenever the size changes, so a reference taken before
        /// that call keeps the old buffer.
        /// </summary>
        public byte[] RawData;
        /// <summary>
        /// Filled from bytes 0 to 2 by ParseRawData. MakeRawData writes its own three letters and
        /// neither reads nor updates this array.
        /// </summary>
        public byte[] Preamble;
        /// <summary>
        /// Filled from bytes 3 and 4 by ParseRawData. MakeRawData writes 01 00 at those offsets
        /// directly, whatever this array holds.
        /// </summary>
        public byte[] Version;
        /// <summary>
        /// Holds byte 5 exactly as parsed. MakeRawData computes a fresh checksum into RawData[5]
        /// but leaves this field unchanged.
        /// </summary>
        public byte Checksum;

        /// <summary>
        /// Its single data byte selects the frequency limits MakeRawData writes. The values 0x00,
        /// 0x20 and 0x40 have their own branches, and every other value shares the last branch.
        /// </summary>
        public BytePacket RadioType;
        /// <summary>
        /// Two data bytes, big-endian on both read and write. Every SetupDefault method passes 0.
        /// </summary>
        public UshortPacket CrystalFrequencyAdjustment;
        /// <summary>
        /// ParseRawData builds it from a signed 4-byte integer. MakeRawData overwrites it from
        /// RadioType before writing, so a parsed value never reaches the output block.
        /// </summary>
        public DoublePacket LowFrequencyInHz;
        /// <summary>
        /// Each default call passes the same limits MakeRawData later forces for that radio type.
        /// For example, type 0x20 gets 380000000 and 470000000 in both places.
        /// </summary>
        public DoublePacket HighFrequencyInHz;
        /// <summary>
        /// Array fields are written with Array.Copy using their own DataLength. The stored length
        /// therefore decides both the record header and how many payload bytes follow it.
        /// </summary>
        public ByteArrayPacket RxCoarseTuneValues;
        public ByteArrayPacket TxCoarseTuneValues;
        public ByteArrayPacket RxPhaseDetectorCurveValues;
        public ByteArrayPacket TxPhaseDetectorCurveValues;
        public ByteArrayPacket VCOModulationValues;
        public ByteArrayPacket TxPowerCurveValues;
        public ByteArrayPacket FETune1CurveValues;
        public ByteArrayPacket FETune2CurveValues;
        public ByteArrayPacket IFTuneValues;
        /// <summary>
        /// Every model's defaults use the bytes 35 35 35 here and in all later power-parameter
        /// fields.
        /// </summary>
        public ByteArrayPacket TxPowerParameters;
        public ByteArrayPacket TxHighPowerParameters;
        public ByteArrayPacket FETune3CurveValues;
        public ByteArrayPacket FETune4CurveValues;
        /// <summary>
        /// One data byte. The 150, 400 and 500 defaults pass 144, and the 800 defaults pass 0.
        /// </summary>
        public BytePacket IFTuneMatch;
        /// <summary>
        /// The four threshold fields are 2-byte big-endian values. The defaults are 32000, 7300,
        /// 13000 and 500 in declaration order, so 32000 goes out as 7D 00.
        /// </summary>
        public UshortPacket WidebandSquelchThreshold;
        public UshortPacket WidebandUnsquelchThreshold;
        public UshortPacket NarrowbandSquelchThreshold;
        public UshortPacket NarrowbandUnsquelchThreshold;
        /// <summary>
        /// From here on, ParseRawData accepts most of the array fields only when the stated length
        /// equals the CategoryLength exactly. For radios that are not 800-band,
        /// AdjustPostParsing_Non800 later replaces all of them with zeros.
        /// </summary>
        public ByteArrayPacket RxCoarseTuneValues2;
        public ByteArrayPacket TxCoarseTuneValues2;
        public ByteArrayPacket RxPhaseDetectorCurveValues2;
        public ByteArrayPacket TxPhaseDetectorCurveValues2;
        public ByteArrayPacket VCOModulationValues2;
        public ByteArrayPacket TxPowerCurveValues2;
        public ByteArrayPacket TxPowerParameters2;
        public ByteArrayPacket VCOModulationValues3;
        public ByteArrayPacket VCOModulationValues4;
        public ByteArrayPacket TxPowerCurveValues3;
        public ByteArrayPacket TxPowerParameters3;
        public ByteArrayPacket TxPowerCurveValues4;
        public ByteArrayPacket TxPowerParameters4;
        /// <summary>
        /// Read and written as four big-endian bytes, like the frequency limits. Every default
        /// passes 67108864.0.
        /// </summary>
        public DoublePacket RssiScale;

        /// <summary>
        /// These values are the second byte of each record header, which ParseRawData reads into
        /// category. They run from 0x00 to 0x23 without gaps, which makes Count equal 36.
        /// </summary>
        public enum Category
        {
            RadioType = 0x00,                    //Length 1
            CrystalFrequencyAdjustment = 0x01,   //Length 2
            LowFrequency = 0x02,				 //Length 4
            HighFrequency = 0x03,				 //Length 4
            RxCoarseTuneValues = 0x04,           //Length 9
            TxCoarseTuneValues = 0x05,		     //Length 9
            RxPhaseDetectorValues = 0x06,        //Length 5
            TxPhaseDetectorValues = 0x07,        //Length 5
            VCOModValues = 0x08,                 //Length 9
            TxPowerCurveValues = 0x09,           //Length 9
            FETune1Values = 0x0A,                //Length 9
            FETune2Values = 0x0B,                //Length 9
            IFTuneValues = 0x0C,                 //Length 3
            TxPowerParameters = 0x0D,            //Length 3
            TxHighPowerParameters = 0x0E,		 //Length 3
            RxCoarseTuneValues2 = 0x0F,          //Length 9
            TxCoarseTuneValues2 = 0x10,		     //Length 9
            FETune3Values = 0x11,                //Length 9
            FETune4Values = 0x12,                //Length 9
            IFTuneMatch = 0x13,					 //Length 1
            WidebandSquelchThreshold = 0x14,	 //Length 2
            WidebandUnsquelchThreshold = 0x15,	 //Length 2
            NarrowbandSquelchThreshold = 0x16,	 //Length 2
            NarrowbandUnsquelchThreshold = 0x17, //Length 2
            RxPhaseDetectorValues2 = 0x18,       //Length 5
            TxPhaseDetectorValues2 = 0x19,       //Length 5
            VCOModValues2 = 0x1A,                //Length 9
            TxPowerCurveValues2 = 0x1B,          //Length 9
            TxPowerParameters2 = 0x1C,           //Length 3
            VCOModValues3 = 0x1D,                //Length 9
            VCOModValues4 = 0x1E,                //Length 9
            RssiScale = 0x1F,                    //Length 4
            TxPowerCurveValues3 = 0x20,          //Length 9
            TxPowerParameters3 = 0x21,           //Length 3
            TxPowerCurveValues4 = 0x22,          //Length 9
            /// <summary>
            /// This is the highest tag. The ParseRawData switch has a case for every value up to
            /// here, so tags from 0x24 upward, including the Count value, match no case and are
            /// only skipped.
            /// </summary>
            TxPowerParameters4 = 0x23,           //Length 3
            /// <summary>
            /// Count equals the number of tags. Adding a tag after it would change that number.
            /// </summary>
            Count   // this must be the last item
        };

        /// <summary>
        /// Payload size in bytes for each Category. Since names are shared, values must be looked
        /// up by name and not by position, because the two enums are ordered differently.
        /// </summary>
        public enum CategoryLength
        {
            /// <summary>
            /// Every value is below 256. ParseRawData compares the ushort dataLength with these
            /// after a byte cast, so a stated length of 0x0109 does not match 9.
            /// </summary>
            RadioType = 0x01,                    //Length 1
            CrystalFrequencyAdjustment = 0x02,   //Length 2
            LowFrequency = 0x04,				 //Length 4
            HighFrequency = 0x04,				 //Length 4
            RxCoarseTuneValues = 0x09,           //Length 9
            TxCoarseTuneValues = 0x09,		     //Length 9
            RxPhaseDetectorValues = 0x05,        //Length 5
            TxPhaseDetectorValues = 0x05,        //Length 5
            VCOModValues = 0x09,                 //Length 9
            TxPowerCurveValues = 0x09,           //Length 9
            FETune1Values = 0x09,                //Length 9
            FETune2Values = 0x09,                //Length 9
            IFTuneValues = 0x03,                 //Length 3
            TxPowerParameters = 0x03,            //Length 3
            TxHighPowerParameters = 0x03,		 //Length 3
            FETune3Values = 0x09,                //Length 9
            FETune4Values = 0x09,                //Length 9
            IFTuneMatch = 0x01,			         //Length 1
            WidebandSquelchThreshold = 0x02,	 //Length 2
            WidebandUnsquelchThreshold = 0x02,	 //Length 2
            NarrowbandSquelchThreshold = 0x02,	 //Length 2
            NarrowbandUnsquelchThreshold = 0x02, //Length 2
            RxCoarseTuneValues2 = 0x09,          //Length 9
            TxCoarseTuneValues2 = 0x09,		     //Length 9
            RxPhaseDetectorValues2 = 0x05,       //Length 5
            TxPhaseDetectorValues2 = 0x05,       //Length 5
            VCOModValues2 = 0x09,                //Length 9
            TxPowerCurveValues2 = 0x09,          //Length 9
            TxPowerParameters2 = 0x03,           //Length 3
            VCOModValues3 = 0x09,                //Length 9
            VCOModValues4 = 0x09,                //Length 9
            TxPowerCurveValues3 = 0x09,          //Length 9
            TxPowerParameters3 = 0x03,           //Length 3
            TxPowerCurveValues4 = 0x09,          //Length 9
            TxPowerParameters4 = 0x03,           //Length 3
            RssiScale = 0x04                     //Length 4
        };

        /// <summary>
        /// Creates every packet so that no field is null before a parse or a SetupDefault call.
        /// Their starting lengths and data are whatever the packet types' own constructors give
        /// them.
        /// </summary>
        public AlignData()
        {
            IsValidData = false;
            // This size is larger than DataLength. MakeRawData resizes the array before writing.
            RawData = new byte[515];
            // The sizes 3 and 2 match the first five header bytes ParseRawData copies. The sixth
            // header byte goes into Checksum.
            Preamble = new byte[3];
            Version = new byte[2];
            Checksum = 0;
            RadioType = new BytePacket();
            CrystalFrequencyAdjustment = new UshortPacket();
            LowFrequencyInHz = new DoublePacket();
            HighFrequencyInHz = new DoublePacket();
            RxCoarseTuneValues = new ByteArrayPacket();
            TxCoarseTuneValues = new ByteArrayPacket();
            RxPhaseDetectorCurveValues = new ByteArrayPacket();
            TxPhaseDetectorCurveValues = new ByteArrayPacket();
            VCOModulationValues = new ByteArrayPacket();
            TxPowerCurveValues = new ByteArrayPacket();
            FETune1CurveValues = new ByteArrayPacket();
            FETune2CurveValues = new ByteArrayPacket();
            IFTuneValues = new ByteArrayPacket();
            TxPowerParameters = new ByteArrayPacket();
            TxHighPowerParameters = new ByteArrayPacket();
            FETune3CurveValues = new ByteArrayPacket();
            FETune4CurveValues = new ByteArrayPacket();
            IFTuneMatch = new BytePacket();
            WidebandSquelchThreshold = new UshortPacket();
            WidebandUnsquelchThreshold = new UshortPacket();
            NarrowbandSquelchThreshold = new UshortPacket();
            NarrowbandUnsquelchThreshold = new UshortPacket();
            RxCoarseTuneValues2 = new ByteArrayPacket();
            TxCoarseTuneValues2 = new ByteArrayPacket();
            RxPhaseDetectorCurveValues2 = new ByteArrayPacket();
            TxPhaseDetectorCurveValues2 = new ByteArrayPacket();
            VCOModulationValues2 = new ByteArrayPacket();
            TxPowerCurveValues2 = new ByteArrayPacket();
            TxPowerParameters2 = new ByteArrayPacket();
            VCOModulationValues3 = new ByteArrayPacket();
            VCOModulationValues4 = new ByteArrayPacket();
            TxPowerCurveValues3 = new ByteArrayPacket();
            TxPowerParameters3 = new ByteArrayPacket();
            TxPowerCurveValues4 = new ByteArrayPacket();
            TxPowerParameters4 = new ByteArrayPacket();
            RssiScale = new DoublePacket();
        }

        /// <summary>
        /// The fixed size of the block MakeRawData writes: 6 header bytes plus 350 record bytes for
        /// the standard field lengths.
        /// </summary>
        public static int DataLength()
        {
            int retVal = 0;

            // A new record in MakeRawData raises this total by 4 header bytes plus its payload
            // size. For example, one more 9-byte array would make the total 369.
            retVal += 356;

            return retVal;
        }

        /// <summary>
        /// Loads every field with software category 0, its Category tag and its CategoryLength.
        /// Each array argument must hold at least that field's length. The same argument array may
        /// be shared by several fields.
        /// </summary>
        private void SetupDefaultFile(byte radioType, ushort crystalFrequency, double lowFrequency, double highFrequency,
            byte[] rxCoarseValues, byte[] txCoarseValues,
            byte[] rxPDValues, byte[] txPDValues,
            byte[] vcoModValues, byte[] txPowerCurve,
            byte[] fe1Values, byte[] fe2Values,
            byte[] fe3Values, byte[] fe4Values,
            byte[] ifTuneValues, byte[] txPowerParms,
            byte ifTuneMatch, ushort wbSquelch,
            ushort wbUnsquelch, ushort nbSquelch,
            ushort nbUnsquelch, byte[] rxCoarseValues2,
            byte[] txCoarseValues2, byte[] rxPDValues2,
            byte[] txPDValues2, byte[] vcoModValues2,
            byte[] txPowerCurve2, byte[] txPowerParms2,
            byte[] vcoModValues3, byte[] vcoModValues4,
            double rssiScale, byte[] txPowerCurve3,
            byte[] txPowerParms3, byte[] txPowerCurve4,
            byte[] txPowerParms4)
        {
            // The flag is raised before any of the 36 loads, and nothing later in this method
            // clears it again.
            IsValidData = true;

            //0 to 155MHz
            RadioType.LoadPacket(0, (byte)Category.RadioType, (ushort)CategoryLength.RadioType, (radioType));
            // Every load here passes 0 as its first argument, the position that ParseRawData fills
            // from softwareCategory. A default block therefore carries 0 in that byte of all 36
            // records.
            CrystalFrequencyAdjustment.LoadPacket(0, (byte)Category.CrystalFrequencyAdjustment, (ushort)CategoryLength.CrystalFrequencyAdjustment, crystalFrequency);
            // The double comes from an int product at the call site. For example, 136 * 1000000 is
            // computed as the int 136000000 and then widened; the largest product used, 870000000,
            // still fits in an int.
            LowFrequencyInHz.LoadPacket(0, (byte)Category.LowFrequency, (ushort)CategoryLength.LowFrequency, lowFrequency);
            HighFrequencyInHz.LoadPacket(0, (byte)Category.HighFrequency, (ushort)CategoryLength.HighFrequency, highFrequency);
            // Lengths come from CategoryLength, not from the argument arrays. The 9-byte zero
            // arrays the callers pass are long enough for any field here, because 9 is the longest
            // array length.
            RxCoarseTuneValues.LoadPacket(0, (byte)Category.RxCoarseTuneValues, (ushort)CategoryLength.RxCoarseTuneValues, rxCoarseValues);
            TxCoarseTuneValues.LoadPacket(0, (byte)Category.TxCoarseTuneValues, (ushort)CategoryLength.TxCoarseTuneValues, txCoarseValues);
            RxPhaseDetectorCurveValues.LoadPacket(0, (byte)Category.RxPhaseDetectorValues, (ushort)CategoryLength.RxPhaseDetectorValues, rxPDValues);
            TxPhaseDetectorCurveValues.LoadPacket(0, (byte)Category.TxPhaseDetectorValues, (ushort)CategoryLength.TxPhaseDetectorValues, txPDValues);
            VCOModulationValues.LoadPacket(0, (byte)Category.VCOModValues, (ushort)CategoryLength.VCOModValues, vcoModValues);
            TxPowerCurveValues.LoadPacket(0, (byte)Category.TxPowerCurveValues, (ushort)CategoryLength.TxPowerCurveValues, txPowerCurve);
            FETune1CurveValues.LoadPacket(0, (byte)Category.FETune1Values, (ushort)CategoryLength.FETune1Values, fe1Values);
            FETune2CurveValues.LoadPacket(0, (byte)Category.FETune2Values, (ushort)CategoryLength.FETune2Values, fe2Values);
            // IFTuneValues is 3 bytes. The 800 defaults pass their 3-byte tempvco array here, and
            // the other models pass their own 3-byte iftune.
            IFTuneValues.LoadPacket(0, (byte)Category.IFTuneValues, (ushort)CategoryLength.IFTuneValues, ifTuneValues);
            TxPowerParameters.LoadPacket(0, (byte)Category.TxPowerParameters, (ushort)CategoryLength.TxPowerParameters, txPowerParms);
            // The high-power parameters take the same array as the normal power parameters.
            TxHighPowerParameters.LoadPacket(0, (byte)Category.TxHighPowerParameters, (ushort)CategoryLength.TxHighPowerParameters, txPowerParms);
            // FE3 and FE4 are loaded with the band-1 values. The 150 defaults pass zero arrays for
            // both, while the 400 and 500 defaults pass real curves.
            FETune3CurveValues.LoadPacket(0, (byte)Category.FETune3Values, (ushort)CategoryLength.FETune3Values, fe3Values);
            FETune4CurveValues.LoadPacket(0, (byte)Category.FETune4Values, (ushort)CategoryLength.FETune4Values, fe4Values);
            IFTuneMatch.LoadPacket(0, (byte)Category.IFTuneMatch, (ushort)CategoryLength.IFTuneMatch, ifTuneMatch);
            WidebandSquelchThreshold.LoadPacket(0, (byte)Category.WidebandSquelchThreshold, (ushort)CategoryLength.WidebandSquelchThreshold, wbSquelch);
            WidebandUnsquelchThreshold.LoadPacket(0, (byte)Category.WidebandUnsquelchThreshold, (ushort)CategoryLength.WidebandUnsquelchThreshold, wbUnsquelch);
            NarrowbandSquelchThreshold.LoadPacket(0, (byte)Category.NarrowbandSquelchThreshold, (ushort)CategoryLength.NarrowbandSquelchThreshold, nbSquelch);
            NarrowbandUnsquelchThreshold.LoadPacket(0, (byte)Category.NarrowbandUnsquelchThreshold, (ushort)CategoryLength.NarrowbandUnsquelchThreshold, nbUnsquelch);

            //155 - 175MHz or 870-900MHz
            RxCoarseTuneValues2.LoadPacket(0, (byte)Category.RxCoarseTuneValues2, (ushort)CategoryLength.RxCoarseTuneValues2, rxCoarseValues2);
            TxCoarseTuneValues2.LoadPacket(0, (byte)Category.TxCoarseTuneValues2, (ushort)CategoryLength.TxCoarseTuneValues2, txCoarseValues2);
            RxPhaseDetectorCurveValues2.LoadPacket(0, (byte)Category.RxPhaseDetectorValues2, (ushort)CategoryLength.RxPhaseDetectorValues2, rxPDValues2);
            TxPhaseDetectorCurveValues2.LoadPacket(0, (byte)Category.TxPhaseDetectorValues2, (ushort)CategoryLength.TxPhaseDetectorValues2, txPDValues2);
            VCOModulationValues2.LoadPacket(0, (byte)Category.VCOModValues2, (ushort)CategoryLength.VCOModValues2, vcoModValues2);
            TxPowerCurveValues2.LoadPacket(0, (byte)Category.TxPowerCurveValues2, (ushort)CategoryLength.TxPowerCurveValues2, txPowerCurve2);
            // TxPowerParameters2 takes a length of 3. The 800 defaults pass the 3-byte temptx, and
            // the other models pass the 9-byte zero array.
            TxPowerParameters2.LoadPacket(0, (byte)Category.TxPowerParameters2, (ushort)CategoryLength.TxPowerParameters2, txPowerParms2);

            //175 - 225MHz or 900MHz - 1GHz
            VCOModulationValues3.LoadPacket(0, (byte)Category.VCOModValues3, (ushort)CategoryLength.VCOModValues3, vcoModValues3);
            VCOModulationValues4.LoadPacket(0, (byte)Category.VCOModValues4, (ushort)CategoryLength.VCOModValues4, vcoModValues4);
            // RssiScale is loaded in tag order here, although MakeRawData writes it last.
            RssiScale.LoadPacket(0, (byte)Category.RssiScale, (ushort)CategoryLength.RssiScale, rssiScale);
            TxPowerCurveValues3.LoadPacket(0, (byte)Category.TxPowerCurveValues3, (ushort)CategoryLength.TxPowerCurveValues3, txPowerCurve3);
            TxPowerParameters3.LoadPacket(0, (byte)Category.TxPowerParameters3, (ushort)CategoryLength.TxPowerParameters3, txPowerParms3);

            //225 - 400MHz or 1GHz - 1.3GHz
            TxPowerCurveValues4.LoadPacket(0, (byte)Category.TxPowerCurveValues4, (ushort)CategoryLength.TxPowerCurveValues4, txPowerCurve4);
            TxPowerParameters4.LoadPacket(0, (byte)Category.TxPowerParameters4, (ushort)CategoryLength.TxPowerParameters4, txPowerParms4);
        }

        /// <summary>
        /// Builds a complete default block for radio type 0x00 with the limits 136000000 and
        /// 174000000. SetupDefaultM150File passes the same arguments byte for byte.
        /// </summary>
        public void SetupDefaultP150File()
        {
            // The same four squelch values appear in every SetupDefault method. MakeRawData writes
            // each one as two big-endian bytes, so 7300 becomes 1C 84.
            ushort wbsq = 32000;	//130
            ushort wbusq = 7300;	//120
            ushort nbsq = 13000;	//165
            ushort nbusq = 500;		//15

            // The coarse-tune curves are 9 bytes, which matches CategoryLength for both the Rx and
            // the Tx record.
            byte[] rxcoarse = { 0xF8, 0x37, 0x00, 0x64, 0x4A, 0x0C, 0x6A, 0x05, 0x4D };
            byte[] txcoarse = { 0xF8, 0x5A, 0x00, 0x70, 0xC7, 0x03, 0x74, 0x00, 0xC5 };

            // The phase-detector curves are 5 bytes. ValidateP150PhaseDetectorCurves writes the
            // same two arrays back later.
            byte[] rxpd = { 0xF5, 0x64, 0x00, 0x14, 0x00 };
            byte[] txpd = { 0xF5, 0x4C, 0x00, 0x14, 0x00 };

            // The txpower array matches the one InitializeP150TransmitPowerValues restores.
            byte[] vco = { 0xF9, 0x5E, 0x80, 0xC3, 0xAA, 0xFE, 0x11, 0x16, 0x45 };
            byte[] txpower = { 0xfa, 0x30, 0x80, 0xd0, 0x04, 0x5d, 0x4e, 0xcd, 0x6d };

            // These two FE curves match InitializeP150FrontEndTuningCurves.
            byte[] fe1 = { 0xF9, 0x34, 0x00, 0x5D, 0x5E, 0xA3, 0x52, 0x3a, 0xd1 };
            byte[] fe2 = { 0xF8, 0x72, 0x00, 0x48, 0xc5, 0x58, 0xfc, 0xc6, 0x3E };

            // Three bytes each, matching the 3-byte lengths of the IF tune and power-parameter
            // records.
            byte[] iftune = { 0x02, 0x38, 0x40 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            // This one zero array serves FE3, FE4 and every second-band and later array field.
            // Those records therefore go out as zeros of their standard lengths.
            byte[] templine = new byte[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };	//250

            //0 to 155MHz
            SetupDefaultFile(0x00, 0x00, (136 * 1000000), (174 * 1000000), rxcoarse, txcoarse, rxpd, txpd, vco, txpower, fe1, fe2, templine, templine, iftune, txpowerparms, 144, wbsq, wbusq, nbsq, nbusq, templine, templine, templine, templine, templine, templine, templine, templine, templine, 67108864.0, templine, templine, templine, templine);
        }

        /// <summary>
        /// Builds radio type 0x20 with the limits 380000000 and 470000000. Unlike the 150 defaults,
        /// it supplies real FE3 and FE4 curves. SetupDefaultM400File differs only in the fourth
        /// byte of the Tx phase-detector curve.
        /// </summary>
        public void SetupDefaultP400File()
        {
            ushort wbsq = 32000;	//130
            ushort wbusq = 7300;	//120
            ushort nbsq = 13000;	//165
            ushort nbusq = 500;		//15

            byte[] rxcoarse = { 0xF9, 0x16, 0x80, 0x43, 0x80, 0xf9, 0x40, 0x21, 0xc0 };
            byte[] txcoarse = { 0xF8, 0x34, 0x00, 0x7b, 0x00, 0x04, 0x80, 0x0d, 0x80 };

            // ValidateP400PhaseDetectorCurves writes these same two arrays back.
            byte[] rxpd = { 0xFF, 0x00, 0x0F, 0x00, 0x09 };
            byte[] txpd = { 0xF5, 0x48, 0x00, 0x20, 0x00 };

            byte[] vco = { 0xF9, 0x4F, 0x00, 0x9E, 0x40, 0x3A, 0x80, 0xF4, 0xC0 };

            byte[] txpower = { 0xfa, 0x2d, 0x80, 0xd5, 0xe0, 0x63, 0x00, 0xc4, 0x60 };

            // These four FE curves match InitializeP400FrontEndTuningCurves.
            byte[] fe1 = { 0xFA, 0x0F, 0x00, 0x51, 0x60, 0x95, 0x20, 0x43, 0x80 };
            byte[] fe2 = { 0xF9, 0x28, 0x80, 0x1C, 0x00, 0x5E, 0x80, 0xCE, 0x80 };
            byte[] fe3 = { 0xF9, 0x19, 0x00, 0x6B, 0x00, 0xE0, 0x80, 0x09, 0x00 };
            byte[] fe4 = { 0xF9, 0x21, 0x80, 0x58, 0xC0, 0xE9, 0x80, 0x0B, 0x40 };

            byte[] iftune = { 0x04, 0x30, 0x50 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            // Zeros for every second-band and later array field, as in the other non-800 defaults.
            byte[] templine = new byte[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };	//250

            //315 - 470MHz
            SetupDefaultFile(0x20, 0x00, (380 * 1000000), (470 * 1000000), rxcoarse, txcoarse, rxpd, txpd, vco, txpower, fe1, fe2, fe3, fe4, iftune, txpowerparms, 144, wbsq, wbusq, nbsq, nbusq, templine, templine, templine, templine, templine, templine, templine, templine, templine, 67108864.0, templine, templine, templine, templine);
        }

        /// <summary>
        /// Builds radio type 0x40 with the limits 440000000 and 520000000, including real FE3 and
        /// FE4 curves. SetupDefaultM500File passes identical arguments.
        /// </summary>
        public void SetupDefaultP500File()
        {
            ushort wbsq = 32000;	//130
            ushort wbusq = 7300;	//120
            ushort nbsq = 13000;	//165
            ushort nbusq = 500;		//15

            byte[] rxcoarse = { 0xF8, 0x4A, 0x00, 0x71, 0x16, 0xFB, 0x3C, 0x16, 0xAE };
            byte[] txcoarse = { 0xF9, 0x1E, 0x00, 0x42, 0x0C, 0xF6, 0xDB, 0x0D, 0x99 };

            // These match ValidateP500PhaseDetectorCurves.
            byte[] rxpd = { 0xF5, 0x40, 0x00, 0x60, 0x00 };
            byte[] txpd = { 0xF5, 0x60, 0x00, 0x60, 0x00 };

            byte[] vco = { 0xFA, 0x3B, 0xC0, 0x97, 0x58, 0x58, 0xF6, 0xE4, 0xF2 };

            // This array matches InitializeP500TransmitPowerValues.
            byte[] txpower = { 0xf9, 0x57, 0x80, 0xd0, 0xc2, 0x62, 0xfa, 0xd0, 0xc4 };

            byte[] fe1 = { 0xF8, 0x4F, 0x00, 0x59, 0x96, 0x47, 0xBF, 0xCE, 0xAB };
            byte[] fe2 = { 0xF8, 0x57, 0x00, 0x6D, 0x17, 0x28, 0x3A, 0xE9, 0xAF };
            byte[] fe3 = { 0xF9, 0x1C, 0x80, 0x65, 0x0D, 0xBC, 0x58, 0x31, 0x9B };
            byte[] fe4 = { 0xF9, 0x2C, 0x80, 0x64, 0xCD, 0xB7, 0xD9, 0x33, 0xDA };

            // Differs from the 400 defaults only in the middle byte, 0x40 instead of 0x30.
            byte[] iftune = { 0x04, 0x40, 0x50 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            // Zeros for every second-band and later array field.
            byte[] templine = new byte[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };	//250

            //400 - 520MHz
            SetupDefaultFile(0x40, 0x00, (440 * 1000000), (520 * 1000000), rxcoarse, txcoarse, rxpd, txpd, vco, txpower, fe1, fe2, fe3, fe4, iftune, txpowerparms, 144, wbsq, wbusq, nbsq, nbusq, templine, templine, templine, templine, templine, templine, templine, templine, templine, 67108864.0, templine, templine, templine, templine);
        }

        /// <summary>
        /// Radio type 0x60 falls to the last branch in MakeRawData, which gives 763000000 and
        /// 870000000, the same limits passed here. Unlike the other models, every band gets
        /// non-zero curves: the band-1 arrays are reused for the later bands, and only the four FE
        /// curves are zero.
        /// </summary>
        public void SetupDefaultP800File()
        {
            ushort wbsq = 32000;	//130
            ushort wbusq = 7300;	//120
            ushort nbsq = 13000;	//165
            ushort nbusq = 500;		//15

            // The Rx and Tx coarse curves hold the same bytes, and both arrays are passed again
            // for band 2.
            byte[] rxcoarse = { 0xf8, 0x5c, 0x00, 0xfc, 0x80, 0x0d, 0x80, 0xf7, 0x00 };
            byte[] txcoarse = { 0xf8, 0x5c, 0x00, 0xfc, 0x80, 0x0d, 0x80, 0xf7, 0x00 };

            byte[] rxpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };
            byte[] txpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };

            // vco and vco2 differ only in their second byte. vco feeds all four VCO modulation
            // fields, and vco2 feeds all four transmit power curves.
            byte[] vco = { 0xf9, 0x40, 0x00, 0xfe, 0x40, 0x06, 0xc0, 0xfb, 0x80 };
            byte[] vco2 = { 0xf9, 0x45, 0x00, 0xfe, 0x40, 0x06, 0xc0, 0xfb, 0x80 };

            // tempvco goes to IFTuneValues. temptx goes to every power-parameter field, including
            // the high-power one.
            byte[] tempvco = { 0x02, 0x38, 0x40 };
            byte[] temptx = { 0x35, 0x35, 0x35 };

            // new byte[9] starts as all zeros. In the 800 defaults it fills only the four FE
            // curves.
            byte[] templine = new byte[9];

            //673 - 1080MHz
            SetupDefaultFile(0x60, 0x00, (763 * 1000000), (870 * 1000000), rxcoarse, txcoarse, rxpd, txpd, vco, vco2, templine, templine, templine, templine, tempvco, temptx, 0x00, wbsq, wbusq, nbsq, nbusq, rxcoarse, txcoarse, rxpd, txpd, vco, vco2, temptx, vco, vco, 67108864.0, vco2, temptx, vco2, temptx);
        }

        /// <summary>
        /// Passes the same arguments as SetupDefaultP150File.
        /// </summary>
        public void SetupDefaultM150File()
        {
            ushort wbsq = 32000;	//130
            ushort wbusq = 7300;	//120
            ushort nbsq = 13000;	//165
            ushort nbusq = 500;		//15

            byte[] rxcoarse = { 0xF8, 0x37, 0x00, 0x64, 0x4A, 0x0C, 0x6A, 0x05, 0x4D };
            byte[] txcoarse = { 0xF8, 0x5A, 0x00, 0x70, 0xC7, 0x03, 0x74, 0x00, 0xC5 };

            byte[] rxpd = { 0xF5, 0x64, 0x00, 0x14, 0x00 };
            byte[] txpd = { 0xF5, 0x4C, 0x00, 0x14, 0x00 };

            byte[] vco = { 0xF9, 0x5E, 0x80, 0xC3, 0xAA, 0xFE, 0x11, 0x16, 0x45 };
            byte[] txpower = { 0xfa, 0x30, 0x80, 0xd0, 0x04, 0x5d, 0x4e, 0xcd, 0x6d };

            byte[] fe1 = { 0xF9, 0x34, 0x00, 0x5D, 0x5E, 0xA3, 0x52, 0x3a, 0xd1 };
            byte[] fe2 = { 0xF8, 0x72, 0x00, 0x48, 0xc5, 0x58, 0xfc, 0xc6, 0x3E };

            byte[] iftune = { 0x02, 0x38, 0x40 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            byte[] templine = new byte[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };	//250

            //0-155MHz
            SetupDefaultFile(0x00, 0x00, (136 * 1000000), (174 * 1000000), rxcoarse, txcoarse, rxpd, txpd, vco, txpower, fe1, fe2, templine, templine, iftune, txpowerparms, 144, wbsq, wbusq, nbsq, nbusq, templine, templine, templine, templine, templine, templine, templine, templine, templine, 67108864.0, templine, templine, templine, templine);
        }

        /// <summary>
        /// Same as SetupDefaultP400File except for the Tx phase-detector curve.
        /// </summary>
        public void SetupDefaultM400File()
        {
            ushort wbsq = 32000;	//130
            ushort wbusq = 7300;	//120
            ushort nbsq = 13000;	//165
            ushort nbusq = 500;		//15

            byte[] rxcoarse = { 0xF9, 0x16, 0x80, 0x43, 0x80, 0xf9, 0x40, 0x21, 0xc0 };
            byte[] txcoarse = { 0xF8, 0x34, 0x00, 0x7b, 0x00, 0x04, 0x80, 0x0d, 0x80 };

            byte[] rxpd = { 0xFF, 0x00, 0x0F, 0x00, 0x09 };
            // The fourth byte is 0x40 here and 0x20 in the P400 defaults.
            // ValidateM400PhaseDetectorCurves uses the same 0x40.
            byte[] txpd = { 0xF5, 0x48, 0x00, 0x40, 0x00 };

            byte[] vco = { 0xF9, 0x4F, 0x00, 0x9E, 0x40, 0x3A, 0x80, 0xF4, 0xC0 };

            byte[] txpower = { 0xfa, 0x2d, 0x80, 0xd5, 0xe0, 0x63, 0x00, 0xc4, 0x60 };
            byte[] fe1 = { 0xFA, 0x0F, 0x00, 0x51, 0x60, 0x95, 0x20, 0x43, 0x80 };
            byte[] fe2 = { 0xF9, 0x28, 0x80, 0x1C, 0x00, 0x5E, 0x80, 0xCE, 0x80 };
            byte[] fe3 = { 0xF9, 0x19, 0x00, 0x6B, 0x00, 0xE0, 0x80, 0x09, 0x00 };
            byte[] fe4 = { 0xF9, 0x21, 0x80, 0x58, 0xC0, 0xE9, 0x80, 0x0B, 0x40 };

            byte[] iftune = { 0x04, 0x30, 0x50 };

            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            // Zeros for every second-band and later array field.
            byte[] templine = new byte[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };	//250

            //315-470MHz
            SetupDefaultFile(0x20, 0x00, (380 * 1000000), (470 * 1000000), rxcoarse, txcoarse, rxpd, txpd, vco, txpower, fe1, fe2, fe3, fe4, iftune, txpowerparms, 144, wbsq, wbusq, nbsq, nbusq, templine, templine, templine, templine, templine, templine, templine, templine, templine, 67108864.0, templine, templine, templine, templine);
        }

        /// <summary>
        /// Passes the same arguments as SetupDefaultP500File.
        /// </summary>
        public void SetupDefaultM500File()
        {
            ushort wbsq = 32000;	//130
            ushort wbusq = 7300;	//120
            ushort nbsq = 13000;	//165
            ushort nbusq = 500;		//15

            byte[] rxcoarse = { 0xF8, 0x4A, 0x00, 0x71, 0x16, 0xFB, 0x3C, 0x16, 0xAE };
            byte[] txcoarse = { 0xF9, 0x1E, 0x00, 0x42, 0x0C, 0xF6, 0xDB, 0x0D, 0x99 };

            byte[] rxpd = { 0xF5, 0x40, 0x00, 0x60, 0x00 };
            byte[] txpd = { 0xF5, 0x60, 0x00, 0x60, 0x00 };

            byte[] vco = { 0xFA, 0x3B, 0xC0, 0x97, 0x58, 0x58, 0xF6, 0xE4, 0xF2 };

            byte[] txpower = { 0xf9, 0x57, 0x80, 0xd0, 0xc2, 0x62, 0xfa, 0xd0, 0xc4 };

            byte[] fe1 = { 0xF8, 0x4F, 0x00, 0x59, 0x96, 0x47, 0xBF, 0xCE, 0xAB };
            byte[] fe2 = { 0xF8, 0x57, 0x00, 0x6D, 0x17, 0x28, 0x3A, 0xE9, 0xAF };
            byte[] fe3 = { 0xF9, 0x1C, 0x80, 0x65, 0x0D, 0xBC, 0x58, 0x31, 0x9B };
            byte[] fe4 = { 0xF9, 0x2C, 0x80, 0x64, 0xCD, 0xB7, 0xD9, 0x33, 0xDA };

            byte[] iftune = { 0x04, 0x40, 0x50 };

            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            // Zeros for every second-band and later array field.
            byte[] templine = new byte[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };	//250

            //400-520MHz
            SetupDefaultFile(0x40, 0x00, (440 * 1000000), (520 * 1000000), rxcoarse, txcoarse, rxpd, txpd, vco, txpower, fe1, fe2, fe3, fe4, iftune, txpowerparms, 144, wbsq, wbusq, nbsq, nbusq, templine, templine, templine, templine, templine, templine, templine, templine, templine, 67108864.0, templine, templine, templine, templine);
        }

        /// <summary>
        /// Passes the same arguments as SetupDefaultP800File, so both 800-band variants produce
        /// identical blocks.
        /// </summary>
        public void SetupDefaultM800File()
        {
            ushort wbsq = 32000;	//130
            ushort wbusq = 7300;	//120
            ushort nbsq = 13000;	//165
            ushort nbusq = 500;		//15

            byte[] rxcoarse = { 0xf8, 0x5c, 0x00, 0xfc, 0x80, 0x0d, 0x80, 0xf7, 0x00 };
            byte[] txcoarse = { 0xf8, 0x5c, 0x00, 0xfc, 0x80, 0x0d, 0x80, 0xf7, 0x00 };

            byte[] rxpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };
            byte[] txpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };

            byte[] vco = { 0xf9, 0x40, 0x00, 0xfe, 0x40, 0x06, 0xc0, 0xfb, 0x80 };
            byte[] vco2 = { 0xf9, 0x45, 0x00, 0xfe, 0x40, 0x06, 0xc0, 0xfb, 0x80 };

            byte[] tempvco = { 0x02, 0x38, 0x40 };
            byte[] temptx = { 0x35, 0x35, 0x35 };

            // All zeros; used only for the four FE curves.
            byte[] templine = new byte[9];

            //673-1080MHz
            SetupDefaultFile(0x60, 0x00, (763 * 1000000), (870 * 1000000), rxcoarse, txcoarse, rxpd, txpd, vco, vco2, templine, templine, templine, templine, tempvco, temptx, 0x00, wbsq, wbusq, nbsq, nbusq, rxcoarse, txcoarse, rxpd, txpd, vco, vco2, temptx, vco, vco, 67108864.0, vco2, temptx, vco2, temptx);
        }

        /// <summary>
        /// Restores the band-1 transmit power curve and both power-parameter fields to the values
        /// SetupDefaultP150File loads. No other field is changed.
        /// </summary>
        public void InitializeP150TransmitPowerValues()
        {
            byte[] txpower = { 0xfa, 0x30, 0x80, 0xd0, 0x04, 0x5d, 0x4e, 0xcd, 0x6d };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            // Copies only as many bytes as the field's current DataLength. A field that has not
            // been loaded copies nothing, and a longer field would read past the 9-byte source.
            Array.Copy(txpower, TxPowerCurveValues.Data, TxPowerCurveValues.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters.Data, TxPowerParameters.DataLength);
            Array.Copy(txpowerparms, TxHighPowerParameters.Data, TxHighPowerParameters.DataLength);
        }

        /// <summary>
        /// Uses the same bytes as InitializeP150TransmitPowerValues.
        /// </summary>
        public void InitializeM150TransmitPowerValues()
        {
            byte[] txpower = { 0xfa, 0x30, 0x80, 0xd0, 0x04, 0x5d, 0x4e, 0xcd, 0x6d };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            Array.Copy(txpower, TxPowerCurveValues.Data, TxPowerCurveValues.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters.Data, TxPowerParameters.DataLength);
            Array.Copy(txpowerparms, TxHighPowerParameters.Data, TxHighPowerParameters.DataLength);
        }

        /// <summary>
        /// The bytes match SetupDefaultP400File. Only the band-1 curve and the two parameter fields
        /// are written.
        /// </summary>
        public void InitializeP400TransmitPowerValues()
        {
            byte[] txpower = { 0xfa, 0x2d, 0x80, 0xd5, 0xe0, 0x63, 0x00, 0xc4, 0x60 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            Array.Copy(txpower, TxPowerCurveValues.Data, TxPowerCurveValues.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters.Data, TxPowerParameters.DataLength);
            Array.Copy(txpowerparms, TxHighPowerParameters.Data, TxHighPowerParameters.DataLength);
        }

        /// <summary>
        /// Uses the same bytes as InitializeP400TransmitPowerValues.
        /// </summary>
        public void InitializeM400TransmitPowerValues()
        {
            byte[] txpower = { 0xfa, 0x2d, 0x80, 0xd5, 0xe0, 0x63, 0x00, 0xc4, 0x60 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            Array.Copy(txpower, TxPowerCurveValues.Data, TxPowerCurveValues.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters.Data, TxPowerParameters.DataLength);
            Array.Copy(txpowerparms, TxHighPowerParameters.Data, TxHighPowerParameters.DataLength);
        }

        /// <summary>
        /// The bytes match SetupDefaultP500File.
        /// </summary>
        public void InitializeP500TransmitPowerValues()
        {
            byte[] txpower = { 0xf9, 0x57, 0x80, 0xd0, 0xc2, 0x62, 0xfa, 0xd0, 0xc4 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            Array.Copy(txpower, TxPowerCurveValues.Data, TxPowerCurveValues.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters.Data, TxPowerParameters.DataLength);
            Array.Copy(txpowerparms, TxHighPowerParameters.Data, TxHighPowerParameters.DataLength);
        }

        /// <summary>
        /// Uses the same bytes as InitializeP500TransmitPowerValues.
        /// </summary>
        public void InitializeM500TransmitPowerValues()
        {
            byte[] txpower = { 0xf9, 0x57, 0x80, 0xd0, 0xc2, 0x62, 0xfa, 0xd0, 0xc4 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            Array.Copy(txpower, TxPowerCurveValues.Data, TxPowerCurveValues.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters.Data, TxPowerParameters.DataLength);
            Array.Copy(txpowerparms, TxHighPowerParameters.Data, TxHighPowerParameters.DataLength);
        }

        /// <summary>
        /// Writes the same curve and parameters into bands 1 to 4, which matches what
        /// SetupDefaultP800File loads for those eight fields and the high-power parameters.
        /// </summary>
        public void InitializeP800TransmitPowerValues()
        {
            // The 800-band power curve is the same as the second VCO curve in the defaults, and it
            // is written to all four bands.
            byte[] txpower = { 0xf9, 0x45, 0x00, 0xfe, 0x40, 0x06, 0xc0, 0xfb, 0x80 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            Array.Copy(txpower, TxPowerCurveValues.Data, TxPowerCurveValues.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters.Data, TxPowerParameters.DataLength);
            Array.Copy(txpowerparms, TxHighPowerParameters.Data, TxHighPowerParameters.DataLength);

            // The band 2 to 4 copies use each field's own DataLength. After a default setup or
            // AdjustPostParsing800 these lengths are 9 for the curves and 3 for the parameters, so
            // the full arrays are copied.
            Array.Copy(txpower, TxPowerCurveValues2.Data, TxPowerCurveValues2.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters2.Data, TxPowerParameters2.DataLength);
            Array.Copy(txpower, TxPowerCurveValues3.Data, TxPowerCurveValues3.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters3.Data, TxPowerParameters3.DataLength);
            Array.Copy(txpower, TxPowerCurveValues4.Data, TxPowerCurveValues4.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters4.Data, TxPowerParameters4.DataLength);
        }

        /// <summary>
        /// Uses the same bytes and the same four bands as InitializeP800TransmitPowerValues.
        /// </summary>
        public void InitializeM800TransmitPowerValues()
        {
            byte[] txpower = { 0xf9, 0x45, 0x00, 0xfe, 0x40, 0x06, 0xc0, 0xfb, 0x80 };
            byte[] txpowerparms = { 0x35, 0x35, 0x35 };

            Array.Copy(txpower, TxPowerCurveValues.Data, TxPowerCurveValues.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters.Data, TxPowerParameters.DataLength);
            Array.Copy(txpowerparms, TxHighPowerParameters.Data, TxHighPowerParameters.DataLength);

            Array.Copy(txpower, TxPowerCurveValues2.Data, TxPowerCurveValues2.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters2.Data, TxPowerParameters2.DataLength);
            Array.Copy(txpower, TxPowerCurveValues3.Data, TxPowerCurveValues3.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters3.Data, TxPowerParameters3.DataLength);
            Array.Copy(txpower, TxPowerCurveValues4.Data, TxPowerCurveValues4.DataLength);
            Array.Copy(txpowerparms, TxPowerParameters4.Data, TxPowerParameters4.DataLength);
        }

        /// <summary>
        /// Restores FE1 and FE2 only. FE3 and FE4 are not touched, and the 150 defaults load them
        /// as zeros.
        /// </summary>
        public void InitializeP150FrontEndTuningCurves()
        {
            byte[] fe1 = { 0xF9, 0x34, 0x00, 0x5D, 0x5E, 0xA3, 0x52, 0x3a, 0xd1 };
            byte[] fe2 = { 0xF8, 0x72, 0x00, 0x48, 0xc5, 0x58, 0xfc, 0xc6, 0x3E };

            Array.Copy(fe1, FETune1CurveValues.Data, FETune1CurveValues.DataLength);
            Array.Copy(fe2, FETune2CurveValues.Data, FETune2CurveValues.DataLength);
        }

        /// <summary>
        /// Restores all four FE curves with the bytes SetupDefaultP400File uses.
        /// </summary>
        public void InitializeP400FrontEndTuningCurves()
        {
            byte[] fe1 = { 0xFA, 0x0F, 0x00, 0x51, 0x60, 0x95, 0x20, 0x43, 0x80 };
            byte[] fe2 = { 0xF9, 0x28, 0x80, 0x1C, 0x00, 0x5E, 0x80, 0xCE, 0x80 };
            byte[] fe3 = { 0xF9, 0x19, 0x00, 0x6B, 0x00, 0xE0, 0x80, 0x09, 0x00 };
            byte[] fe4 = { 0xF9, 0x21, 0x80, 0x58, 0xC0, 0xE9, 0x80, 0x0B, 0x40 };

            Array.Copy(fe1, FETune1CurveValues.Data, FETune1CurveValues.DataLength);
            Array.Copy(fe2, FETune2CurveValues.Data, FETune2CurveValues.DataLength);
            Array.Copy(fe3, FETune3CurveValues.Data, FETune3CurveValues.DataLength);
            Array.Copy(fe4, FETune4CurveValues.Data, FETune4CurveValues.DataLength);
        }

        /// <summary>
        /// Restores all four FE curves with the bytes SetupDefaultP500File uses.
        /// </summary>
        public void InitializeP500FrontEndTuningCurves()
        {
            byte[] fe1 = { 0xF8, 0x4F, 0x00, 0x59, 0x96, 0x47, 0xBF, 0xCE, 0xAB };
            byte[] fe2 = { 0xF8, 0x57, 0x00, 0x6D, 0x17, 0x28, 0x3A, 0xE9, 0xAF };
            byte[] fe3 = { 0xF9, 0x1C, 0x80, 0x65, 0x0D, 0xBC, 0x58, 0x31, 0x9B };
            byte[] fe4 = { 0xF9, 0x2C, 0x80, 0x64, 0xCD, 0xB7, 0xD9, 0x33, 0xDA };

            Array.Copy(fe1, FETune1CurveValues.Data, FETune1CurveValues.DataLength);
            Array.Copy(fe2, FETune2CurveValues.Data, FETune2CurveValues.DataLength);
            Array.Copy(fe3, FETune3CurveValues.Data, FETune3CurveValues.DataLength);
            Array.Copy(fe4, FETune4CurveValues.Data, FETune4CurveValues.DataLength);
        }

        /// <summary>
        /// Uses the same bytes as InitializeP150FrontEndTuningCurves.
        /// </summary>
        public void InitializeM150FrontEndTuningCurves()
        {
            byte[] fe1 = { 0xF9, 0x34, 0x00, 0x5D, 0x5E, 0xA3, 0x52, 0x3a, 0xd1 };
            byte[] fe2 = { 0xF8, 0x72, 0x00, 0x48, 0xc5, 0x58, 0xfc, 0xc6, 0x3E };

            Array.Copy(fe1, FETune1CurveValues.Data, FETune1CurveValues.DataLength);
            Array.Copy(fe2, FETune2CurveValues.Data, FETune2CurveValues.DataLength);
        }

        /// <summary>
        /// Uses the same bytes as InitializeP400FrontEndTuningCurves.
        /// </summary>
        public void InitializeM400FrontEndTuningCurves()
        {
            byte[] fe1 = { 0xFA, 0x0F, 0x00, 0x51, 0x60, 0x95, 0x20, 0x43, 0x80 };
            byte[] fe2 = { 0xF9, 0x28, 0x80, 0x1C, 0x00, 0x5E, 0x80, 0xCE, 0x80 };
            byte[] fe3 = { 0xF9, 0x19, 0x00, 0x6B, 0x00, 0xE0, 0x80, 0x09, 0x00 };
            byte[] fe4 = { 0xF9, 0x21, 0x80, 0x58, 0xC0, 0xE9, 0x80, 0x0B, 0x40 };

            Array.Copy(fe1, FETune1CurveValues.Data, FETune1CurveValues.DataLength);
            Array.Copy(fe2, FETune2CurveValues.Data, FETune2CurveValues.DataLength);
            Array.Copy(fe3, FETune3CurveValues.Data, FETune3CurveValues.DataLength);
            Array.Copy(fe4, FETune4CurveValues.Data, FETune4CurveValues.DataLength);
        }

        /// <summary>
        /// Uses the same bytes as InitializeP500FrontEndTuningCurves.
        /// </summary>
        public void InitializeM500FrontEndTuningCurves()
        {
            byte[] fe1 = { 0xF8, 0x4F, 0x00, 0x59, 0x96, 0x47, 0xBF, 0xCE, 0xAB };
            byte[] fe2 = { 0xF8, 0x57, 0x00, 0x6D, 0x17, 0x28, 0x3A, 0xE9, 0xAF };
            byte[] fe3 = { 0xF9, 0x1C, 0x80, 0x65, 0x0D, 0xBC, 0x58, 0x31, 0x9B };
            byte[] fe4 = { 0xF9, 0x2C, 0x80, 0x64, 0xCD, 0xB7, 0xD9, 0x33, 0xDA };

            Array.Copy(fe1, FETune1CurveValues.Data, FETune1CurveValues.DataLength);
            Array.Copy(fe2, FETune2CurveValues.Data, FETune2CurveValues.DataLength);
            Array.Copy(fe3, FETune3CurveValues.Data, FETune3CurveValues.DataLength);
            Array.Copy(fe4, FETune4CurveValues.Data, FETune4CurveValues.DataLength);
        }

        /// <summary>
        /// Despite the name, these methods do not check the curves; they overwrite them with the
        /// model defaults.
        /// </summary>
        public void ValidateP150PhaseDetectorCurves()
        {
            byte[] rxpd = { 0xF5, 0x64, 0x00, 0x14, 0x00 };
            byte[] txpd = { 0xF5, 0x4C, 0x00, 0x14, 0x00 };

            // The sources are 5 bytes. ParseRawData loads the band-1 phase-detector fields with
            // any stated length, so a field parsed with a longer length would make Array.Copy
            // throw ArgumentException here.
            Array.Copy(rxpd, RxPhaseDetectorCurveValues.Data, RxPhaseDetectorCurveValues.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues.Data, TxPhaseDetectorCurveValues.DataLength);
        }

        /// <summary>
        /// Uses the same bytes as ValidateP150PhaseDetectorCurves.
        /// </summary>
        public void ValidateM150PhaseDetectorCurves()
        {
            byte[] rxpd = { 0xF5, 0x64, 0x00, 0x14, 0x00 };
            byte[] txpd = { 0xF5, 0x4C, 0x00, 0x14, 0x00 };

            Array.Copy(rxpd, RxPhaseDetectorCurveValues.Data, RxPhaseDetectorCurveValues.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues.Data, TxPhaseDetectorCurveValues.DataLength);
        }

        /// <summary>
        /// The bytes match SetupDefaultP400File.
        /// </summary>
        public void ValidateP400PhaseDetectorCurves()
        {
            byte[] rxpd = { 0xFF, 0x00, 0x0F, 0x00, 0x09 };
            byte[] txpd = { 0xF5, 0x48, 0x00, 0x20, 0x00 };

            Array.Copy(rxpd, RxPhaseDetectorCurveValues.Data, RxPhaseDetectorCurveValues.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues.Data, TxPhaseDetectorCurveValues.DataLength);
        }

        /// <summary>
        /// Same as ValidateP400PhaseDetectorCurves except for the fourth Tx byte, which is 0x40
        /// instead of 0x20.
        /// </summary>
        public void ValidateM400PhaseDetectorCurves()
        {
            byte[] rxpd = { 0xFF, 0x00, 0x0F, 0x00, 0x09 };
            byte[] txpd = { 0xF5, 0x48, 0x00, 0x40, 0x00 };

            Array.Copy(rxpd, RxPhaseDetectorCurveValues.Data, RxPhaseDetectorCurveValues.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues.Data, TxPhaseDetectorCurveValues.DataLength);
        }

        /// <summary>
        /// The bytes match SetupDefaultP500File. Rx and Tx differ only in their second byte.
        /// </summary>
        public void ValidateP500PhaseDetectorCurves()
        {
            byte[] rxpd = { 0xF5, 0x40, 0x00, 0x60, 0x00 };
            byte[] txpd = { 0xF5, 0x60, 0x00, 0x60, 0x00 };

            Array.Copy(rxpd, RxPhaseDetectorCurveValues.Data, RxPhaseDetectorCurveValues.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues.Data, TxPhaseDetectorCurveValues.DataLength);
        }

        /// <summary>
        /// Uses the same bytes as ValidateP500PhaseDetectorCurves.
        /// </summary>
        public void ValidateM500PhaseDetectorCurves()
        {
            byte[] rxpd = { 0xF5, 0x40, 0x00, 0x60, 0x00 };
            byte[] txpd = { 0xF5, 0x60, 0x00, 0x60, 0x00 };

            Array.Copy(rxpd, RxPhaseDetectorCurveValues.Data, RxPhaseDetectorCurveValues.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues.Data, TxPhaseDetectorCurveValues.DataLength);
        }

        /// <summary>
        /// Writes both bands with one set of bytes, and the Rx and Tx arrays are equal here.
        /// </summary>
        public void ValidateP800PhaseDetectorCurves()
        {
            byte[] rxpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };
            byte[] txpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };

            Array.Copy(rxpd, RxPhaseDetectorCurveValues.Data, RxPhaseDetectorCurveValues.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues.Data, TxPhaseDetectorCurveValues.DataLength);
            // The band-2 copies use the band-2 fields' DataLength. A band-2 record that parsing
            // rejected leaves its field with whatever length it had before, and that length
            // decides how much is copied.
            Array.Copy(rxpd, RxPhaseDetectorCurveValues2.Data, RxPhaseDetectorCurveValues2.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues2.Data, TxPhaseDetectorCurveValues2.DataLength);
        }

        /// <summary>
        /// Uses the same bytes and bands as ValidateP800PhaseDetectorCurves.
        /// </summary>
        public void ValidateM800PhaseDetectorCurves()
        {
            byte[] rxpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };
            byte[] txpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };

            Array.Copy(rxpd, RxPhaseDetectorCurveValues.Data, RxPhaseDetectorCurveValues.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues.Data, TxPhaseDetectorCurveValues.DataLength);
            Array.Copy(rxpd, RxPhaseDetectorCurveValues2.Data, RxPhaseDetectorCurveValues2.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues2.Data, TxPhaseDetectorCurveValues2.DataLength);
        }

        /// <summary>
        /// Reads fields from RawData in stream order. RawData must already hold at least the 6
        /// header bytes, or the header reads throw. No field is reset first, so any field whose
        /// record is absent keeps its previous contents.
        /// </summary>
        public void ParseRawData()
        {
            // Order: the 6-byte header first, then tagged records until the stream runs out, a bad
            // length turns up, or an all-zero record header is found.
            int i = 0;

            // No check is made on these bytes, so any preamble and version are accepted.
            Array.Copy(RawData, i, Preamble, 0, Preamble.Length);
            i += Preamble.Length;
            Array.Copy(RawData, i, Version, 0, Version.Length);
            i += Version.Length;
            // The checksum is stored as read; this method does not check it.
            Checksum = RawData[i++];

            // Each pass needs at least the 4 header bytes: software category, category, and the
            // 2-byte big-endian length.
            while (i + 4 <= RawData.Length)
            {
                // This first record byte is handed to LoadPacket as its first argument, the
                // position where SetupDefaultFile passes 0.
                byte softwareCategory = RawData[i++];
                // This second byte is matched against the Category enum in the switch below.
                byte category = RawData[i++];
                // The length field is big-endian. Example: bytes 00 09 give a length of 9.
                ushort dataLength = (ushort)((RawData[i] << 8) | RawData[i + 1]);
                // i now points at the payload. Every case reads from here without moving i, and
                // the single advance after the switch skips the payload.
                i += 2;

                // sometimes, apparently when P25 channels and trunking is active, the length can
                // be zero. it is unclear what this is, but they are completely empty, cloning
                // cleanly, and exiting without issue.
                if (softwareCategory == 0 && category == 0 && dataLength == 0)
                    return;

                // A length that runs past the end of RawData ends the parse. Fields loaded before
                // this point keep their values.
                if (dataLength > RawData.Length - i)
                    return;

                // Tags not listed below are skipped using their stated length. Fixed-size scalar
                // fields check only that their bytes are present and keep the stated dataLength.
                // Most of the second-band and later arrays are loaded only when the length matches
                // CategoryLength exactly.
                switch (category)
                {
                    // Scalar cases read a fixed number of bytes from i whatever dataLength says. A
                    // record stating a length of 4 for this 1-byte field still loads only
                    // RawData[i], and the stream then advances by 4.
                    case (byte)Category.RadioType:
                        if (i + (int)CategoryLength.RadioType <= RawData.Length)
                        {
                            RadioType.LoadPacket(softwareCategory, category, dataLength, (RawData[i]));
                        }
                        break;
                    case (byte)Category.CrystalFrequencyAdjustment:
                        if (i + (int)CategoryLength.CrystalFrequencyAdjustment <= RawData.Length)
                        {
                            // The two bytes are combined big-endian. For example, the bytes 00 0A
                            // give 10.
                            CrystalFrequencyAdjustment.LoadPacket(softwareCategory, category, dataLength, (ushort)((RawData[i] << 8) | RawData[i + 1]));
                        }
                        break;
                    case (byte)Category.LowFrequency:
                        if (i + (int)CategoryLength.LowFrequency <= RawData.Length)
                        {
                            // The four bytes are combined big-endian into an int and stored as a
                            // double. A top byte of 0x80 or above gives a negative value.
                            LowFrequencyInHz.LoadPacket(softwareCategory, category, dataLength, (RawData[i] << 24) | (RawData[i + 1] << 16) | (RawData[i + 2] << 8) | RawData[i + 3]);
                        }
                        break;
                    case (byte)Category.HighFrequency:
                        if (i + (int)CategoryLength.HighFrequency <= RawData.Length)
                        {
                            // Uses the same big-endian assembly as the low limit. For example, 33
                            // DB 25 80 gives 870000000.
                            HighFrequencyInHz.LoadPacket(softwareCategory, category, dataLength, (RawData[i] << 24) | (RawData[i + 1] << 16) | (RawData[i + 2] << 8) | RawData[i + 3]);
                        }
                        break;
                    case (byte)Category.RxCoarseTuneValues:
                        // Band-1 array records have no check beyond the earlier bound check. A
                        // record of any length that fits in RawData is passed to LoadPacket
                        // together with its offset and stated length.
                        RxCoarseTuneValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.TxCoarseTuneValues:
                        TxCoarseTuneValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.RxPhaseDetectorValues:
                        RxPhaseDetectorCurveValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.TxPhaseDetectorValues:
                        TxPhaseDetectorCurveValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.VCOModValues:
                        VCOModulationValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.TxPowerCurveValues:
                        TxPowerCurveValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.FETune1Values:
                        FETune1CurveValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.FETune2Values:
                        FETune2CurveValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.IFTuneValues:
                        IFTuneValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.TxPowerParameters:
                        TxPowerParameters.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.TxHighPowerParameters:
                        // Unlike the band-1 arrays, this record is loaded only when it is exactly
                        // 3 bytes. Any other length leaves the field as it was, and the stream
                        // still advances by the stated length.
                        if (dataLength == (byte)CategoryLength.TxHighPowerParameters)
                        {
                            TxHighPowerParameters.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.RxCoarseTuneValues2:
                        if (dataLength == (byte)CategoryLength.RxCoarseTuneValues2)
                        {
                            // A rejected band-2 record leaves its field as it was before parsing.
                            // AdjustPostParsing_Non800 or AdjustPostParsing800 may replace it
                            // afterwards.
                            RxCoarseTuneValues2.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.TxCoarseTuneValues2:
                        if (dataLength == (byte)CategoryLength.TxCoarseTuneValues2)
                        {
                            TxCoarseTuneValues2.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.RxPhaseDetectorValues2:
                        if (dataLength == (byte)CategoryLength.RxPhaseDetectorValues2)
                        {
                            RxPhaseDetectorCurveValues2.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.TxPhaseDetectorValues2:
                        if (dataLength == (byte)CategoryLength.TxPhaseDetectorValues2)
                        {
                            TxPhaseDetectorCurveValues2.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.VCOModValues2:
                        if (dataLength == (byte)CategoryLength.VCOModValues2)
                        {
                            VCOModulationValues2.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.FETune3Values:
                        // FE3 and FE4 take any stated length, like the band-1 arrays, with no
                        // exact-size check.
                        FETune3CurveValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.FETune4Values:
                        FETune4CurveValues.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        break;
                    case (byte)Category.IFTuneMatch:
                        if (i + (int)CategoryLength.IFTuneMatch <= RawData.Length)
                        {
                            // For example, a payload byte of 0x90 loads 144, the value the 150,
                            // 400 and 500 defaults use.
                            IFTuneMatch.LoadPacket(softwareCategory, category, dataLength, RawData[i]);
                        }
                        break;
                    case (byte)Category.WidebandSquelchThreshold:
                        if (i + (int)CategoryLength.WidebandSquelchThreshold <= RawData.Length)
                        {
                            // For example, the bytes 7D 00 give 32000, the default wideband
                            // squelch value.
                            WidebandSquelchThreshold.LoadPacket(softwareCategory, category, dataLength, (ushort)((RawData[i] << 8) | RawData[i + 1]));
                        }
                        break;
                    case (byte)Category.WidebandUnsquelchThreshold:
                        if (i + (int)CategoryLength.WidebandUnsquelchThreshold <= RawData.Length)
                        {
                            // For example, the bytes 1C 84 give 7300.
                            WidebandUnsquelchThreshold.LoadPacket(softwareCategory, category, dataLength, (ushort)((RawData[i] << 8) | RawData[i + 1]));
                        }
                        break;
                    case (byte)Category.NarrowbandSquelchThreshold:
                        if (i + (int)CategoryLength.NarrowbandSquelchThreshold <= RawData.Length)
                        {
                            // For example, the bytes 32 C8 give 13000.
                            NarrowbandSquelchThreshold.LoadPacket(softwareCategory, category, dataLength, (ushort)((RawData[i] << 8) | RawData[i + 1]));
                        }
                        break;
                    case (byte)Category.NarrowbandUnsquelchThreshold:
                        if (i + (int)CategoryLength.NarrowbandUnsquelchThreshold <= RawData.Length)
                        {
                            // For example, the bytes 01 F4 give 500.
                            NarrowbandUnsquelchThreshold.LoadPacket(softwareCategory, category, dataLength, (ushort)((RawData[i] << 8) | RawData[i + 1]));
                        }
                        break;
                    case (byte)Category.TxPowerCurveValues2:
                        if (dataLength == (byte)CategoryLength.TxPowerCurveValues2)
                        {
                            // Loaded only at exactly 9 bytes. With any other length the field
                            // keeps its earlier value.
                            TxPowerCurveValues2.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.TxPowerParameters2:
                        if (dataLength == (byte)CategoryLength.TxPowerParameters2)
                        {
                            TxPowerParameters2.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.VCOModValues3:
                        if (dataLength == (byte)CategoryLength.VCOModValues3)
                        {
                            VCOModulationValues3.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.VCOModValues4:
                        if (dataLength == (byte)CategoryLength.VCOModValues4)
                        {
                            VCOModulationValues4.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.RssiScale:
                        if (i + (int)CategoryLength.RssiScale <= RawData.Length)
                        {
                            // For example, the bytes 04 00 00 00 give 67108864, the default scale.
                            // As with the frequencies, a top byte of 0x80 or above gives a
                            // negative value.
                            RssiScale.LoadPacket(softwareCategory, category, dataLength, (RawData[i] << 24) | (RawData[i + 1] << 16) | (RawData[i + 2] << 8) | RawData[i + 3]);
                        }
                        break;
                    case (byte)Category.TxPowerCurveValues3:
                        if (dataLength == (byte)CategoryLength.TxPowerCurveValues3)
                        {
                            TxPowerCurveValues3.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.TxPowerParameters3:
                        if (dataLength == (byte)CategoryLength.TxPowerParameters3)
                        {
                            TxPowerParameters3.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.TxPowerCurveValues4:
                        if (dataLength == (byte)CategoryLength.TxPowerCurveValues4)
                        {
                            TxPowerCurveValues4.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                    case (byte)Category.TxPowerParameters4:
                        if (dataLength == (byte)CategoryLength.TxPowerParameters4)
                        {
                            TxPowerParameters4.LoadPacket(softwareCategory, category, dataLength, RawData, i);
                        }
                        break;
                }

                // The advance uses the stated length, not the field's fixed size, so records
                // longer or shorter than expected still keep the stream aligned.
                i += dataLength;
            }
        }

        /// <summary>
        /// For radios that are not 800-band, every second-band and later field is reset to zeros
        /// with its standard tag and length, whatever was parsed. This ensures MakeRawData always
        /// writes complete records.
        /// </summary>
        public void AdjustPostParsing_Non800()
        {
            // Nine zero bytes cover the longest field. Shorter fields such as the 5-byte
            // phase-detector and 3-byte parameter arrays are loaded with their own lengths from
            // CategoryLength.
            byte[] emptyValues = new byte[9];

            // Every field is reloaded with 0 as its first byte and zero data, replacing whatever
            // parsing loaded. The literal tags equal the matching Category values, so they must
            // change if the enum values change.
            RxCoarseTuneValues2.LoadPacket(0x00, 0x0F, (ushort)CategoryLength.RxCoarseTuneValues2, emptyValues);
            TxCoarseTuneValues2.LoadPacket(0x00, 0x10, (ushort)CategoryLength.TxCoarseTuneValues2, emptyValues);
            RxPhaseDetectorCurveValues2.LoadPacket(0x00, 0x18, (ushort)CategoryLength.RxPhaseDetectorValues2, emptyValues);
            TxPhaseDetectorCurveValues2.LoadPacket(0x00, 0x19, (ushort)CategoryLength.TxPhaseDetectorValues2, emptyValues);
            VCOModulationValues2.LoadPacket(0x00, 0x1A, (ushort)CategoryLength.VCOModValues2, emptyValues);
            TxPowerCurveValues2.LoadPacket(0x00, 0x1B, (ushort)CategoryLength.TxPowerCurveValues2, emptyValues);
            // emptyValues is 9 bytes, but this field's length is 3 from CategoryLength. The record
            // MakeRawData writes for it therefore carries three zeros.
            TxPowerParameters2.LoadPacket(0x00, 0x1C, (ushort)CategoryLength.TxPowerParameters2, emptyValues);
            VCOModulationValues3.LoadPacket(0x00, 0x1D, (ushort)CategoryLength.VCOModValues3, emptyValues);
            VCOModulationValues4.LoadPacket(0x00, 0x1E, (ushort)CategoryLength.VCOModValues4, emptyValues);
            TxPowerCurveValues3.LoadPacket(0x00, 0x20, (ushort)CategoryLength.TxPowerCurveValues3, emptyValues);
            TxPowerParameters3.LoadPacket(0x00, 0x21, (ushort)CategoryLength.TxPowerParameters3, emptyValues);
            TxPowerCurveValues4.LoadPacket(0x00, 0x22, (ushort)CategoryLength.TxPowerCurveValues4, emptyValues);
            // FE3, FE4 and RssiScale are not reset here and keep their parsed or default values.
            TxPowerParameters4.LoadPacket(0x00, 0x23, (ushort)CategoryLength.TxPowerParameters4, emptyValues);
        }

        /// <summary>
        /// The phase-detector curves for both bands are always overwritten. The band-3/4 curves are
        /// filled in only when they were not loaded from the radio.
        /// </summary>
        public void AdjustPostParsing800()
        {
            // These are the same phase-detector bytes used by SetupDefaultP800File and
            // ValidateP800PhaseDetectorCurves.
            byte[] rxpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };
            byte[] txpd = { 0xf6, 0x64, 0x00, 0x00, 0x00 };
            byte[] vco = { 0xf9, 0x40, 0x00, 0xfe, 0x40, 0x06, 0xc0, 0xfb, 0x80 };
            byte[] vco2 = { 0xf9, 0x45, 0x00, 0xfe, 0x40, 0x06, 0xc0, 0xfb, 0x80 };
            // Despite its name, this 3-byte array is the power-parameter default, and below it is
            // used for bands 3 and 4.
            byte[] txpower = { 0x35, 0x35, 0x35 };

            // These four copies always run and use each field's current DataLength, which must not
            // exceed 5, the source length.
            Array.Copy(rxpd, RxPhaseDetectorCurveValues.Data, RxPhaseDetectorCurveValues.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues.Data, TxPhaseDetectorCurveValues.DataLength);
            Array.Copy(rxpd, RxPhaseDetectorCurveValues2.Data, RxPhaseDetectorCurveValues2.DataLength);
            Array.Copy(txpd, TxPhaseDetectorCurveValues2.Data, TxPhaseDetectorCurveValues2.DataLength);

            // A zero or wrong length here means the record was missing or rejected during parsing.
            // In that case both VCO band 3 and band 4 are filled with the default curve.
            if (VCOModulationValues3.DataLength != (byte)CategoryLength.VCOModValues3)
            {
                // Band 3 and band 4 both take the same vco array, as in SetupDefaultP800File.
                // VCOModulationValues4 is reloaded even if its own record parsed correctly.
                VCOModulationValues3.LoadPacket(0x00, 0x1D, (ushort)CategoryLength.VCOModValues3, vco);
                VCOModulationValues4.LoadPacket(0x00, 0x1E, (ushort)CategoryLength.VCOModValues4, vco);
            }
            // The check compares against the band-1 curve length. It has the same value, 9, as the
            // band-3 length.
            if (TxPowerCurveValues3.DataLength != (byte)CategoryLength.TxPowerCurveValues)
            {
                // Power curves 3 and 4 take vco2, and parameters 3 and 4 take 35 35 35. All four
                // are reloaded together based only on the band-3 curve's length.
                TxPowerCurveValues3.LoadPacket(0x00, 0x20, (ushort)CategoryLength.TxPowerCurveValues3, vco2);
                TxPowerCurveValues4.LoadPacket(0x00, 0x22, (ushort)CategoryLength.TxPowerCurveValues4, vco2);
                TxPowerParameters3.LoadPacket(0x00, 0x21, (ushort)CategoryLength.TxPowerParameters3, txpower);
                TxPowerParameters4.LoadPacket(0x00, 0x23, (ushort)CategoryLength.TxPowerParameters4, txpower);
            }
        }

        /// <summary>
        /// Serializes every field into a DataLength-byte block: 6 header bytes followed by the
        /// records. Example from the field sizes: 36 records of 4 header bytes plus 206 data bytes
        /// gives 350, and adding the header makes 356.
        /// </summary>
        public void MakeRawData()
        {
            // This is the write cursor into the resized RawData. Each record advances it by 4
            // header bytes plus the payload.
            int i = 0;
            // The byte sum wraps modulo 256 in the default unchecked context, so the loop at the
            // end cannot overflow.
            byte checksum = 0;

            // Resizing to DataLength trims or grows RawData, which starts at 515 bytes, to the
            // fixed output size. Bytes left over after the last record keep their old contents if
            // the array shrank, or are zero if it grew, and they count toward the checksum either
            // way.
            Array.Resize(ref RawData, DataLength());

            // The header is 6 bytes: three letters, a 0x01, a version byte of 0, and the checksum
            // slot. ParseRawData reads the same 6 bytes back as a 3-byte Preamble, a 2-byte
            // Version and the checksum.
            RawData[i++] = (byte)'K';
            // Offsets 1 and 2 complete the three letters that ParseRawData copies into Preamble.
            RawData[i++] = (byte)'N';
            RawData[i++] = (byte)'G';
            // Offsets 3 and 4 form the 2-byte Version that ParseRawData reads back, here 01 00.
            RawData[i++] = 0x01;
            RawData[i++] = 0;	//This is supposed to be the version of the file format, but we Never set it
            // Byte 5 must stay 0 until the sum is taken at the end of this method.
            RawData[i++] = 0;	//Place for the checksum

            // Each record is the Category byte, the ParameterType byte, a 2-byte big-endian
            // length, and then the data. The read loop in ParseRawData expects this layout.
            RawData[i++] = RadioType.Category;
            // Scalar records take their header length from DataLength but always write their fixed
            // number of data bytes, which here is one.
            RawData[i++] = RadioType.ParameterType;
            RawData[i++] = (byte)((RadioType.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(RadioType.DataLength & 0x00FF);
            // This byte is written as is, and the same byte then selects the frequency limits
            // below.
            RawData[i++] = RadioType.Data;

            // Records follow the field declaration order, so FE3 and FE4 come after
            // TxHighPowerParameters and RssiScale comes last, regardless of tag number.
            RawData[i++] = CrystalFrequencyAdjustment.Category;
            RawData[i++] = CrystalFrequencyAdjustment.ParameterType;
            RawData[i++] = (byte)((CrystalFrequencyAdjustment.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(CrystalFrequencyAdjustment.DataLength & 0x00FF);
            // Written big-endian, so a value of 0x01F4 goes out as 01 F4.
            RawData[i++] = (byte)((CrystalFrequencyAdjustment.Data & 0xFF00) >> 8);
            RawData[i++] = (byte)(CrystalFrequencyAdjustment.Data & 0x00FF);

            // The band limits are taken from the radio type every time the block is built, so
            // whatever was parsed or loaded for the low and high frequencies is replaced. Types
            // 0x00, 0x20 and 0x40 have their own limits; any other value falls to the last branch.
            if (RadioType.Data == 0x00)
            {
                // SetupDefaultP150File and SetupDefaultM150File pass these same limits.
                LowFrequencyInHz.Data = (136 * 1000000);
                HighFrequencyInHz.Data = (174 * 1000000);
            }
            else if (RadioType.Data == 0x20)
            {
                // The 400 defaults pass these same limits.
                LowFrequencyInHz.Data = (380 * 1000000);
                HighFrequencyInHz.Data = (470 * 1000000);
            }
            else if (RadioType.Data == 0x40)
            {
                // The 500 defaults pass these same limits.
                LowFrequencyInHz.Data = (440 * 1000000);
                HighFrequencyInHz.Data = (520 * 1000000);
            }
            else
            {
                // Any radio type other than 0x00, 0x20 or 0x40 lands here, including 0x60 from the
                // 800 defaults.
                LowFrequencyInHz.Data = (763 * 1000000);
                HighFrequencyInHz.Data = (870 * 1000000);
            }

            // The stored header length is normally 4, but the four data bytes below are written
            // whatever that length says.
            RawData[i++] = LowFrequencyInHz.Category;
            RawData[i++] = LowFrequencyInHz.ParameterType;
            RawData[i++] = (byte)((LowFrequencyInHz.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(LowFrequencyInHz.DataLength & 0x00FF);
            // Each frequency is written as a 4-byte big-endian value taken from its integer part.
            // Example: 136 * 1000000 = 0x081B3280 is written as 08 1B 32 80.
            RawData[i++] = (byte)(((ulong)LowFrequencyInHz.Data & 0xFF000000) >> 24);
            // The cast to ulong drops any fractional part of the double before the mask is
            // applied.
            RawData[i++] = (byte)(((ulong)LowFrequencyInHz.Data & 0x00FF0000) >> 16);
            RawData[i++] = (byte)(((ulong)LowFrequencyInHz.Data & 0x0000FF00) >> 8);
            RawData[i++] = (byte)((ulong)LowFrequencyInHz.Data & 0x000000FF);

            RawData[i++] = HighFrequencyInHz.Category;
            RawData[i++] = HighFrequencyInHz.ParameterType;
            RawData[i++] = (byte)((HighFrequencyInHz.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(HighFrequencyInHz.DataLength & 0x00FF);
            // For example, 870 * 1000000 = 0x33DB2580 is written as 33 DB 25 80.
            RawData[i++] = (byte)(((ulong)HighFrequencyInHz.Data & 0xFF000000) >> 24);
            RawData[i++] = (byte)(((ulong)HighFrequencyInHz.Data & 0x00FF0000) >> 16);
            RawData[i++] = (byte)(((ulong)HighFrequencyInHz.Data & 0x0000FF00) >> 8);
            RawData[i++] = (byte)((ulong)HighFrequencyInHz.Data & 0x000000FF);

            RawData[i++] = RxCoarseTuneValues.Category;
            RawData[i++] = RxCoarseTuneValues.ParameterType;
            RawData[i++] = (byte)((RxCoarseTuneValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(RxCoarseTuneValues.DataLength & 0x00FF);
            // Array.Copy writes exactly DataLength bytes at i, and Data must hold at least that
            // many. All stored lengths together must fit the DataLength() total, or a later write
            // runs past the end of RawData and throws.
            Array.Copy(RxCoarseTuneValues.Data, 0, RawData, i, RxCoarseTuneValues.DataLength);
            // The cursor moves by the stored length, mirroring the advance at the end of each
            // ParseRawData pass.
            i += RxCoarseTuneValues.DataLength;

            RawData[i++] = TxCoarseTuneValues.Category;
            RawData[i++] = TxCoarseTuneValues.ParameterType;
            RawData[i++] = (byte)((TxCoarseTuneValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxCoarseTuneValues.DataLength & 0x00FF);
            Array.Copy(TxCoarseTuneValues.Data, 0, RawData, i, TxCoarseTuneValues.DataLength);
            i += TxCoarseTuneValues.DataLength;

            RawData[i++] = RxPhaseDetectorCurveValues.Category;
            RawData[i++] = RxPhaseDetectorCurveValues.ParameterType;
            RawData[i++] = (byte)((RxPhaseDetectorCurveValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(RxPhaseDetectorCurveValues.DataLength & 0x00FF);
            Array.Copy(RxPhaseDetectorCurveValues.Data, 0, RawData, i, RxPhaseDetectorCurveValues.DataLength);
            i += RxPhaseDetectorCurveValues.DataLength;

            RawData[i++] = TxPhaseDetectorCurveValues.Category;
            RawData[i++] = TxPhaseDetectorCurveValues.ParameterType;
            RawData[i++] = (byte)((TxPhaseDetectorCurveValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPhaseDetectorCurveValues.DataLength & 0x00FF);
            Array.Copy(TxPhaseDetectorCurveValues.Data, 0, RawData, i, TxPhaseDetectorCurveValues.DataLength);
            i += TxPhaseDetectorCurveValues.DataLength;

            RawData[i++] = VCOModulationValues.Category;
            RawData[i++] = VCOModulationValues.ParameterType;
            RawData[i++] = (byte)((VCOModulationValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(VCOModulationValues.DataLength & 0x00FF);
            Array.Copy(VCOModulationValues.Data, 0, RawData, i, VCOModulationValues.DataLength);
            i += VCOModulationValues.DataLength;

            RawData[i++] = TxPowerCurveValues.Category;
            RawData[i++] = TxPowerCurveValues.ParameterType;
            RawData[i++] = (byte)((TxPowerCurveValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPowerCurveValues.DataLength & 0x00FF);
            Array.Copy(TxPowerCurveValues.Data, 0, RawData, i, TxPowerCurveValues.DataLength);
            i += TxPowerCurveValues.DataLength;

            RawData[i++] = FETune1CurveValues.Category;
            RawData[i++] = FETune1CurveValues.ParameterType;
            RawData[i++] = (byte)((FETune1CurveValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(FETune1CurveValues.DataLength & 0x00FF);
            Array.Copy(FETune1CurveValues.Data, 0, RawData, i, FETune1CurveValues.DataLength);
            i += FETune1CurveValues.DataLength;

            RawData[i++] = FETune2CurveValues.Category;
            RawData[i++] = FETune2CurveValues.ParameterType;
            RawData[i++] = (byte)((FETune2CurveValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(FETune2CurveValues.DataLength & 0x00FF);
            Array.Copy(FETune2CurveValues.Data, 0, RawData, i, FETune2CurveValues.DataLength);
            i += FETune2CurveValues.DataLength;

            RawData[i++] = IFTuneValues.Category;
            RawData[i++] = IFTuneValues.ParameterType;
            RawData[i++] = (byte)((IFTuneValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(IFTuneValues.DataLength & 0x00FF);
            Array.Copy(IFTuneValues.Data, 0, RawData, i, IFTuneValues.DataLength);
            i += IFTuneValues.DataLength;

            RawData[i++] = TxPowerParameters.Category;
            RawData[i++] = TxPowerParameters.ParameterType;
            RawData[i++] = (byte)((TxPowerParameters.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPowerParameters.DataLength & 0x00FF);
            // This is the first of three 3-byte band-1 records, followed by the high-power
            // parameters and then the IF tune match.
            Array.Copy(TxPowerParameters.Data, 0, RawData, i, TxPowerParameters.DataLength);
            i += TxPowerParameters.DataLength;

            RawData[i++] = TxHighPowerParameters.Category;
            RawData[i++] = TxHighPowerParameters.ParameterType;
            RawData[i++] = (byte)((TxHighPowerParameters.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxHighPowerParameters.DataLength & 0x00FF);
            Array.Copy(TxHighPowerParameters.Data, 0, RawData, i, TxHighPowerParameters.DataLength);
            i += TxHighPowerParameters.DataLength;

            RawData[i++] = FETune3CurveValues.Category;
            RawData[i++] = FETune3CurveValues.ParameterType;
            RawData[i++] = (byte)((FETune3CurveValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(FETune3CurveValues.DataLength & 0x00FF);
            // FE3 and FE4 are written here, after the power parameters, to follow declaration
            // order.
            Array.Copy(FETune3CurveValues.Data, 0, RawData, i, FETune3CurveValues.DataLength);
            i += FETune3CurveValues.DataLength;

            RawData[i++] = FETune4CurveValues.Category;
            RawData[i++] = FETune4CurveValues.ParameterType;
            RawData[i++] = (byte)((FETune4CurveValues.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(FETune4CurveValues.DataLength & 0x00FF);
            Array.Copy(FETune4CurveValues.Data, 0, RawData, i, FETune4CurveValues.DataLength);
            i += FETune4CurveValues.DataLength;

            RawData[i++] = IFTuneMatch.Category;
            RawData[i++] = IFTuneMatch.ParameterType;
            RawData[i++] = (byte)((IFTuneMatch.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(IFTuneMatch.DataLength & 0x00FF);
            // IFTuneMatch writes its one data byte directly, with no copy.
            RawData[i++] = IFTuneMatch.Data;

            RawData[i++] = WidebandSquelchThreshold.Category;
            RawData[i++] = WidebandSquelchThreshold.ParameterType;
            RawData[i++] = (byte)((WidebandSquelchThreshold.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(WidebandSquelchThreshold.DataLength & 0x00FF);
            // For example, the default 32000 is written as 7D 00.
            RawData[i++] = (byte)((WidebandSquelchThreshold.Data & 0xFF00) >> 8);
            RawData[i++] = (byte)(WidebandSquelchThreshold.Data & 0x00FF);

            RawData[i++] = WidebandUnsquelchThreshold.Category;
            RawData[i++] = WidebandUnsquelchThreshold.ParameterType;
            RawData[i++] = (byte)((WidebandUnsquelchThreshold.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(WidebandUnsquelchThreshold.DataLength & 0x00FF);
            RawData[i++] = (byte)((WidebandUnsquelchThreshold.Data & 0xFF00) >> 8);
            RawData[i++] = (byte)(WidebandUnsquelchThreshold.Data & 0x00FF);

            RawData[i++] = NarrowbandSquelchThreshold.Category;
            RawData[i++] = NarrowbandSquelchThreshold.ParameterType;
            RawData[i++] = (byte)((NarrowbandSquelchThreshold.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(NarrowbandSquelchThreshold.DataLength & 0x00FF);
            RawData[i++] = (byte)((NarrowbandSquelchThreshold.Data & 0xFF00) >> 8);
            RawData[i++] = (byte)(NarrowbandSquelchThreshold.Data & 0x00FF);

            RawData[i++] = NarrowbandUnsquelchThreshold.Category;
            RawData[i++] = NarrowbandUnsquelchThreshold.ParameterType;
            RawData[i++] = (byte)((NarrowbandUnsquelchThreshold.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(NarrowbandUnsquelchThreshold.DataLength & 0x00FF);
            RawData[i++] = (byte)((NarrowbandUnsquelchThreshold.Data & 0xFF00) >> 8);
            RawData[i++] = (byte)(NarrowbandUnsquelchThreshold.Data & 0x00FF);

            RawData[i++] = RxCoarseTuneValues2.Category;
            RawData[i++] = RxCoarseTuneValues2.ParameterType;
            RawData[i++] = (byte)((RxCoarseTuneValues2.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(RxCoarseTuneValues2.DataLength & 0x00FF);
            // For radios that are not 800-band, these band-2 records carry zeros after
            // AdjustPostParsing_Non800.
            Array.Copy(RxCoarseTuneValues2.Data, 0, RawData, i, RxCoarseTuneValues2.DataLength);
            i += RxCoarseTuneValues2.DataLength;

            RawData[i++] = TxCoarseTuneValues2.Category;
            RawData[i++] = TxCoarseTuneValues2.ParameterType;
            RawData[i++] = (byte)((TxCoarseTuneValues2.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxCoarseTuneValues2.DataLength & 0x00FF);
            Array.Copy(TxCoarseTuneValues2.Data, 0, RawData, i, TxCoarseTuneValues2.DataLength);
            i += TxCoarseTuneValues2.DataLength;

            RawData[i++] = RxPhaseDetectorCurveValues2.Category;
            RawData[i++] = RxPhaseDetectorCurveValues2.ParameterType;
            RawData[i++] = (byte)((RxPhaseDetectorCurveValues2.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(RxPhaseDetectorCurveValues2.DataLength & 0x00FF);
            Array.Copy(RxPhaseDetectorCurveValues2.Data, 0, RawData, i, RxPhaseDetectorCurveValues2.DataLength);
            i += RxPhaseDetectorCurveValues2.DataLength;

            RawData[i++] = TxPhaseDetectorCurveValues2.Category;
            RawData[i++] = TxPhaseDetectorCurveValues2.ParameterType;
            RawData[i++] = (byte)((TxPhaseDetectorCurveValues2.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPhaseDetectorCurveValues2.DataLength & 0x00FF);
            Array.Copy(TxPhaseDetectorCurveValues2.Data, 0, RawData, i, TxPhaseDetectorCurveValues2.DataLength);
            i += TxPhaseDetectorCurveValues2.DataLength;

            RawData[i++] = VCOModulationValues2.Category;
            RawData[i++] = VCOModulationValues2.ParameterType;
            RawData[i++] = (byte)((VCOModulationValues2.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(VCOModulationValues2.DataLength & 0x00FF);
            Array.Copy(VCOModulationValues2.Data, 0, RawData, i, VCOModulationValues2.DataLength);
            i += VCOModulationValues2.DataLength;

            RawData[i++] = TxPowerCurveValues2.Category;
            RawData[i++] = TxPowerCurveValues2.ParameterType;
            RawData[i++] = (byte)((TxPowerCurveValues2.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPowerCurveValues2.DataLength & 0x00FF);
            Array.Copy(TxPowerCurveValues2.Data, 0, RawData, i, TxPowerCurveValues2.DataLength);
            i += TxPowerCurveValues2.DataLength;

            RawData[i++] = TxPowerParameters2.Category;
            RawData[i++] = TxPowerParameters2.ParameterType;
            RawData[i++] = (byte)((TxPowerParameters2.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPowerParameters2.DataLength & 0x00FF);
            // In a standard block this record is 3 bytes, like every other power-parameter record.
            Array.Copy(TxPowerParameters2.Data, 0, RawData, i, TxPowerParameters2.DataLength);
            i += TxPowerParameters2.DataLength;

            RawData[i++] = VCOModulationValues3.Category;
            RawData[i++] = VCOModulationValues3.ParameterType;
            RawData[i++] = (byte)((VCOModulationValues3.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(VCOModulationValues3.DataLength & 0x00FF);
            // The band-3 and band-4 VCO records are 9 bytes each in a standard block.
            Array.Copy(VCOModulationValues3.Data, 0, RawData, i, VCOModulationValues3.DataLength);
            i += VCOModulationValues3.DataLength;

            RawData[i++] = VCOModulationValues4.Category;
            RawData[i++] = VCOModulationValues4.ParameterType;
            RawData[i++] = (byte)((VCOModulationValues4.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(VCOModulationValues4.DataLength & 0x00FF);
            Array.Copy(VCOModulationValues4.Data, 0, RawData, i, VCOModulationValues4.DataLength);
            i += VCOModulationValues4.DataLength;

            RawData[i++] = TxPowerCurveValues3.Category;
            RawData[i++] = TxPowerCurveValues3.ParameterType;
            RawData[i++] = (byte)((TxPowerCurveValues3.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPowerCurveValues3.DataLength & 0x00FF);
            Array.Copy(TxPowerCurveValues3.Data, 0, RawData, i, TxPowerCurveValues3.DataLength);
            i += TxPowerCurveValues3.DataLength;

            RawData[i++] = TxPowerParameters3.Category;
            RawData[i++] = TxPowerParameters3.ParameterType;
            RawData[i++] = (byte)((TxPowerParameters3.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPowerParameters3.DataLength & 0x00FF);
            Array.Copy(TxPowerParameters3.Data, 0, RawData, i, TxPowerParameters3.DataLength);
            i += TxPowerParameters3.DataLength;

            RawData[i++] = TxPowerCurveValues4.Category;
            RawData[i++] = TxPowerCurveValues4.ParameterType;
            RawData[i++] = (byte)((TxPowerCurveValues4.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPowerCurveValues4.DataLength & 0x00FF);
            Array.Copy(TxPowerCurveValues4.Data, 0, RawData, i, TxPowerCurveValues4.DataLength);
            i += TxPowerCurveValues4.DataLength;

            RawData[i++] = TxPowerParameters4.Category;
            RawData[i++] = TxPowerParameters4.ParameterType;
            RawData[i++] = (byte)((TxPowerParameters4.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(TxPowerParameters4.DataLength & 0x00FF);
            // This is the last array record. With standard lengths, i is 348 afterwards, which
            // leaves 8 bytes for RssiScale.
            Array.Copy(TxPowerParameters4.Data, 0, RawData, i, TxPowerParameters4.DataLength);
            i += TxPowerParameters4.DataLength;

            // RssiScale is written last, after the band-4 records. The order differs from the
            // Category numbering, but the parser looks records up by tag, so the order does not
            // matter to it.
            RawData[i++] = RssiScale.Category;
            RawData[i++] = RssiScale.ParameterType;
            RawData[i++] = (byte)((RssiScale.DataLength & 0xFF00) >> 8);
            RawData[i++] = (byte)(RssiScale.DataLength & 0x00FF);
            // For example, the default 67108864.0 is 0x04000000 and is written as 04 00 00 00.
            RawData[i++] = (byte)(((ulong)RssiScale.Data & 0xFF000000) >> 24);
            RawData[i++] = (byte)(((ulong)RssiScale.Data & 0x00FF0000) >> 16);
            RawData[i++] = (byte)(((ulong)RssiScale.Data & 0x0000FF00) >> 8);
            // With standard lengths, i reaches 356 here, exactly RawData.Length.
            RawData[i++] = (byte)((ulong)RssiScale.Data & 0x000000FF);

            // Byte 5 is still 0 here, so the sum covers every other byte of the block, including
            // any zero padding after the last record.
            for (int j = 0; j < RawData.Length; j++)
            {
                // The running total wraps in a byte. RawData[5] is still 0, so it adds nothing to
                // the sum.
                checksum += RawData[j];
            }

            // Two's-complement negation makes all bytes of the block, this byte included, sum to
            // zero modulo 256; it must run after every other byte is written and while RawData[5]
            // still holds 0. Example: if the other bytes sum to 0x37, the checksum is 0xC9 and
            // 0x37 + 0xC9 = 0x100, which wraps to 0.
            checksum = (byte)(-checksum);
            // The checksum is stored only after the sum is complete. The public Checksum field
            // keeps its parsed value and is not set here.
            RawData[5] = checksum;
        }
    }
}
