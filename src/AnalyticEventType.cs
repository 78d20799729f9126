using System;

using Random=UnityEngine.Random;
using UnityEngine;

/// <summary>
/// Analytic event types
/// </summary>
public enum AnalyticEventType
{
    /// <summary>
    /// Event records the use of virtual currency for an object bought with real money
    /// </summary>
    Business,

    /// <summary>
    /// Event records data about a gain or use of a virtual currency
    /// </summary>
    Resource,

    /// <summary>
    /// Event records data about a player's level in the game
    /// </summary>
    Progression,

    /// <summary>
    /// Event records data about player game behavior
    /// </summary>
    Design,

    /// <summary>
    /// Event records data about any errors encountered during game play
    /// </summary>
    Error
}
