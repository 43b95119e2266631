/*
 * Decodes a temperature module's live-data packet into an immutable LiveData value. Parse reads a
 * flag byte at index 0 and uses it to pick the layout of the rest. In measurement layout it reads
 * two channel records, with or without raw values, and then, if flagged, a fault block. In
 * diagnosis layout the fault block starts directly at index 1. A single running offset carries the
 * read position forward, and the nested fault types are built from the same array at that offset.
 */
using System;
using SelreFen.Conversion;

namespace BRILERO.Module.Temperature
{
    public struct LiveData
    {
        public bool IsDiagnosis { get; private set; }
        public bool IsMeasureOriginal { get; private set; }
        public bool IsDiagnosisMode { get; private set; }
        public bool AutoDetectEnabled { get; private set; }
        public bool CJCEnabled { get; private set; }
        public ushort MeasureItem1 { get; private set; }
        public float MeasureValue1 { get; private set; }
        public float MeasureRawValue1 { get; private set; }
        public float ColdEndValue1 { get; private set; }
        public float ColdEndRawValue1 { get; private set; }
        public ushort MeasureItem2 { get; private set; }
        public float MeasureValue2 { get; private set; }
        public float MeasureRawValue2 { get; private set; }
        public float ColdEndValue2 { get; private set; }
        public float ColdEndRawValue2 { get; private set; }
        public LivedataDiagnosis Diagnosis { get; private set; }
        public LivedataException Exception { get; private set; }

        public bool SmartRTD_A_Online { get; private set; }
        public bool SmartRTD_B_Online { get; private set; }

        /// <summary>
        /// Only the two configuration flags are set here; the `: this()` call first zeroes every
        /// other property, which a struct constructor must do before the assignments.
        /// </summary>
        public LiveData(bool cjcEnabled, bool autoDetectEnabled)
            : this()
        {
            this.CJCEnabled = cjcEnabled;
            this.AutoDetectEnabled = autoDetectEnabled;
        }

        /// <summary>
        /// Returns false when bytes is null or when any read runs past the end of the array.
        /// Otherwise returns true with liveData filled for the layout that the flag byte selects.
        /// </summary>
        public static bool Parse(byte[] bytes, out LiveData liveData)
        {
            // An out parameter must be assigned on every path, including the null return, so a
            // default value is set before anything else.
            liveData = new LiveData();
            if (bytes != null)
            {
                try
                {
                    // Flag byte bits: 0x01 fault block present, 0x02 raw values included, 0x04
                    // diagnosis layout, 0x08 auto-detect, 0x10 CJC, 0x40 and 0x80 the two SmartRTD
                    // online flags.
                    bool isDiagnosis = ((bytes[0] & 0x01) == 0x01) ? true : false;
                    bool isMeasureOriginal = ((bytes[0] & 0x02) == 0x02) ? true : false;
                    bool isDiagnosisMode = ((bytes[0] & 0x04) == 0x04) ? true : false;

                    liveData.AutoDetectEnabled = ((bytes[0] & 0x08) == 0x08) ? true : false;
                    liveData.CJCEnabled = ((bytes[0] & 0x10) == 0x10) ? true : false;
                    liveData.SmartRTD_A_Online = ((bytes[0] & 0x40) == 0x40);
                    liveData.SmartRTD_B_Online = ((bytes[0] & 0x80) == 0x80);

                    liveData.IsDiagnosis = isDiagnosis;
                    liveData.IsMeasureOriginal = isMeasureOriginal;
                    liveData.IsDiagnosisMode = isDiagnosisMode;
                    int startIndex = 1;

                    // Bit 0x04 alone chooses between the two layouts; the raw-value bit only
                    // matters in measurement layout.
                    if (isDiagnosisMode == false)
                    {
                        if (isMeasureOriginal == true)
                        {
                            // Each channel here is 17 bytes: one item byte followed by four 4-byte
                            // floats. Two channels take indices 1 to 34, so startIndex ends at 35.
                            // MeasureItem is a ushort but only ever receives one byte, 0 to 255.
                            liveData.MeasureItem1 = bytes[startIndex]; startIndex += 1;
                            liveData.MeasureValue1 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                            liveData.MeasureRawValue1 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                            liveData.ColdEndValue1 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                            liveData.ColdEndRawValue1 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;

                            liveData.MeasureItem2 = bytes[startIndex]; startIndex += 1;
                            liveData.MeasureValue2 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                            liveData.MeasureRawValue2 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                            liveData.ColdEndValue2 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                            liveData.ColdEndRawValue2 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                        }
                        else
                        {
                            // In the compact layout each channel is 9 bytes: an item byte, the
                            // value and the cold-end value. Two channels end at index 19; the raw
                            // properties keep their default of 0.
                            liveData.MeasureItem1 = bytes[startIndex]; startIndex += 1;
                            liveData.MeasureValue1 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                            liveData.ColdEndValue1 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;

                            liveData.MeasureItem2 = bytes[startIndex]; startIndex += 1;
                            liveData.MeasureValue2 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                            liveData.ColdEndValue2 = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                        }

                        // The fault block is only read in measurement layout and begins right
                        // after the second channel; the module checks read its readings as Diagnosis.
                        if (isDiagnosis == true)
                        {
                            liveData.Exception = new LivedataException(bytes, startIndex);
                            // Diagnosis needs 24 bytes from startIndex, so the array must be 59
                            // bytes long after raw channels or 43 after compact ones. If it is
                            // shorter, Diagnosis silently keeps zero flags and NaN readings rather
                            // than throwing, and Parse still returns true.
                            liveData.Diagnosis = new LivedataDiagnosis(bytes, startIndex);
                        }
                    }
                    else
                    {
                        // Diagnosis layout carries no channel records, so every measure and
                        // cold-end property stays 0.
                        liveData.Diagnosis = new LivedataDiagnosis(bytes, startIndex);
                    }
                    return true;
                }
                catch (Exception)
                {
                    // Any exception, typically an index past the end of a short array, maps to
                    // false; properties assigned before the failing read remain set in liveData.
                    return false;
                }
            }
            else
                return false;
        }
    }
}
