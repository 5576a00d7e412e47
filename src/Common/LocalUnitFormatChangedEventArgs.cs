/*
 * Event arguments naming the measurement type whose local unit formatting changed.
 */
using System;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    public class LocalUnitFormatChangedEventArgs : EventArgs
    {
        public LocalUnitFormatChangedEventArgs(string measurementType)
        {
            MeasurementType = measurementType;
        }

        public string MeasurementType { get; }
    }
}
