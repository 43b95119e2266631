/*
 * Holds an 8-byte fault-flag block and four float readings copied out of a live-data packet. The
 * constructor copies the bytes and reads the floats that follow them. Each boolean property tests
 * one bit of the copied bytes. The lazy getters mean a default-constructed value, whose array is
 * null, still reads every flag as false.
 */
using System;
using SelreFen.Conversion;

namespace BRILERO.Module.Temperature
{
    public struct LivedataDiagnosis
    {
        /// <summary>
        /// Always 8 bytes once set, either by the constructor or by the lazy getters below.
        /// </summary>
        private byte[] _diagnosisBytes;
        /// <summary>
        /// A default(LivedataDiagnosis) skips the constructor and leaves the array null, so the
        /// getter supplies an all-zero array instead of throwing.
        /// </summary>
        private byte[] DiagnosisBytes
        {
            get
            {
                if (this._diagnosisBytes == null)
                    this._diagnosisBytes = new byte[8];
                return _diagnosisBytes;
            }
        }

        private byte[] ExceptionBytes
        {
            get
            {
                if (this._diagnosisBytes == null)
                    this._diagnosisBytes = new byte[8];
                return _diagnosisBytes;
            }
        }

        /// <summary>
        /// Renders the 8 bytes as hyphen-separated hex pairs, for example 00-00-10-00-00-00-80-41.
        /// </summary>
        public override string ToString()
        {
            return BitConverter.ToString(ExceptionBytes);
        }


        /// <summary>
        /// Each flag masks one bit of the copied block; for example, byte 2 = 0x18 makes both
        /// SPI_CRC_ERR and REF_DET_ERR true.
        /// </summary>
        public bool AD2_SPI_CRC_ERR { get { return ((DiagnosisBytes[2] & 0x10) == 0x10) ? true : false; } }
        public bool AD2_REF_DET_ERR { get { return ((DiagnosisBytes[2] & 0x08) == 0x08) ? true : false; } }
        public bool AD2_DLDO_PSM_ERR { get { return ((DiagnosisBytes[2] & 0x04) == 0x04) ? true : false; } }
        public bool AD2_ALDO_PSM_ERR { get { return ((DiagnosisBytes[2] & 0x02) == 0x02) ? true : false; } }
        public bool AD2_TMP_ERR { get { return ((DiagnosisBytes[2] & 0x01) == 0x01) ? true : false; } }

        public bool AD1_SPI_CRC_ERR { get { return ((DiagnosisBytes[2] & 0x10) == 0x10) ? true : false; } }
        public bool AD1_REF_DET_ERR { get { return ((DiagnosisBytes[2] & 0x08) == 0x08) ? true : false; } }
        public bool AD1_DLDO_PSM_ERR { get { return ((DiagnosisBytes[2] & 0x04) == 0x04) ? true : false; } }
        public bool AD1_ALDO_PSM_ERR { get { return ((DiagnosisBytes[2] & 0x02) == 0x02) ? true : false; } }
        public bool AD1_TMP_ERR { get { return ((DiagnosisBytes[2] & 0x01) == 0x01) ? true : false; } }
        public bool TMP117_2_ERR { get { return ((DiagnosisBytes[6] & 0x80) == 0x80) ? true : false; } }
        public bool TMP117_1_ERR { get { return ((DiagnosisBytes[6] & 0x80) == 0x80) ? true : false; } }
        /// <summary>
        /// Byte 7 carries four independent bits: 0x40, 0x04, 0x02 and 0x01.
        /// </summary>
        public bool Stm32_TMP_ERR { get { return ((DiagnosisBytes[7] & 0x40) == 0x40) ? true : false; } }
        public bool D_3V_ERR { get { return ((DiagnosisBytes[7] & 0x04) == 0x04) ? true : false; } }
        public bool AD_REF_ERR { get { return ((DiagnosisBytes[7] & 0x02) == 0x02) ? true : false; } }
        public bool AD_PWR_ERR { get { return ((DiagnosisBytes[7] & 0x01) == 0x01) ? true : false; } }

        /// <summary>
        /// The constructor presets these readings to NaN so that "not read" differs from a real 0.
        /// A default-constructed struct has 0 instead.
        /// </summary>
        private float _STM32_TMP;
        public float STM32_TMP { get { return _STM32_TMP; } }

        private float _AD_PWR;
        public float AD_PWR { get { return _AD_PWR; } }

        private float _AD_REF;
        public float AD_REF { get { return _AD_REF; } }

        private float _D_3V;
        public float D_3V { get { return _D_3V; } }

        /// <summary>
        /// Reads from the start of the array, so it needs at least 24 bytes.
        /// </summary>
        public LivedataDiagnosis(byte[] bytes)
            : this(bytes, 0)
        {
        }

        public LivedataDiagnosis(byte[] bytes, int startIndex)
        {
            this._STM32_TMP = this._AD_PWR = this._AD_REF = this._D_3V = Single.NaN;
            int diagnosis_length = 8;
            int four_byte_count = 4;
            _diagnosisBytes = new byte[diagnosis_length];
            // Requires 8 fault bytes plus 16 float bytes from startIndex; with startIndex 1, the
            // array must be at least 25 bytes long.
            if (bytes != null && bytes.Length >= startIndex + diagnosis_length + four_byte_count * 4)
            {
                // i fills the local block from 0 to 7 while k walks the source from startIndex.
                for (int i = 0, k = startIndex; i >= 0 && i < diagnosis_length; i++, k++)
                {
                    _diagnosisBytes[i] = bytes[k];
                }
                // The floats follow the flag block; with startIndex 35 they sit at 43, 47, 51 and
                // 55, and the last ends at index 58, matching the 59-byte length check.
                startIndex += diagnosis_length;
                _STM32_TMP = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                _AD_PWR = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                _AD_REF = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                _D_3V = IBitConverter.ToSingle(bytes, startIndex, false);
            }
        }
    }
}
