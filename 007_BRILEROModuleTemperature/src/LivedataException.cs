using System;

namespace BRILERO.Module.Temperature
{
    /// <summary>
    /// The 8 fault bytes that follow the channel data of a live data frame whose byte 0 has 0x01.
    /// The bit meanings are those of LivedataDiagnosis; bytes missing from a short frame read as 0.
    /// </summary>
    public struct LivedataException
    {
        private const int Length = 8;
        private readonly byte[] _exceptionBytes;

        public LivedataException(byte[] bytes, int startIndex)
        {
            _exceptionBytes = new byte[Length];
            if (bytes != null && startIndex >= 0)
                Array.Copy(bytes, startIndex, _exceptionBytes, 0, Math.Max(0, Math.Min(Length, bytes.Length - startIndex)));
        }
    }
}
