/*
 * Declares six serializable enumerations used as named integer codes, and every member has an
 * explicit value.
 */
using System;
using System.Windows.Forms;

namespace CSR
{
    #region ENUM
    [Serializable]
    public enum FunctionType
    {
        Fixed = 0,
        System = 1,
        Self_Defined = 2
    }

    [Serializable]
    public enum VariableType
    {
        Void = 0,
        Byte = 1,
        Int16 = 2,
        Bool = 3,
        Float = 4,
        String = 5,
        ByteArray = 6,
        Int16Array = 7
    }

    [Serializable]
    public enum KeyWord
    {
        If = 0,
        Act = 1,
        For = 2,
        While = 3,
        Switch = 4,
        Return = 5,
        Function = 6
    }

    [Serializable]
    public enum ACTION_TYPE
    {
        /// <summary>
        /// Members are listed from highest to lowest value, so casting an int selects a member by
        /// its number rather than its position, and 0 matches no member of this enum.
        /// </summary>
        Default = 3,
        Non_Interrupt = 2,
        Super = 1
    }

    [Serializable]
    public enum InOut
    {
        In = 0,
        Out = 1
    }

    [Serializable]
    public enum TribotKeyAction
    {
        None = 0,
        FindObject = 1,
        Deposit = 2,
        Teleport1 = 3,
        Teleport2 = 4,
        Teleport3 = 5,
        GameEnd = 6
    }
    #endregion
}
