/*
 * Maps a report format to a new renderer instance on each call. CSV and PDF are supported, and any
 * other format throws ArgumentOutOfRangeException.
 */
using System;

namespace BRILERO.Core.Reports
{
    public static class RenderStrategyFactory
    {
        public static IRenderStrategy GetRenderStrategy(ReportFormat reportFormat)
        {
            switch (reportFormat)
            {
                case ReportFormat.CSV:
                    return new RenderCsvStrategy();
                case ReportFormat.PDF:
                    return new RenderPdfStrategy();
                default:
                    throw new ArgumentOutOfRangeException("Not supported report format");
            }
        }
    }
}
