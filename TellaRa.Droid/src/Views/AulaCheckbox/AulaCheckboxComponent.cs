/*
 * Declares a callback type that receives the new selection state as a boolean.
 */
namespace TellaRa.Droid.Views.AulaCheckbox;

public delegate void OnSelectedChanged(bool isSelected);
