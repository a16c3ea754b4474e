/*
 * Declares a serializable enum of four named values that Unity can store in serialized fields.
 */
using System;
using UnityEngine;

[Serializable]
    public enum MovementTransferOnJump
    {
        None,
        InitTransfer,
        PermaTransfer,
        PermaLocked
    }
