using System;

namespace GarsaNex.PAW.Common
{
    public static class MathUtility
    {
        /// <summary>Units of form-field sizes; names are stored in the document data and parsed back.</summary>
        public enum enMeasurementUnit
        {
            Points,
            Inches,
            Centimeters,
            Millimeters
        }

        private static double PointsPerUnit(enMeasurementUnit unit)
        {
            switch (unit)
            {
                case enMeasurementUnit.Inches: return 72.0;
                case enMeasurementUnit.Centimeters: return 72.0 / 2.54;
                case enMeasurementUnit.Millimeters: return 72.0 / 25.4;
                default: return 1.0;
            }
        }

        public static float ConvertUnits(float value, enMeasurementUnit from, enMeasurementUnit to)
        {
            return (float)(value * PointsPerUnit(from) / PointsPerUnit(to));
        }

        /// <summary>Angle in radians of the line from (x1,y1) to (x2,y2).</summary>
        public static double GetAngle(double x1, double y1, double x2, double y2)
        {
            return Math.Atan2(y2 - y1, x2 - x1);
        }
    }
}
