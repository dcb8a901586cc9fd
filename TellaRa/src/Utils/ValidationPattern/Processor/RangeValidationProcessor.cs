/*
 * Checks that a value lies within an inclusive range using IComparable; a null value always
 * passes.
 */
using System;

namespace TellaRa.Utils.ValidationPattern.Processor
{
    public class RangeValidationProcessor
    {
        private readonly object _value;
        private readonly object _min;
        private readonly object _max;

        public RangeValidationProcessor(object value, object min, object max)
        {
            _value = value;
            _min = min;
            _max = max;
        }

        public bool IsValid()
        {
            if (_value == null)
                return true;

            try
            {
                // The below snippet checks if the value is between min and max
                var castToComparable = (IComparable)_value;
                // Both bounds are inclusive: with min 5 and max 10, the value 5 passes and 11
                // fails.
                if (castToComparable.CompareTo(_min) >= 0 && castToComparable.CompareTo(_max) <= 0) return true;
            }
            catch (Exception exception)
            {
                // A failed cast or a CompareTo type mismatch, such as an int against a long bound,
                // is rethrown as InvalidCastException carrying the original exception.
                throw new InvalidCastException(
                    "One of the value, min or max is not IComparable or not as a same type", exception);
            }

            return false;
        }
    }
}
