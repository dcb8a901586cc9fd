/*
 * Adds a parameterless Action to a title; System is imported for the Action type.
 */
namespace TellaRa.Interfaces;

using System;

public interface IHasTitleAndAction : IHasTitle
{
    Action Action { get; }
}
