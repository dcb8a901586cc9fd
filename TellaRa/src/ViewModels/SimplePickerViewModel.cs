/*
 * A selectable picker item carrying a value; two items are equal when their values are equal.
 */
using System;
namespace TellaRa.ViewModels;

public class SimplePickerViewModel<TValue> : SelectionControl, IEquatable<SimplePickerViewModel<TValue>>
{
    public TValue Value { get; set; }

    public bool Equals(SimplePickerViewModel<TValue> other) => other.Value.Equals(Value);
}
